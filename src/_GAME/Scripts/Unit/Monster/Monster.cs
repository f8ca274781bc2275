/// <summary>
/// Monster types shared by the monster's classes and its data.
/// </summary>
public class Monster
{
	// Body size of a monster. Its name is part of the move effect paths (sysEfx_MoveRaise_{Size})
	public enum Size
	{
		Medium
	}

	// State the monster's AI starts in (DataBaseMonster data, MonCustom)
	public enum AIStartStates
	{
		Patrol = 0,
		Runaway = 1,
		Ambush
	}

	// How a new monster is placed: at a position, or at a start point of the level (as DataBaseCharacter.locateTypes)
	public enum locateTypes
	{
		Position,
		StartPoint
	}
}
