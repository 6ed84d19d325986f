using UnityEngine;
using System.Collections;

// Sends a named notification to every GameObject that asked for it: the name is the message sent.
// Kept across scene loads (like BBConfigManager), because objects that live on (BBGameController,
// BBSoundFX) register once; observers that have been destroyed are dropped.
public class BBNotificationServer : MonoBehaviour {
	
	private static BBNotificationServer sharedInstance = null;
	
	public static BBNotificationServer instance
	{
		get
		{
			// Instance required for the first time, we look for it
			if( sharedInstance == null )
			{
				sharedInstance = FindObjectOfType( typeof(BBNotificationServer) ) as BBNotificationServer;

				// Object not found
				if( sharedInstance == null )
				{
					Debug.Log("Could not locate a BBNotificationServer object. You have to have exactly one BBNotificationServer in the scene.");
					return null;
				}
				
				DontDestroyOnLoad(sharedInstance.gameObject);
			}

			return sharedInstance;
		}
	}
	
	// notification name -> ArrayList of observer GameObjects
	private Hashtable observers = new Hashtable();
	
	public void addObserver(GameObject observer, string notificationName) {
		if (observer == null || notificationName == null) {
			return;
		}
		ArrayList list = observers[notificationName] as ArrayList;
		if (list == null) {
			list = new ArrayList();
			observers[notificationName] = list;
		}
		if (!list.Contains(observer)) {
			list.Add(observer);
		}
	}
	
	public void postNotification(string notificationName) {
		ArrayList list = observers[notificationName] as ArrayList;
		if (list == null) {
			return;
		}
		
		// observers may register or be destroyed while the message is handled
		ArrayList current = new ArrayList(list);
		foreach (GameObject observer in current) {
			if (observer == null) {
				continue;
			}
			observer.SendMessage(notificationName, SendMessageOptions.DontRequireReceiver);
		}
		
		// drop observers that have been destroyed
		for (int i = list.Count - 1; i >= 0; i--) {
			if ((list[i] as GameObject) == null) {
				list.RemoveAt(i);
			}
		}
	}
}
