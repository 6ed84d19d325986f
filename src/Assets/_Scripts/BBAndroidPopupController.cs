/*
 * Overrides the popup windows so each popup prefab is created once at popupPlacement1 and reused
 * on later calls. After creation, the first direct child carrying a BBSettingsList is cached, its
 * showSettings is called, and a backing panel is added. The settings window acts as a toggle: once
 * its list is cached, a call posts BBCloseSettingsWindow and shows nothing.
 */
using UnityEngine;

public class BBAndroidPopupController : BBPopupController
{
	[HideInInspector]
	public BBSettingsList settingsListAndroid;
	[HideInInspector]
	public BBSettingsList bookmarksListAndroid;
	[HideInInspector]
	public BBSettingsList achievementListAndroid;
	[HideInInspector]
	public BBSettingsList combatOptionsListAndroid;
	
	public override void pupupSettingsWindow()
	{
		// Nothing in this class sets settingsListAndroid back to null, so while it stays set,
		// every call takes this close path.
		if(settingsListAndroid != null)
		{
			BBNotificationServer.instance.postNotification("BBCloseSettingsWindow");
			return;
		}
		
		if(settingsPopup == null)
		{
			settingsPopup = Instantiate(settingsPopupPrefab,popupPlacement1,Quaternion.identity) as GameObject;
			// The popup needs a direct child with a BBSettingsList, since showSettings is called
			// on the cached list without a check.
			foreach(Transform child in settingsPopup.transform)
			{
				BBSettingsList list = (BBSettingsList) child.gameObject.GetComponent(typeof(BBSettingsList));
				if(list != null)
				{
					settingsListAndroid = list;
					break;
				}
			}
		}
		settingsListAndroid.showSettings();
		addBackingPanel();
	}

	public override void popupAchievementsWindow()
	{
		if(achievementPopup == null)
		{
			achievementPopup = Instantiate(achievementPopupPrefab,popupPlacement1,Quaternion.identity) as GameObject;
			foreach(Transform child in achievementPopup.transform)
			{
				BBSettingsList list = (BBSettingsList) child.gameObject.GetComponent(typeof(BBSettingsList));
				if(list != null)
				{
					achievementListAndroid = list;
					break;
				}
			}
		}
		achievementListAndroid.showSettings();
		addBackingPanel();
	}

	
	public override void popupCombatOptionsWindow(GameObject delegateObject,string delegateAction)
	{
		if(combatOptionsPopup == null)
		{
			combatOptionsPopup = Instantiate(combatOptionsPopupPrefab,popupPlacement1,Quaternion.identity) as GameObject;
			foreach(Transform child in combatOptionsPopup.transform)
			{
				BBSettingsList list = (BBSettingsList) child.gameObject.GetComponent(typeof(BBSettingsList));
				if(list != null)
				{
					combatOptionsListAndroid = list;
					break;
				}
			}
		}
		combatOptionsListAndroid.showSettings();
		// The delegate object and action are broadcast on every open, so a reused popup picks up
		// the current caller. Components without these methods are skipped.
		combatOptionsPopup.BroadcastMessage("setButtonDelegateObject",delegateObject,SendMessageOptions.DontRequireReceiver);
		combatOptionsPopup.BroadcastMessage("setButtonDelegateAction",delegateAction,SendMessageOptions.DontRequireReceiver);
		addBackingPanel();
	}
	
	public override void popupBookmarksWindow()
	{
		if(bookmarksPopup == null)
		{
			bookmarksPopup = Instantiate(bookmarksPopupPrefab,popupPlacement1,Quaternion.identity) as GameObject;
			foreach(Transform child in bookmarksPopup.transform)
			{
				BBSettingsList list = (BBSettingsList) child.gameObject.GetComponent(typeof(BBSettingsList));
				if(list != null)
				{
					bookmarksListAndroid = list;
					break;
				}
			}
		}
		bookmarksListAndroid.showSettings();
		addBackingPanel();
	}
}
