/*
 * Fills a TextMesh with a config string, tints it and shrinks it to fit maxWidth. It also rewrites
 * the text whenever the notification server posts BBConfigDidUpdate.
 */
using UnityEngine;

public class BBConfigTextMesh : MonoBehaviour
{
	public string configKey;
	public Color textColor;
	public float maxWidth;

	private TextMesh theMesh;

	private void Start ()
	{
		theMesh = (TextMesh)GetComponent(typeof(TextMesh));
		theMesh.text = BBConfigManager.instance.stringForKey(configKey);
		renderer.material.color = textColor;
		Vector3 localScale = transform.localScale;
		// Each step shrinks every axis by 0.5 until the text fits or the x scale reaches 0.5, so a
		// scale of 2 takes at most three steps; the text is not refitted after config updates.
		while (renderer.bounds.size.x > maxWidth && localScale.x > 0.5f)
		{
			localScale.x -= 0.5f;
			localScale.y -= 0.5f;
			localScale.z -= 0.5f;
			transform.localScale = localScale;
		}
		if (BBNotificationServer.instance != null)
		{
			BBNotificationServer.instance.addObserver(gameObject, "BBConfigDidUpdate");
		}
	}

	public void BBConfigDidUpdate()
	{
		theMesh.text = BBConfigManager.instance.stringForKey(configKey);
	}
}
