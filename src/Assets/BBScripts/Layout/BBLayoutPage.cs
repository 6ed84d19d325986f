/*
 * Flows words, link buttons and inline images onto one fixed-size page, line by line from the
 * top-left corner downward, and returns false when an item no longer fits so the caller can move
 * on to another page. Words come from a growing pool of TextMesh objects and lines from a growing
 * pool of BBLayoutLine objects; both are rewound by index, never destroyed. The needed order is
 * setup once, clear at the start of each page, then the add calls, then layoutLines so every used
 * line positions its contents. lineInsertion is the shared cursor, whose y drops as lines, gaps
 * and images are added.
 */
using UnityEngine;
using System.Collections;


public class BBLayoutPage : MonoBehaviour {
	
	public float pageWidth = 300.0f;
	
	public float pageHeight = 460.0f;
	
	public GameObject wordPrefab;
	
	ArrayList lines = new ArrayList();
	ArrayList words = new ArrayList();
	
	BBLayoutWord referenceWord;
	ArrayList subViews = new ArrayList();
	
	public Font font;
	
	public bool dropShadow;
	
	public BBTextAlignment textAlignment = BBTextAlignment.JUSTIFY;
	
	public int pageNumber;
	
	public int pageCount;
	
	public bool dynamicFonts = true;
	
	public float  fontSize = 8.0f;
	
	/// <summary>
	/// Editor-only outline of the page area: a translucent box plus two wire frames, the inner one
	/// 3 units smaller.
	/// </summary>
	void OnDrawGizmos() {
		Gizmos.color = new Color(1, 0, 1, .25F);
		Gizmos.DrawCube(transform.position, new Vector3(pageWidth, pageHeight, 1));
		Gizmos.DrawWireCube(transform.position, new Vector3(pageWidth, pageHeight, 1));
		Gizmos.DrawWireCube(transform.position, new Vector3(pageWidth - 3, pageHeight - 3, 1));
	}
	
	void Start() {
		// Registers under the name BBUpdateFont, which matches the method below that rereads the
		// font size.
		BBNotificationServer.instance.addObserver(gameObject, "BBUpdateFont");
	}
	
	// lines and words get instantiated in
	public void setup() {
		int i = 0;
		// instantiate/track initial pool of access lines
		for(i = 0; i < 10; i++) {
			BBLayoutLine newLine = new BBLayoutLine();
			lines.Add(newLine);
		}

		// instantiate/track initial pool of words gameobjects
		if(wordPrefab == null)
		{
			// Without a prefab this returns after the lines are built, so the word pool, cursor
			// indexes and font size below stay unset.
			print("NO WORD PREFAB IN LAYOUT PAGE");
			return;
		}
		
		for(i = 0; i < 20; i++) {
			
			
			GameObject wordObject = Instantiate(wordPrefab ) as GameObject;
			wordObject.name = "word " + words.Count;
			wordObject.transform.parent = transform;
			
			BBLayoutWord layoutWord = (BBLayoutWord)wordObject.GetComponent(typeof(BBLayoutWord));
			
			
			words.Add(layoutWord);
		}
		
		lineIndex = 0;
		wordIndex = 0;
		
		// These 5 units are added to every line height in clear.
		lineHeightAddition = 5;
		
		fontSize =  PlayerPrefs.GetFloat("BBFontSize",10.0f);
		
	}
	
	public void BBUpdateFont() {
		fontSize =  PlayerPrefs.GetFloat("BBFontSize",10.0f);
	}
	
	
	
	// PAGE BREAK SEQUENCE
	
	float lineHeight;
	Vector3 lineInsertion;
	
	int lineIndex;
	int wordIndex;
	
	int lineHeightAddition;
	
	/// <summary>
	/// Worked: a height of 20 becomes 25; a page at (0, 0) sized 300 by 460 puts the cursor at its
	/// top-left corner (-150, 230).
	/// </summary>
	public void clear(float newLineHeight) {
		lineHeight = newLineHeight;
		
		lineHeight += lineHeightAddition;
		
		
		lineInsertion = transform.position;
		
		lineInsertion.x -= pageWidth / 2;
		lineInsertion.y += pageHeight / 2;
		
		
		lineIndex = 0;
		wordIndex = 0;
		
		currentLine = nextAvailableLine();
		
		// Every pooled word is hidden and emptied, not only those used on the last pass.
		foreach(BBLayoutWord word in words) {
			word.gameObject.active = false;
			word.textMesh.text = string.Empty;
		}
		
		subViews.Clear();
	}
	
	public BBLayoutWord nextAvailableWord() {
		// When every pooled word is in use, the pool grows by one.
		if(wordIndex == words.Count) {
			GameObject wordObject = Instantiate(wordPrefab ) as GameObject;
			
			wordObject.name = "word " + words.Count;
			wordObject.transform.parent = transform;
			
			BBLayoutWord layoutWord = (BBLayoutWord)wordObject.GetComponent(typeof(BBLayoutWord));
			words.Add(layoutWord);
		}
		
		BBLayoutWord word = words[wordIndex++] as BBLayoutWord;
		word.gameObject.active = true;
		// Size is reapplied on each take, so a change made through BBUpdateFont reaches words
		// taken after it.
		word.setFontSize(fontSize);
		return word;
	}
	
	BBLayoutLine currentLine;
	
	public BBLayoutLine nextAvailableLine() {
		if(lineIndex == lines.Count) {
			BBLayoutLine newLine = new BBLayoutLine();
			lines.Add(newLine);
		}
		
		BBLayoutLine line = lines[lineIndex] as BBLayoutLine;
		// Each line spans the full page width and starts at the current cursor.
		line.width = pageWidth;
		line.clearToPoint(lineInsertion);
		line.textAlignment = textAlignment;
		line.height = this.lineHeight;
		
		// Worked: a line height of 25 gives 4; any height under 18 gives less than 3 and is raised
		// to 3.
		int spaceWidth = (int)(lineHeight / 6.0f);
		if(spaceWidth < 3) {
			spaceWidth = 3;
		}
		line.spaceWidth = spaceWidth;
		lineIndex ++;
		return line;
	}
	
	
	// content layout
	// returns false if full
	public bool addWord(string content) {
		
		BBLayoutWord layoutWord = nextAvailableWord();
		
		layoutWord.textMesh.text = content;
		
		layoutWord.textMesh.font = font;
		layoutWord.gameObject.renderer.material = font.material;
		
		if(dynamicFonts) {
			if(dropShadow) {
				layoutWord.textMesh.fontStyle = FontStyle.Bold;
			}
			else {
				layoutWord.textMesh.fontStyle = FontStyle.Normal;
			}
		}
		
		layoutWord.dropShadow = dropShadow;
		
		// If the current line rejects the word, a new line is opened and the word retried there.
		// If the page is full, the word is hidden and emptied, but wordIndex stays advanced until
		// the next clear.
		if(currentLine.addWord(layoutWord))
		{
			return true;
		}
		
		if(!addNewLine()) {
			layoutWord.gameObject.active = false;
			layoutWord.textMesh.text = string.Empty;
			return false;
		}
		
		// Assumes a fresh line accepts the word; the result is not checked.
		currentLine.addWord(layoutWord);
		
		return true;
	}
	
	public bool addNewLine() {
		
		
		// The cursor drops before the fit test, so it stays moved even when false is returned.
		// Worked: a page from 230 down to -230 with line height 25 fits only while the moved
		// cursor is at -205 or higher.
		lineInsertion.y -= lineHeight;
		
		if(lineInsertion.y - lineHeight < (transform.position.y - (pageHeight / 2.0f))) {
			return false; // no more lines can fit
		}
		
		currentLine = nextAvailableLine();
		return true;
	}
	
	public void layoutLines() {
		// Adds a third-of-a-line gap after the last line; the fit result is ignored.
		addClearLine();
		
		int i = 0;
		// Only lines taken since the last clear are laid out.
		for(i = 0; i < lineIndex; i++) {
			BBLayoutLine line = (BBLayoutLine)lines[i];
			
			line.layout();
		}
		
	}
	 
	
	public void addSpacer() {
		// No spacer when the cursor is already below the configured cutoff; otherwise the spacer
		// is centred between the cursor and the page bottom.
		if(lineInsertion.y < BBConfigManager.instance.floatForKey("unitySpacerPositionCutoff")) {
			return;
		}
		Vector3 spacerVector = transform.position;
		
		spacerVector.y = lineInsertion.y;
		float endY = (transform.position.y - (pageHeight / 2.0f));
	
		
		float centerY = (spacerVector.y + endY) / 2;
		
		spacerVector.y = centerY;
		
		BBSpacerController.instance.showTextureAtPoint(spacerVector);
	}
	
	public bool addClearLine() {
		// Moves only the cursor; no new line is taken here.
		lineInsertion.y -= (lineHeight / 3.0f);
		
		if(lineInsertion.y - lineHeight < (transform.position.y - (pageHeight / 2.0f))) {
			return false; // no more lines can fit
		}
		
		
		return true;
	}
	
	public bool addLinebreak() {
		currentLine.linebreak = true;
		return true;
	}
	
	public bool addIndent() {
		
		currentLine.addIndent(30);
		
		return true;
	}
	
	/// <summary>
	/// Same flow as addWord, but the button is parented to the page first and recorded in subViews
	/// only once it has been placed.
	/// </summary>
	public bool addButtonView(BBSpriteController subview, string word) {
		
		subview.transform.parent = transform;
		
		
		BBLayoutWord layoutWord = nextAvailableWord();
		
		layoutWord.textMesh.text = word;
	
		layoutWord.textMesh.font = font;
		layoutWord.gameObject.renderer.material = font.material;
		
		
		if(dynamicFonts) {
			if(dropShadow) {
				layoutWord.textMesh.fontStyle = FontStyle.Bold;
			}
			else {
				layoutWord.textMesh.fontStyle = FontStyle.Normal;
			}
		}
		
		layoutWord.dropShadow = dropShadow;
		
		
		if(currentLine.addButtonView(subview, layoutWord)) {
			subViews.Add(subview);
			return true;
		}
		
		if(!addNewLine()) {
			layoutWord.gameObject.active = false;
			layoutWord.textMesh.text = string.Empty;
			return false;
		}
		
		currentLine.addButtonView(subview, layoutWord);
		
		subViews.Add(subview);
		return true;
	}
	
	public bool addImageView(BBInlineImage theImage) {
		// Space above the image is added only when words have already been taken on this page.
		if(wordIndex > 0) { 
			lineInsertion.y -= BBConfigManager.instance.floatForKey("imageSpaceAbove");
		}
		
		if(lineInsertion.y - theImage.finalHeight < (transform.position.y - (pageHeight / 2.0f))) {
			return false; // no more lines can fit
		}
		
		// This works out to the cursor's y less half the image height, so the image hangs just
		// below the cursor; x stays 0, the page's centre.
		float pageDrawStartY = transform.position.y + (pageHeight / 2.0f);
		
		
		float lineDrawY = pageDrawStartY - lineInsertion.y;
		
		
		Vector3 imagePosition = Vector3.zero;
		imagePosition.y = pageDrawStartY - lineDrawY;
		imagePosition.y -= theImage.finalHeight / 2.0f;
		
		
		theImage.transform.parent = transform;
		theImage.transform.localPosition = imagePosition;
		
		lineInsertion.y -= theImage.finalHeight;
		lineInsertion.y -= BBConfigManager.instance.floatForKey("imageSpaceBelow");
		
		// The current line restarts below the image and its bottom spacing.
		currentLine.clearToPoint(lineInsertion);
		
		return true;
	}
	
}
