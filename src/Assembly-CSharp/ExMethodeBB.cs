/*
 * Converts between aiPathConnect's wrapper lists and their underlying path data, and deep-copies
 * monster action tables. listEdge and listNode unwrap each entry's data in order. removeEdgeData
 * drops every wrapper whose data matches, using ==, an entry of RemoveEdge.
 */
using System.Collections.Generic;

public static class ExMethodeBB
{
	public static List<aiPathEdge> listEdge(this List<aiPathConnect.Edges> EdgeData)
	{
		List<aiPathEdge> returnEdge = new List<aiPathEdge>();
		EdgeData.ForEach(delegate(aiPathConnect.Edges ed)
		{
			returnEdge.Add(ed.data);
		});
		return returnEdge;
	}

	public static List<aiPathNode> listNode(this List<aiPathConnect.Nodes> NodeData)
	{
		List<aiPathNode> returnNode = new List<aiPathNode>();
		NodeData.ForEach(delegate(aiPathConnect.Nodes no)
		{
			returnNode.Add(no.data);
		});
		return returnNode;
	}

	public static void removeEdgeData(this List<aiPathConnect.Edges> connectEdgeData, List<aiPathEdge> RemoveEdge)
	{
		RemoveEdge.ForEach(delegate(aiPathEdge removeEd)
		{
			connectEdgeData.RemoveAll((aiPathConnect.Edges coned) => coned.data == removeEd);
		});
	}

	public static bool haveDir(this List<aiPathConnect.Nodes> connectNodeData, int dir)
	{
		bool res = false;
		connectNodeData.ForEach(delegate(aiPathConnect.Nodes data)
		{
			// Every entry is checked with no early exit, and the result is true if any entry's dir
			// matches.
			if (data.dir == dir)
			{
				res = true;
			}
		});
		return res;
	}

	public static Dictionary<string, DataBaseMonster.ActionData> ExCopy(this Dictionary<string, DataBaseMonster.ActionData> data)
	{
		Dictionary<string, DataBaseMonster.ActionData> dictionary = new Dictionary<string, DataBaseMonster.ActionData>();
		foreach (KeyValuePair<string, DataBaseMonster.ActionData> keyValuePair in data)
		{
			// Keys are reused, and each value is copied through GetDataClone, so the two
			// dictionaries do not share ActionData instances.
			dictionary.Add(keyValuePair.Key, keyValuePair.Value.GetDataClone());
		}
		return dictionary;
	}
}
