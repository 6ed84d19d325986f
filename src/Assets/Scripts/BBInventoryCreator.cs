/*
 * On the BBShowInventory notification, instantiates the landscape or portrait inventory prefab by
 * screen shape, then destroys itself.
 */
using UnityEngine;

public class BBInventoryCreator : MonoBehaviour {
	public GameObject landscapePrefab;
	public GameObject portraitPrefab;
	
	void Start()
	{
		BBNotificationServer.instance.addObserver(gameObject, "BBShowInventory");
	}
	
	void BBShowInventory()
	{
		if(Screen.height < Screen.width)
		{
			Instantiate(landscapePrefab);
		}
		else
		{
			Instantiate(portraitPrefab);
		}
		Destroy(gameObject);
	}
}
