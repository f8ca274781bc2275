/*
 * Asset holding the mission list and the editor's saved scroll position.
 */
using UnityEngine;
using System.Collections.Generic;

public class dbMissionData : ScriptableObject {
	public Vector2 editorScrollPosition = new Vector2 (0, 0);
	public List <dbMissionElement> MissionDatas = new List<dbMissionElement>();
}
