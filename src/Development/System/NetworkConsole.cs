/*
 * Draws a draggable console window that lists logged lines above a command field. Pressing Return
 * in the field passes the text to reqSendCommand, which here only appends it to the log, and then
 * clears the field.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkConsole : MonoBehaviour {
	List<string> winLogs = new List<string>();
	Rect winRect = new Rect(400, 100, 800, 600);
	Vector2 winScroll = Vector2.zero;
	string winCommand = "";
	
	void	OnGUI()
	{
		winRect	= GUI.Window(100000, winRect, winConsole, new GUIContent("Network Console"));
	}
	
	void	winConsole(int id)
	{
		GUI.DragWindow(new Rect(0,0,800,30));
		GUILayout.BeginArea(new Rect(5, 30, 790, 540));
		winScroll	= GUILayout.BeginScrollView(winScroll);
		for( int i = 0; i < winLogs.Count; i++ )
			GUILayout.Label(winLogs[i]);
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		GUI.SetNextControlName("cmd");
		winCommand	= GUI.TextField(new Rect(5, 572, 790, 26), winCommand);

		// Acts only on the key-up of Return while the field named "cmd" has focus, and ignores
		// empty input.
		if( GUI.GetNameOfFocusedControl() == "cmd"
		&&	Event.current.keyCode == KeyCode.Return
		&&	Event.current.type == EventType.KeyUp
		&&	winCommand.Length != 0)
		{
			reqSendCommand(winCommand);
			winCommand	= "";
		}
	}
	
	void	reqSendCommand(string command)
	{
		recLog(command);
	}
	
	void	recLog(string log)
	{
		winLogs.Add(log);
		// The scroll view clamps this large offset to its end, so the newest line is shown.
		winScroll.y		= 10000;
	}
}
