/*
 * Collects the path graph under this object. getPathData replaces Node and Edge with every
 * aiPathNode and aiPathEdge that GetComponentsInChildren finds. By default that call includes this
 * GameObject and skips inactive children.
 */
using UnityEngine;
using Vectrosity;
using System.Collections.Generic;

public class aiPathFinder : MonoBehaviour {

    public List<aiPathEdge> Edge;
    public List<aiPathNode> Node;
    

    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void getPathData()
    {
        aiPathNode[] nods = this.GetComponentsInChildren<aiPathNode>();
        Node = new List<aiPathNode>(nods);

        aiPathEdge[] edgs = this.GetComponentsInChildren<aiPathEdge>();
        Edge = new List<aiPathEdge>(edgs);
    }
   
}
