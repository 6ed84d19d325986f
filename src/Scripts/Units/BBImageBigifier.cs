using UnityEngine;

/// <summary>
/// Opens a full-screen copy of an inline or gallery image on release.
/// </summary>
public class BBImageBigifier : MonoBehaviour {
	
	public GameObject bigImagePrefab;
	
	
	
	void doTouchUp(){
		
		// Page buttons are hidden even when neither image source is found.
		BBNotificationServer.instance.postNotification("BBHidePageButtons");
		
		// An inline image on this object takes precedence over a gallery item on the parent.
		BBInlineImage inlineImage = (BBInlineImage) GetComponent(typeof(BBInlineImage));
		if(inlineImage != null){
			handleInline( inlineImage );
			return;
		}
		
		BBGalleryItem galleryItem = (BBGalleryItem) transform.parent.GetComponent(typeof(BBGalleryItem));
		if(galleryItem != null){
			handleGalleryItem( galleryItem );
			return;
		}
		
	}
	
	void handleInline( BBInlineImage inlineImage ){
		print("handle inline!");
		GameObject imageOverlay = Instantiate( bigImagePrefab ) as GameObject;
		BBFullScreenImage bigImage = (BBFullScreenImage) imageOverlay.GetComponent(typeof(BBFullScreenImage));
		bigImage.resourceDirectory = inlineImage.resourceDirectory;
		bigImage.imageName = inlineImage.imageName;
		bigImage.showImage();		
	}
	
	
	//only show UNLOCKED gallery item images
	void handleGalleryItem( BBGalleryItem galleryItem ){
		print("handle gallery!");
		
		BBAchievement achievement = galleryItem.achievement;
		// A locked gallery item does nothing on press.
		if(!BBAchievementController.instance.hasGainedAchievement(achievement)){
			return;
		}
		
		BBBook theBook = BBAchievementController.instance.theBook;
		

		
		GameObject imageOverlay = Instantiate( bigImagePrefab ) as GameObject;
		BBFullScreenImage bigImage = (BBFullScreenImage) imageOverlay.GetComponent(typeof(BBFullScreenImage));
		bigImage.resourceDirectory = theBook.resourceDirectory();
		string imageName = achievement.imageRequired;
		
		Debug.Log("required image: " + imageName);
		
		//I have no flipping idea why this is necessary, but it seems to be on an imported xml image list.
		//Oddly, it is not necessary to do this kind of sterilization for the inline images. Weird.
		imageName = imageName.Replace(".png" , string.Empty);
		imageName = imageName.Replace(".jpg" , string.Empty);
		imageName = imageName.Replace(".jpeg" , string.Empty);
		bigImage.imageName = imageName;
		bigImage.showImage();		
	}
	

}
