/*
 * Defines the serializable link records of the AI path graph. Edges pairs an aiPathEdge with a
 * connectTypes value and an int dir. Nodes pairs an aiPathNode with a dir. aiPathEdge is a scene
 * component that holds a pathLine string and lists of both record kinds. The records only carry
 * data, and aiPathNode.getDir reads Nodes.dir.
 */
using UnityEngine;
using Vectrosity;
using System.Collections.Generic;
using System;

public class aiPathConnect
{
    [Serializable]

    public class Edges
    {
        public aiPathEdge data;
        public connectTypes types;
        public int dir;

        /// <summary>
        /// Each constructor hands off to AddData. When a value is not passed in, the type defaults
        /// to normal and dir defaults to 0.
        /// </summary>
        public Edges(aiPathEdge nEdge, connectTypes nTypes)
        {
            AddData(nEdge, nTypes, 0);
        }

        public Edges(aiPathEdge nEdge)
        {
            AddData(nEdge, connectTypes.normal, 0);
        }

        public Edges(aiPathEdge nEdge, int dir)
        {
            AddData(nEdge, connectTypes.normal, dir);
        }

        void AddData(aiPathEdge nEdge, connectTypes nTypes, int ndir)
        {
            data = nEdge;
            types = nTypes;
            dir = ndir;
        }
    }

    [Serializable]

    public class Nodes
    {
        public aiPathNode data;
        public int dir;

        public Nodes(aiPathNode nNode)
        {
            data = nNode;
            dir = 0;
        }

        public Nodes(aiPathNode nNode, int ndir)
        {
            data = nNode;
            dir = ndir;
        }
    }

    public enum connectTypes
    {
        normal,
        jump,
        passfloor,
        movedown
    }

}


public class aiPathEdge : MonoBehaviour
{
    public string pathLine;
    public List<aiPathConnect.Edges> connectEdge;
    public List<aiPathConnect.Nodes> connectNode;

    public aiPathEdge()
    {
        pathLine = string.Empty;
        connectEdge = new List<aiPathConnect.Edges>();
        connectNode = new List<aiPathConnect.Nodes>();
    }
}
