/*
 * Builds the achievement list by instantiating one item prefab per item achievement, parenting it
 * here and stacking it downward. Each row takes its measured height plus 10, or minimumHeight if
 * that is larger. buttonHeight collects the total, and the whole stack is then raised by half of
 * it so it is centred on this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBAchievementList : BBMenuButton
{
	public GameObject achievementItemPrefab;
	public float minimumHeight = 100f;
	
	public virtual void layoutSubviews()
	{
		List<BBAchievement> achievements = BBAchievementController.instance.itemAchievementList();
		Vector3 pos = Vector3.zero;
		pos.y -= 50f;
		buttonHeight = 0f;
		List<GameObject> placedItems = new List<GameObject>();
		foreach(BBAchievement achievement in achievements)
		{
			GameObject menuOption = Instantiate(achievementItemPrefab) as GameObject;
			menuOption.transform.parent = transform;
			
			menuOption.transform.localPosition = pos;
			
			placedItems.Add(menuOption);
			
			BBAchievementItem item = (BBAchievementItem)menuOption.GetComponent(typeof(BBAchievementItem));
			item.setAchievement(achievement);
			float height = item.itemHeight()+10;
			if(height < minimumHeight)
			{
				height = minimumHeight;
			}
			buttonHeight += height;
			pos.y -= height;
		}
		foreach(GameObject button in placedItems)
		{
			Vector3 vec = button.transform.position;
			// This runs after the first loop because the total is only known then; for example,
			// three 100-high rows give buttonHeight 300, and each row moves up 150.
			vec.y += buttonHeight/2f;
			button.transform.position = vec;
			button.BroadcastMessage("updateMe",SendMessageOptions.DontRequireReceiver);
		}
	}
}
