/*
 * Scene node of the AI path graph. It keeps links to other nodes and edges, reports which linked
 * nodes lie in a given direction, and drops links to a removed node or edge.
 */
using UnityEngine;
using Vectrosity;
using System.Collections.Generic;

public class aiPathNode : MonoBehaviour
{

    public string pathLine;
    public List<aiPathConnect.Edges> connectEdge;
    public List<aiPathConnect.Nodes> connectNode;

    public aiPathNode()
    {
        pathLine = string.Empty;
        connectEdge = new List<aiPathConnect.Edges>();
        connectNode = new List<aiPathConnect.Nodes>();
    }

    /// <summary>
    /// Collects one vector for each linked node whose dir equals -toDir; for example, toDir 1 picks
    /// the entries with dir -1. Returns an empty list when haveDir finds no such entry.
    /// </summary>
    public List<Vector3> getDir(int toDir)
    {
        List<Vector3> res = new List<Vector3>();

        if (connectNode.haveDir(-(toDir)))
        {
            connectNode.ForEach(curNode =>
            {
                if (curNode.dir == -(toDir))
                {
                    res.Add((curNode.data.transform.position).DirectionYto0(this.transform.position));
                }
            });
        }
        return res;
    }

    /// <summary>
    /// Removes every entry that points at the given node, duplicates included; RemoveEdge clears
    /// edge links the same way.
    /// </summary>
    public void RemoveNode(aiPathNode removeNode)
    {
        connectNode.RemoveAll( node => node.data == removeNode);
    }

    public void RemoveEdge(aiPathEdge removeEdge)
    {
        connectEdge.RemoveAll(edge => edge.data == removeEdge);
    }

}
