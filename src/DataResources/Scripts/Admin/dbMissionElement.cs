/*
 * EventPoint and Prefabs are parallel lists: an entry's event point and prefab share an index, so
 * adding and removing change both together.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class dbMissionElement {
	public bool toggle;
	public int id = -1;
	public List <int> EventPoint = new List<int>();
	public List <GameObject> Prefabs = new List<GameObject>();

	public void addNewMissionObj()
	{
		EventPoint.Add(0);
		Prefabs.Add(null);
	}

	public void removeMissionObj(int index)
	{
		// An index outside the lists throws from this RemoveAt before Prefabs is touched.
		EventPoint.RemoveAt(index);
		Prefabs.RemoveAt(index);
	}
}
