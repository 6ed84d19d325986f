/*
 * Lays out the current story section as pages and routes player actions to section changes, dice
 * rolls and outside links. Awake picks portrait or landscape from the screen shape and makes sure
 * a game controller exists. Start applies colours and the stored font size, loads a section if
 * none is loaded, and does the first reflow. Every path that changes what is shown ends in
 * reflowWithSection, which rebuilds layoutSection and sets pageCount, the value BBPageFlipper uses
 * to limit page turns. turnto works with BBPageFlipper: prepareFlip runs before the reflow and the
 * flip animation runs after it.
 */
using UnityEngine;

public class BBMasterLayout : MonoBehaviour 
{
	public BBGameController gameController;
	public GameObject gameControllerPrefab;
	public GameObject configControllerPrefab;
	public BBRollDispatch rollDispatch;
	public BBPageFlipper pageFlipper;
	
	// Major variables to change behavior
	public TextMesh displayMesh;
	public bool portrait;
	public Font regularFont;
	public Font boldFont;
	public Font italicFont;
	public Color fontColor;
	public GameObject pagePrefab;
	public GameObject placeholderPagePrefab;
	public GameObject pageHolder;
	public TextMesh referenceWordMesh;
	
	
	public BBLayoutSection layoutSection;
	private int sectionDisplayID;
	private int sectionID;
	public bool modifyCharacter=true;
	public bool showSectionNumbers=true;
	public int pageCount;
	
	private bool isForceUpdate=true;
	public BBLayoutLinkManager linkManager;
	public BBLayoutImageManager imageManager;
	public BBButtonSlider menuButtonSlider;
	public string bookName;
	
	public float pageLayoutDistance;
	public float columnLayoutDistance;
	
	void Awake()
	{
		// A square screen counts as portrait, because only a strictly wider screen gives
		// landscape.
		if(Screen.height < Screen.width)
		{
			portrait=false;
		}
		else
		{
			portrait=true;
		}
		
		gameController=BBGameController.instance;
		
		// When BBGameController.instance is null, the config and game controller prefabs are
		// created here, so Start can read gameController.book.
		if(gameController == null)
		{
			GameObject.Instantiate(configControllerPrefab);
			GameObject gameControllerPrefabInstance=(GameObject)GameObject.Instantiate(gameControllerPrefab);
			gameControllerPrefabInstance.name="GameController";
			gameController=(BBGameController)gameControllerPrefabInstance.GetComponent(typeof(BBGameController));
		}

	}
	
	void Start()
	{
		regularFont.material.color=fontColor;
		boldFont.material.color=fontColor;
		italicFont.material.color=fontColor;
		linkManager.linkDelegate = this;
		imageManager.imageMeta = gameController.book.imageMeta;
		imageManager.resourceDirectory = gameController.book.resourceDirectory();
		
		// A stored size of 0, or no stored size at all, is replaced by the configured default
		// before BBUpdateFont reads it.
		if(PlayerPrefs.GetFloat("BBFontSize",0) == 0)
		{
			float defaultFontScale = BBConfigManager.instance.floatForKey("unityDefaultFontScale");
			PlayerPrefs.SetFloat("BBFontSize",defaultFontScale);
		}
		
		BBUpdateFont();
		
		BBNotificationServer.instance.addObserver(gameObject,"BBUpdateFont");
		
		menuButtonSlider.nonGameBook = gameController.nonGameBook;
		
		// reflowWithSection reads section.displayID, so a section must be loaded before the first
		// reflow.
		if(gameController.section==null)
		{
			gameController.loadCurrentCharacterSection();
		}
		
		if(portrait)
		{
			BBNotificationServer.instance.postNotification("BBSetPortraitMode");
		}
		
		reflowWithSection(gameController.section);
		
		rollDispatch.gameController = gameController;
		menuButtonSlider.Invoke("startShow",0.5f);
		BBNotificationServer.instance.addObserver(gameObject,"BBResetBook");
	}
	
	public void BBResetBook()
	{
		gameController.resetCharacter();
		reflowWithSection(gameController.section);
	}
	
	public void forceUpdate()
	{
		if (!isForceUpdate)
		{
			isForceUpdate=true;
		}
	}
	
	/// <summary>
	/// Negative IDs below -1 act as commands, not pages: -100, -101 and -102 choose a difficulty
	/// and start character creation, -900 and -300 open configured links, and -299 to -200 open
	/// store links. Any other ID does nothing. Each link opens only when its config value is not
	/// null.
	/// </summary>
	public void handleSpecialSection(int sectionID)
	{
		if (sectionID == -100)
		{
			PlayerPrefs.SetString("BBCharacterCreateDifficulty","DifficultyLevelClassic");
			rollDispatch.startCreateRoll();
			return;
		}
		if (sectionID == -101)
		{
			PlayerPrefs.SetString("BBCharacterCreateDifficulty","DifficultyLevelBookworm");
			rollDispatch.startCreateRoll();
			return;
		}
		if (sectionID == -102)
		{
			PlayerPrefs.SetString("BBCharacterCreateDifficulty","DifficultyLevelNovice");
			rollDispatch.startCreateRoll();
			return ;
		}
		
		if (sectionID == -900)
		{
			string url = BBConfigManager.instance.stringForKey("problemReportLink");
			if(url!=null)
			{
				Application.OpenURL(url);
			}
			
			return ;
		}
		
		if (sectionID == -300)
		{
			string url = "http://books.example";
			url = BBConfigManager.instance.stringForKey("desktopReviewLinkPC");
			
			if(url!=null)
			{
				Application.OpenURL(url);
			}
			return ;
		}
		
		// -900 and -300 were handled above, so only IDs from -299 to -200 pass these two checks.
		if(sectionID > -200)
		{
			return ;
		}
		
		if(sectionID <= -300)
		{
			return ;
		}
		
		// For -205 the number becomes 5 and the key becomes "appStoreLinkGA5". For -200 the number
		// is 0, so the key stays "appStoreLinkCompany".
		sectionID *= -1;
		sectionID -= 200;
		string key = "appStoreLinkCompany";
		if(sectionID > 0)
		{
			key = "appStoreLinkGA" + sectionID;
		}
		string appStoreUrl = BBConfigManager.instance.stringForKey(key);
		if(appStoreUrl!=null)
		{
			Application.OpenURL(appStoreUrl);
		}
		return ;
	}
	
	public void jumpToSection(int sectionID)
	{
		imageManager.clearCache();
		turnto(sectionID);
	}
	
	public void linkPressed(BBStoryLink link)
	{
		// The callback is registered before any branch returns, so rollDispatch always knows about
		// this object and rollDidComplete, which autosaves and reflows.
		rollDispatch.rollDelegate = gameObject;
		rollDispatch.delegateAction = "rollDidComplete";
		
		if(link.isBlock())
		{
			return ;
		}
		
		// The `as` casts give null if the link is not of the expected subtype. Links that match no
		// action and are not arrows are ignored.
		if (link.delegateAction=="startRoll")
		{
			rollDispatch.startGenericRoll(link as BBRollLink);
			return;
		}
		if (link.delegateAction=="startStatRoll")
		{
			rollDispatch.startStatRoll(link as BBStatRollLink);
			return;
		}
		if (link.delegateAction=="startModRoll")
		{
			rollDispatch.startModRoll(link as BBModRollLink);
			return;
		}
		if (link.delegateAction=="startCombatRoll")
		{
			rollDispatch.startCombatRoll(link as BBCombatLink);
			return;
		}
		if (link.delegateAction=="startFFCombatRoll")
		{
			rollDispatch.startFFCombatRoll(link as BBCombatLink);
			return;
		}
		if (link.delegateAction == "startZombieCombatRoll")
		{
			rollDispatch.startZombieCombatRoll(link as BBCombatLink);
			return;
		}
		if (link.delegateAction=="startSkillRoll")
		{
			rollDispatch.startSkillRoll(link as BBSkillLink);
			return;
		}
		if (link.delegateAction=="startDifficultyCheck")
		{
			rollDispatch.startDifficultyCheck(link as BBDifficultyLink);
			return;
		}
		if (link.delegateAction == "startTrade")
		{
			rollDispatch.startTrade(link as BBTradeLink);
			return;
		}
		
		if (link.delegateAction == "startItemLink")
		{
			rollDispatch.startItemLink(link as BBItemLink);
			return;
		}
		
		if (link.delegateAction == "startRiddleLink")
		{
			rollDispatch.startRiddleLink(link as BBRiddleLink);
			return;
		}
		
		if (link.delegateAction == "startInputLink")
		{
			rollDispatch.startInputLink(link as BBInputLink);
			return;
		}
		
		
		if (link.type == BBLinkType.ARROW)
		{
			imageManager.clearCache();
			turnto(link.sectionID);
			return;
		}
	}
	
	public void rollDidComplete()
	{
		gameController.autoSave();
		reflowWithSection(gameController.section);
	}
	
	/// <summary>
	/// The old ID is read before changeSection, because it decides which way the page flips. IDs
	/// below -1 never change the section.
	/// </summary>
	public void turnto(int sectionID)
	{
		int oldSection=gameController.section.sectionID;
		
		if(sectionID < -1)
		{
			handleSpecialSection(sectionID);
			return ;
		}
			
		gameController.changeSection(sectionID);
		
		// -1 ends the book. The end notification is posted only for game books, and then the main
		// menu scene loads.
		if(sectionID == -1)
		{
			if(gameController.nonGameBook == false)
			{
				BBNotificationServer.instance.postNotification("BBPlayTheEnd");
			}
			BBSceneLoadController loadController = (BBSceneLoadController)FindObjectOfType(typeof(BBSceneLoadController));
			loadController.loadLevelInBackground("mainMenu");
			return ;
		}
		
		
		// prepareFlip runs while the old pages are still laid out, and the flip animation starts
		// after the reflow has built the new ones.
		pageFlipper.prepareFlip();
		reflowWithSection(gameController.section);
		if (sectionID > oldSection) {
			pageFlipper.doSectionChangeFlip(true);
		}
		else {
			pageFlipper.doSectionChangeFlip(false);
		}
	}
	
	public void BBUpdateFont()
	{
		// updates the font size variable on all of the pages
		float size=PlayerPrefs.GetFloat("BBFontSize",10);
		// The pages are null before the first reflow, so only the reference mesh gets the new size
		// then.
		if ((layoutSection != null) && (layoutSection.pages != null))
		{
			for(int index=0;index<layoutSection.pages.Count;index++)
			{
				layoutSection.pageAtIndex(index).fontSize=size;
			}
		}
		// reflowWithSection takes its lineHeight from this mesh's rendered height, so the mesh
		// must be scaled before the reflow below.
		referenceWordMesh.transform.localScale = new Vector3(size,size,size);
		
		if(gameController != null && gameController.section != null)
		{
			// Kick off a reflow with the current section
			reflowWithSection(gameController.section);
			pageFlipper.updatePageMarker();
		}
	}
	
	/// <summary>
	/// Lowers the stored font size by 1 every 10 seconds with no end, and posts BBUpdateFont to
	/// every observer each time.
	/// </summary>
	public void testFont()
	{
		float size=PlayerPrefs.GetFloat("BBFontSize",10);
		size -= 1.0f;
		PlayerPrefs.SetFloat("BBFontSize",size);
		BBNotificationServer.instance.postNotification("BBUpdateFont");

		Invoke("testFont",10.0f);
	}
	
	/// <summary>
	/// orthographicSize is half the camera's world height. Dividing it by half the screen height
	/// gives world units per pixel. For example, a size of 384 on a 768-pixel-high screen gives 1,
	/// so a 1024-pixel-wide screen is 1024 units wide.
	/// </summary>
	public float fullWidth()
	{
		float size = Camera.mainCamera.orthographicSize;
		
		float height = Screen.height;
		height = height / 2;
		
		// Cameras are centered around zero
		float ratio = size / height;
		float width = Screen.width;
		width = width * ratio;
		
		return width;
	}
	
	
	public void reflowWithSection(BBSection section)
	{
		if (layoutSection == null)
		{
			isForceUpdate=true;
			layoutSection = new BBLayoutSection();
		}
		
		float pageWidth;
		
		if (portrait)
		{
			// Portrait uses one wide column. Landscape uses narrower pages and sets the column
			// distance to a quarter of the screen width, so two pages fit side by side.
			pageWidth = fullWidth() * 0.8f;
			pageFlipper.cameraPageDistance = columnLayoutDistance * 2;
		}
		else
		{
			pageWidth = fullWidth() * 0.35f;
			columnLayoutDistance = fullWidth() / 4.0f;
			pageFlipper.cameraPageDistance = pageLayoutDistance * 2.0f;
		}
		
		layoutSection.pagePrefab=pagePrefab;
		layoutSection.pageHolder=pageHolder;
		layoutSection.pageWidth=pageWidth;
		layoutSection.placeholderPrefab=placeholderPagePrefab;
		layoutSection.pageDistance=pageLayoutDistance;
		layoutSection.columnDistance=columnLayoutDistance;
		layoutSection.lineHeight=referenceWordMesh.renderer.bounds.size.y;
		layoutSection.normalFont=regularFont;
		layoutSection.boldFont=boldFont;
		layoutSection.italicFont=italicFont;
		layoutSection.linkManager=linkManager;
		layoutSection.imageManager=imageManager;
		
		sectionDisplayID=section.displayID;
		displayMesh.text=""+sectionDisplayID;
		displayMesh.font.material.color=fontColor;
		
		if(sectionID != section.sectionID)
		{
			isForceUpdate=true;
		}
		sectionID=section.sectionID;
		layoutSection.layoutSection(section);
		
		if (!portrait)
		{
			// Landscape shows pages in pairs, so the count is rounded up: 5 pages give 3 spreads
			// and 4 give 2. Placeholders are added so every spread is full, and a single page gets
			// its placeholder in front of it.
			pageCount=(int)((layoutSection.pageCount()/2.0f)+0.5f);
			if(layoutSection.pageCount()==1)
			{
				layoutSection.insertPlaceholderAtBeginning();
			}
			else if(layoutSection.pageCount()%2==1)
			{
				layoutSection.addPlaceholderToEnd();
			}
		}
		else
		{
			pageCount = layoutSection.pageCount();
		}
		
		if (portrait)
		{
			layoutSection.positionPagesPortrait();
		}
		else
		{
			layoutSection.positionPages();
		}
		isForceUpdate=false;
	}
	
	public void flowDoubleColumnSpread()
	{
		
	}
}
