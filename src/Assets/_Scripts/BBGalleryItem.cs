/*
 * Fills one gallery row: the title is the description up to the first ':'. The icon is the wall
 * image once gained; otherwise it is a configured blank, the cover blank when gameID equals
 * coverAchievementID, or the image blank for all others. itemHeight is the icon's pixel height
 * times scaleFactor.
 */
using UnityEngine;

public class BBGalleryItem : MonoBehaviour
{
	public BBSpriteController icon;
	public BBAutoSizeText title;
	
	public BBAchievement achievement;
	
	public void setAchievement(BBAchievement anAchievement)
	{
		achievement = anAchievement;
		
		string[] wholeText = anAchievement.description.Split(':');
		setTitle(wholeText[0]);
		
		if(BBAchievementController.instance.hasGainedAchievement(BBAchievement.idKeyWithAchievement(achievement)))
		{
			string imageName = BBSystemHelper.stringByRemovingPathExtension(anAchievement.wallImage);
			setIconKey(imageName);
		}
		else
		{
			string coverAchievementID = BBConfigManager.instance.stringForKey("coverAchievementID");
			if(coverAchievementID == achievement.gameID)
			{
				string blankImage = BBSystemHelper.stringByRemovingPathExtension(BBConfigManager.instance.stringForKey("achievementCoverBlank"));
				setIconKey(blankImage);
			}
			else
			{
				string blankImage = BBSystemHelper.stringByRemovingPathExtension(BBConfigManager.instance.stringForKey("achievementImageBlank"));
				setIconKey(blankImage);
			}
		}
	}
	
	public void setTitle(string content)
	{
		if(title == null)
		{
			return;
		}
		title.setContent(content);
	}
	
	public void setIconKey(string key)
	{
		icon.setAtlasKey(key);
	}
	
	public float itemHeight()
	{
		return icon.pixelHeight*icon.scaleFactor;
	}
}
