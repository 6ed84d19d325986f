using UnityEngine;

// The list a popup (settings, bookmarks, achievements, combat options) carries: BBSettingsList's buttons and
// placement, plus itemList, the object whose transform parents the list's items.
public class BBPopupBacking : BBSettingsList {
	public GameObject itemList;
}
