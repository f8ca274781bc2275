/*
 * Scene marker holding a numeric Id and its Waypoint.
 */
using UnityEngine;


[AddComponentMenu("BlastBreaker/Pathfinder/Start Point")]
public class StartPoint : MonoBehaviour
{
    public int Id;
    public Waypoint waypoint;
}
