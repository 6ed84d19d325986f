/*
 * One pooled word of page text: holds its TextMesh, sets font size by uniform scale, and reports
 * its rendered width.
 */
using UnityEngine;

public class BBLayoutWord : MonoBehaviour {
	
	public TextMesh textMesh;
	public bool dropShadow;
	
	void Awake() {
		textMesh = (TextMesh)GetComponent(typeof(TextMesh));
	}
	
	public void setFontSize(float fontSize) {
		transform.localScale = new Vector3(fontSize, fontSize, fontSize);
	}
	
	public float wordWidth() {
		return renderer.bounds.size.x;
	}
	
	
}
