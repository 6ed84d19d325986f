using UnityEngine;
using System.Collections;

/// <summary>
/// A simple class allowing objects to respond to touch
/// </summary>
public class BBTouchable : MonoBehaviour
{
	/// <summary>
	/// A hook to allow one object to manage touches and have them moved in appropriately.
	/// </summary>
	public GameObject movementObject;

    /// <summary>
    /// If movementObject is not seleted to something sepecific, self reference.
    /// </summary>
    void Awake() {
		// Unity's == also treats a destroyed object as null, but this check runs only once, in
		// Awake.
		if(movementObject==null) {
			// With no separate manager assigned, touches move this object itself.
			movementObject=gameObject;
		}
	}

	/// <summary>
	/// Prints the name of this object as a single touch.
	/// </summary>
	public virtual void singleTouch(BBTouchEvent touch)
	{
		print("single touch "+name+touch.touchID);
	}
	  
	/// <summary>
	/// Prints the name of this object as a multitouch.
	/// </summary>
	public virtual void multiTouch(ArrayList touches)
	{
		print("multi touch"+name);
	}

	public virtual void finishedCycle()
	{
		print("finishedCycle"+name);
	}
}
