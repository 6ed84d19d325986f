/*
 * Loads the book named by bookPrefix and unrolls every section with unknown-tag reporting turned
 * on.
 */
using UnityEngine;

public class BBTestTags : MonoBehaviour {

	public string bookPrefix = "BotZ_10";

	// Use this for initialization
	void Start () {
		BBBook book = new BBBook(bookPrefix);
		foreach (string sectionID in book.sectionMap.Keys) {
			// Section keys must be numeric strings; int.Parse throws FormatException on any other
			// key.
			int sectionNum = int.Parse(sectionID);
			BBSection currSection = book.sectionWithID(sectionNum);
			currSection.reportUnknownTags = true;
			currSection.unrollContent(currSection.contentChunks);
		}
	}
}
