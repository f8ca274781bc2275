/*
 * Serializable settings for procedural map clusters. Each cluster has a type, a platform set and
 * flags for whether pits and traps may appear. Clusters are grouped into a set that also carries
 * boss-room trap flags.
 */
using System;

[Serializable]
public class dbProceduralCluster
{
	public int clusterId;
	public Types type = Types.Normal;
	public int platformSet;
	public bool pitAvailable;
	public bool trapAvailable;

	public enum Types{Normal, SectionGate, Central}
}

[Serializable]
public class dbProceduralClusterSet
{
	public dbProceduralCluster[] clusters = new dbProceduralCluster[]{};
	public bool bossRoomTrapAvailable;
	public bool bossRoomTrapCasterAvailable;
	public int trapCasterAvailableInSection = -1;

	public dbProceduralClusterSet(dbProceduralCluster[] newClusters)
	{
		clusters = newClusters;
	}
}
