using UnityEngine;

/// <summary>
/// Has empty Start and Update and adds no behaviour of its own.
/// </summary>
public class BBSpriteTile : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
