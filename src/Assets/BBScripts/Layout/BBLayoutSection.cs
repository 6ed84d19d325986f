/*
 * Lays a whole story section across a growing pool of pages. layoutSection clears spacers, removes
 * any placeholder page and releases link buttons, then walks the token list: strings become words,
 * BBStoryLink tokens become link buttons, and Hashtable tokens are tags for breaks, fonts,
 * alignment and images. When a token does not fit, the current page is laid out, the next pooled
 * page is taken, and the same token is retried. Unless the last soft pagebreak was met on the
 * final page, the list is laid out again with every pagebreak forcing a new page. positionPages or
 * positionPagesPortrait then place the used pages and park the rest.
 */
using UnityEngine;
using System.Collections;

public class BBLayoutSection {
	
			
	public float pageWidth = 400.0f;
	
	public GameObject pagePrefab;
	
	public GameObject placeholderPrefab;
	
	public GameObject wordPrefab;
	
	/// <summary>
	/// Pool of pages, possibly including the placeholder; only the first pageIndex entries are in
	/// use.
	/// </summary>
	public ArrayList pages = new ArrayList();
	
	public GameObject pageHolder;
	
	public BBLayoutLinkManager linkManager;
	
	public BBLayoutImageManager imageManager;
	
	public Font normalFont;
	
	public Font boldFont;
	
	public Font italicFont;
	
	public Font currentFont;
	
	// layout cursor context
	public int pageIndex;
	
	// for design time
	
	public float pageDistance;
	public float columnDistance;
	
	public BBTextAlignment textAlignment;
	
	public BBLayoutPage pageAtIndex(int aPageIndex) {
		return pages[aPageIndex] as BBLayoutPage;
	}

	/// <summary>
	/// pageIndex counts the pages taken, which is also the next free slot.
	/// </summary>
	public int pageCount() {
		return pageIndex;
	}
	
	
	public void insertPlaceholderAtBeginning() {
		insertPlaceholder(0);
	}
	
	
	public void addPlaceholderToEnd() {
		insertPlaceholder(pageIndex);
	}
	
	BBLayoutPage placeholderPage;
	bool hasPlaceholderPage;
	
	/// <summary>
	/// One placeholder object is created on first use and reused after that. Inserting it shifts
	/// later pages up by one and counts it as a used page.
	/// </summary>
	public void insertPlaceholder(int index) {
		
		
		if(placeholderPage == null) {
			GameObject placeHolderObject = GameObject.Instantiate(placeholderPrefab) as GameObject ;
			placeHolderObject.name = "placeholderPage";
			placeHolderObject.transform.parent = pageHolder.transform;
			placeholderPage = placeHolderObject.GetComponent(typeof(BBLayoutPage)) as BBLayoutPage;
			
		}
		
		pages.Insert(index, placeholderPage);
		
		pageIndex ++;
		
		hasPlaceholderPage = true;
	}
	
	public void layoutSection(BBSection section) {
		BBSpacerController.instance.clearSpacers();
		
		// The placeholder is taken out before layout resets pageIndex; parkPage ignores null when
		// none was ever made.
		pages.Remove(placeholderPage);
		parkPage(placeholderPage);
		hasPlaceholderPage = false;
		
		this.forceAllPageBreaks = false;
		
		linkManager.clearLinks();
		
		this.layoutTokens(section.tokenList);
		
		// pageBreakPage is null when no soft pagebreak was met, so this also triggers the second
		// pass in that case.
		if(pageBreakPage != thisPage) {
			forceAllPageBreaks = true;
			layoutTokens(section.tokenList);
		}
		
	}
	
	// vars from the controller context
	
	bool boldRequiresDropshadow = false;
	bool bold = false;
	
	bool forceAllPageBreaks;
	
	public float lineHeight;
	
	BBLayoutPage pageBreakPage, thisPage;
	
	/// <summary>
	/// A new page object is built only when every pooled page is in use; its width and setup are
	/// applied once, at creation.
	/// </summary>
	public BBLayoutPage nextAvailablePage() {
		if(pageIndex == pages.Count) {
			GameObject pageObject = GameObject.Instantiate(pagePrefab) as GameObject;
			
			pageObject.name = "page_" + pageIndex;
			pageObject.transform.parent = pageHolder.transform;
			BBLayoutPage bbPage = pageObject.GetComponent(typeof(BBLayoutPage)) as BBLayoutPage;
			bbPage.pageWidth = pageWidth;
			bbPage.setup();
			
			pages.Add(bbPage);
		}
		
		BBLayoutPage page = pages[pageIndex] as BBLayoutPage;
		
		page.font = currentFont;
		
		// Drop shadow is on only while bold is active and boldRequiresDropshadow is set.
		page.dropShadow = false;
		
		if(bold) {
			page.dropShadow = boldRequiresDropshadow;
		}
		
		page.textAlignment = textAlignment;
		
		// Every page taken is cleared with the section's line height.
		page.clear(lineHeight);
		
		pageIndex++;
		return page; 
	}
	
	public void positionPagesPortrait() {
		int i = 0;
		
		Vector3 pagePosition = Vector3.zero;
		
		// Portrait puts all pages in one row, 2 * columnDistance apart: page 0 at 0, page 1 at 2c,
		// page 2 at 4c.
		for(i = 0; i < pageIndex; i ++) {
			pagePosition = Vector3.zero;
			
			pagePosition.x += columnDistance * 2 * i;
			
			BBLayoutPage page = pages[i] as BBLayoutPage;
			
			page.gameObject.transform.localPosition = pagePosition;
			page.pageNumber = i + 1;
			page.pageCount = pageIndex;
			
			page.addSpacer();
		}
		
		// Pooled pages beyond those used are parked rather than destroyed.
		for(i = pageIndex; i < pages.Count;  i++) {
			BBLayoutPage page = pages[i] as BBLayoutPage;
			parkPage(page);
		}
		
		// Calls updateMe on the page holder and every child that has one, with no error for
		// objects that lack it.
		pageHolder.BroadcastMessage("updateMe", SendMessageOptions.DontRequireReceiver);
		
	}
	
	// ghetto minimum 2, even amount.
	
	public void positionPages() {
		int i = 0;
		
		Vector3 pagePosition = Vector3.zero;
		
		for(i = 0; i < pageIndex; i ++) {
			pagePosition = Vector3.zero;
			
			// Pages form pairs around pageDistance * (even index). Worked with pageDistance 700
			// and columnDistance 160: pages 0 to 3 sit at -160, 160, 1240 and 1560.
			if(i % 2 == 0) {
				pagePosition.x += pageDistance * i;
				pagePosition.x -= columnDistance;
			}
			else {
				pagePosition.x += pageDistance * (i - 1);
				pagePosition.x += columnDistance;
			}
			
			BBLayoutPage page = pages[i] as BBLayoutPage;
			
			page.gameObject.transform.localPosition = pagePosition;
			page.pageNumber = i + 1;
			page.pageCount = pageIndex;
			
			// With a placeholder present, the last page gets no spacer, and neither does the first
			// page when exactly two are used.
			if(hasPlaceholderPage && i == pageIndex - 1) { // adjust for placeholder
			}
			else if(hasPlaceholderPage && i == 0 && pageIndex == 2) { // adjust for placeholder
			}
			else {
				page.addSpacer();
			}
		}
		
		for(i = pageIndex; i < pages.Count;  i++) {
			BBLayoutPage page = pages[i] as BBLayoutPage;
			parkPage(page);
		}
		
		pageHolder.BroadcastMessage("updateMe", SendMessageOptions.DontRequireReceiver);
		
	}
	
	public void parkPage(BBLayoutPage thePage) {
		if(thePage == null) {
			return;
		}
		
		// Parking only moves the page to local y = -1000; it stays active.
		thePage.gameObject.transform.localPosition = Vector3.down * 1000;
	}
	
	public void layoutTokens(ArrayList tokens) {
		pageIndex = 0;
		
		pageBreakPage = null;
		
		// define all vars before loop here to clarify context
		textAlignment = BBTextAlignment.JUSTIFY;
				
		currentFont = normalFont;
		boldRequiresDropshadow = false;
		bold = false;
			
		// This true overrides the false set two lines above, so bold text gets a drop shadow.
		boldRequiresDropshadow = true;
		

		thisPage = nextAvailablePage();
		
		if(thisPage == null) {
			return;
		}
		int i = 0;
		object token;
		bool complete = false;
		while(i < tokens.Count) {
			
				// layout tokens until no more can be layed out in current context
			
			token = tokens[i];
			
			complete = false;
			
			// A token is tried against each handler by type. If none succeeds, including for a
			// token of any other type, a new page is loaded and i stays put, so the same token is
			// retried.
			if(token is string && thisPage.addWord(token as string)) {
				complete = true;
			}
			
			if(token is BBStoryLink && handleLink(token as BBStoryLink)) {
				complete = true;
			}
			
			if(token is Hashtable && handleTag(token as Hashtable)) {
				complete = true;
			}
			
			
			if(!complete) {
				loadNewPage();		
				// This cap counts pooled pages, not used ones, and stops a token that never fits.
				if(pages.Count > 200) {
					Debug.Log("SOMETHING BAD! with token" + token);
					BBSystemHelper.debugHashtable(token as Hashtable);
					break;
				}
			}
			else {
				i++;
			}
		}
		
		// Ends the final line and lays out the last page, which no loadNewPage call did.
		thisPage.addLinebreak();
		thisPage.layoutLines();
	}
	
	/// <summary>
	/// The current page's lines are positioned before the next page is taken.
	/// </summary>
	public void loadNewPage() {
		thisPage.layoutLines();
		thisPage = nextAvailablePage();
	}
	
	/// <summary>
	/// The label is the last entry of link.linkWords. The button is fetched before the fit test,
	/// and a retry on the next page gets the same button, because the link manager keys by link.
	/// </summary>
	public bool handleLink(BBStoryLink link) {
		
		BBSpriteController linkController = linkManager.buttonForStorylink(link);
		
		// hardcoded visible text to words inside tokens
		
		string theVisibleText = link.linkWords[link.linkWords.Count - 1] as string;
		
		return thisPage.addButtonView(linkController, theVisibleText);
		
		
	}
	
	public bool handleImage(Hashtable record) {
		
		BBInlineImage theImage = imageManager.imageForRecord(record);
		
		// The achievement call runs before the null check and again on every retry when the image
		// does not fit.
		BBAchievementController.instance.gainAchievementWithImage(record["value"] as string);
		if(theImage == null) {
			// A record with no image counts as placed.
			return true;
		}
		
		return thisPage.addImageView(theImage);
	}
	
	
	public bool handleTag(Hashtable record) {
		string type = record["type"] as string;
		// Paragraph break: end the line, add a third-line gap, open a new line and indent it 30
		// units. Their results are ignored, so this always succeeds.
		if(type == "parabreak") {
			thisPage.addLinebreak();
			thisPage.addClearLine();
			thisPage.addNewLine();
			thisPage.addIndent();
			
			return true;
		}
		
		if(type == "linebreak") {
			thisPage.addLinebreak();
			
			return true;
		}
		
		if(type == "clearline") {
			thisPage.addLinebreak();
			thisPage.addClearLine();
			
			return true;
		}
		
		if(type == "image") {
			return handleImage(record);
		}
		
		// The font case has no return of its own and reaches the final return true. It resets to
		// normal first, so any face other than italic or bold gives the normal font; the choice
		// also carries into later pages through nextAvailablePage.
		if(type == "font") {
			currentFont = normalFont;
			bold = false;
			
			thisPage.dropShadow = false;
			
			string face = record["value"] as string;
			
			if(face == "italic") {
				currentFont = italicFont;
			}
			
			
			if(face == "bold") {
				currentFont = boldFont;
				bold = true;
				thisPage.dropShadow = boldRequiresDropshadow;

			}
			
			thisPage.font = currentFont;
		}
		
		// A forced break always starts a new page, on both passes.
		if(type == "forcePagebreak") {
			loadNewPage();

			return true;
		}
		
		if(type == "pagebreak") {
			if(forceAllPageBreaks) {
				loadNewPage();
			}
			else {
				pageBreakPage = thisPage;
			}
			
			return true;
		}
		
		if(type == "align") {
			// Values other than left and center give justify.
			textAlignment = BBTextAlignment.JUSTIFY;
			
			string theValue = record["value"] as string;
			
			if(theValue == "left") {
				textAlignment = BBTextAlignment.LEFT;
			}
			if(theValue == "center") {
				textAlignment = BBTextAlignment.CENTER;
			}
			
			thisPage.textAlignment = this.textAlignment;
			
			return true;
		}
		
		// Unknown tag types are ignored and treated as placed.
		return true;
	}
}
