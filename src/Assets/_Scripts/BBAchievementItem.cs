/*
 * Fills one achievement row. The achievement's description is split on ':' into a title and an
 * optional description. The icon shows the achievement's wall image once it has been gained, or a
 * configured blank image otherwise. BBAchievementList reads itemHeight right after setAchievement
 * to space the rows.
 */
using UnityEngine;

public class BBAchievementItem : MonoBehaviour
{
	public BBSpriteController icon;
	public BBAutoSizeText title;
	public BBMultiLineText description;
	
	private BBAchievement achievement;
	
	public void setAchievement(BBAchievement anAchievement)
	{
		achievement = anAchievement;
		
		// Only the first two pieces are used: for "Name:Text" the title is "Name" and the
		// description "Text", and any later piece is dropped.
		string[] wholeText = anAchievement.description.Split(':');
		setTitle(wholeText[0]);
		if(wholeText.Length > 1)
		{
			setDescription(wholeText[1]);
		}
		
		if(BBAchievementController.instance.hasGainedAchievement(BBAchievement.idKeyWithAchievement(achievement)))
		{
			string imageName = BBSystemHelper.stringByRemovingPathExtension(anAchievement.wallImage);
			setIconKey(imageName);
		}
		else
		{
			string blankImage = BBSystemHelper.stringByRemovingPathExtension(BBConfigManager.instance.stringForKey("achievementBlank"));
			setIconKey(blankImage);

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
	
	public void setDescription(string content)
	{
		if(description == null)
		{
			return;
		}
		description.setContent(content);
	}
	
	public void setIconKey(string key)
	{
		icon.setAtlasKey(key);
	}
	
	public float itemHeight()
	{
		// Measures from the title's top edge down to the description's bottom edge, so both texts
		// must already be set.
		float top = title.renderer.bounds.max.y;
		float bottom = description.renderer.bounds.min.y;
		return top-bottom;
	}
	
}
