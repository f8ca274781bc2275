/*
 * Asset holding a player guide's label and its ordered text paragraphs.
 */
using UnityEngine;
using System.Collections.Generic;

public class dbPlayerGuide : ScriptableObject {
	public string label = string.Empty;
	public bool loadImgByLocalize;
	public List<dbTextParagraph> textParagraphs = new List<dbTextParagraph>();
}
