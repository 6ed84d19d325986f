/*
 * Shows how many bookmarks are available. With none, the wide label shows the "bookmarks empty"
 * string and the button is hidden. Otherwise the button is shown and the label shows the item
 * name, with a suffix such as " x3" when there is more than one.
 */
using UnityEngine;

public class BBUnusedBookmarksItem : BBMenuButton {

	public BBAutoSizeText label;
	public BBSpriteController button;
	public BBAutoSizeText wideLabel;
	
	public virtual void layoutSubviews() {
	
		int numberOfBookmarks = BBGameController.instance.saveGameController.availableBookmarkCount();
		
		if (numberOfBookmarks == 0) {
			wideLabel.setContent(BBConfigManager.instance.stringForKey("bookmarks empty"));
			label.setContent(string.Empty);
			button.hide();
		} else {
			wideLabel.setContent(string.Empty);
			button.show();
			if (numberOfBookmarks > 1) {
				label.setContent(BBConfigManager.instance.stringForKey("bookmark item name") + " x" + numberOfBookmarks);
			} else {
				label.setContent(BBConfigManager.instance.stringForKey("bookmark item name"));
			}
		}

	}
}
