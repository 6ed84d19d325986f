/*
 * Lays out the art gallery like the achievement list, but uses the image achievements with
 * BBGalleryItem rows and starts 90 below this object. Two passes put the achievements whose gameID
 * equals the configured coverImageAchievement string first, then all the others in their original
 * order. Each row gets its height plus 10, or minimumHeight if that is larger. Once buttonHeight
 * holds the total, every row is raised by half of it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBArtGalleryList : BBMenuButton
{
	public GameObject achievementItemPrefab;
	public float minimumHeight = 100f;
	
	public virtual void layoutSubviews()
	{
		List<BBAchievement> achievements = BBAchievementController.instance.imageAchievementList();
		Vector3 pos = Vector3.zero;
		pos.y -= 90f;
		buttonHeight = 0f;
		
		string coverImageKey = BBConfigManager.instance.stringForKey("coverImageAchievement");
		
		List<GameObject> placedItems = new List<GameObject>();
		
		foreach(BBAchievement achievement in achievements)
		{
			// The first pass places only entries that match the cover key; if none match, it
			// places nothing.
			if(achievement.gameID != coverImageKey)
			{
				continue;
			}
			GameObject menuOption = Instantiate(achievementItemPrefab) as GameObject;
			menuOption.transform.parent = transform;
			
			menuOption.transform.localPosition = pos;
			
			placedItems.Add(menuOption);
			
			BBGalleryItem item = (BBGalleryItem)menuOption.GetComponent(typeof(BBGalleryItem));
			item.setAchievement(achievement);
			float height = item.itemHeight()+10;
			if(height < minimumHeight)
			{
				height = minimumHeight;
			}
			buttonHeight += height;
			pos.y -= height;
		}
		
		// The second pass places every other entry, continuing from where pos stopped.
		foreach(BBAchievement achievement in achievements)
		{
			if(achievement.gameID == coverImageKey)
			{
				continue;
			}
			GameObject menuOption = Instantiate(achievementItemPrefab) as GameObject;
			menuOption.transform.parent = transform;
			
			menuOption.transform.localPosition = pos;
			
			placedItems.Add(menuOption);
			
			BBGalleryItem item = (BBGalleryItem)menuOption.GetComponent(typeof(BBGalleryItem));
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
			vec.y += buttonHeight/2f;
			button.transform.position = vec;
			button.BroadcastMessage("updateMe",SendMessageOptions.DontRequireReceiver);
		}
	}
}
