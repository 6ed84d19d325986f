/*
 * Steps a wall along direction while the dice move, started and stopped by notifications whose
 * names match its two handler methods.
 */
using UnityEngine;
using System.Collections;

public class BBDiceWall : MonoBehaviour
{
	public Vector3 direction = Vector3.right;
	public Vector3 portraitOffset = Vector3.zero;
	public float speed = .2f;
	
	public float animFPS = 3f; //3 frames per second (very slow)
	
	private Vector3 startPosition;
	private bool moving;
	
	void Start()
	{
		startPosition = transform.position;
		if (Screen.height > Screen.width)
		{
			startPosition += portraitOffset;
			transform.position = startPosition;
		}
		BBNotificationServer.instance.addObserver(this.gameObject, "BBDiceWallStartMoving");
		BBNotificationServer.instance.addObserver(this.gameObject, "BBDiceWallStopMoving");
	}
	
	void BBDiceWallStartMoving()
	{
		transform.position = startPosition;
		moving = true;
		
		// Stopping by name first keeps a single loop running. With the defaults the wall moves 0.2
		// units three times a second.
		StopCoroutine("doMove");
		StartCoroutine("doMove");
	}
	
	void BBDiceWallStopMoving()
	{
		moving = false;
	}
	
	IEnumerator doMove()
	{
		while (moving)
		{
			transform.Translate(direction*speed);
			yield return new WaitForSeconds(1f/animFPS);
		}
	}
}
