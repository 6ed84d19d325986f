/*
 * Opens the bookmark controller's add-bookmark window on touch release.
 */
using UnityEngine;

public class BBUseBookmarkAction : MonoBehaviour {

	void doTouchUp(){
		BBBookmarkController.instance.popupAddBookmarkWindow();
	}

}
