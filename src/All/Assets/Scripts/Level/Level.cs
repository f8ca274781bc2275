using UnityEngine;

/// <summary>
/// The level the client stands in (Client.level), and the root nodes that group a level's objects.
/// Parts of a level (ShowByLevelType, DialougePoint) hide themselves when the level's type or
/// objective does not match their own.
/// </summary>
public class Level
{
	public enum types
	{
		Town,
		StoryField
	}

	// Root nodes of the level's objects, made again for each loaded level (Unit.initializeGlobalRootNode)
	public static Transform parentGroup_Character;
	public static Transform parentGroup_Monster;
	public static Transform parentGroup_NPC;
	public static Transform parentGroup_DropItem;
	public static Transform parentGroup_Sfx;			// Parent of one-shot sounds
	public static Transform parentGroup_Label;
	public static Transform parentGroup_Minimap;

	private types type = types.Town;
	private int objectiveId = 0;

	public types getType()
	{
		return type;
	}

	public int getObjectiveId()
	{
		return objectiveId;
	}
}
