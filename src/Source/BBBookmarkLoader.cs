/*
 * Loads a bookmark behind a fade. It closes the settings window and fades out, then waits until
 * the fader stops animating. It then loads the saved game, clears the image cache, reflows the
 * layout for the loaded section and flips the page. Last, it fades back in and tells the fader to
 * destroy itself afterwards.
 */
using UnityEngine;
using System.Collections;

public class BBBookmarkLoader : MonoBehaviour {
	
	public BBFader fader;
	public string bookmarkToLoad;
	
	
	public void fadeAndloadBookmark(string bookmarkName) {
		BBNotificationServer.instance.postNotification("BBCloseSettingsWindow");
		bookmarkToLoad = bookmarkName;
		fader.startFade();
		// Must come after startFade. doFade sets isAnimating before its first yield, so the
		// polling loop does not pass straight through.
		StartCoroutine(backgroundLoad());
	}
	
	public void loadComplete() {
	}
	
	IEnumerator backgroundLoad() {		
		while (fader.isAnimating) {
			yield return new WaitForSeconds(.1f);
		}
		
		BBGameController.instance.loadSavedGame(bookmarkToLoad);
		BBMasterLayout layoutControl = FindObjectOfType(typeof(BBMasterLayout)) as BBMasterLayout;
		
		layoutControl.imageManager.clearCache();
		layoutControl.reflowWithSection(BBGameController.instance.section);
		
		layoutControl.pageFlipper.doSectionChangeFlip(false);
		fader.startFadeIn(true);
	}

}
