/*
 * Holds one node of a waypoint path with previous and next neighbours, and does the path maths for
 * units moving along it. initialize precomputes flat distances and directions to each neighbour
 * and sets prevFlag and nextFlag. Every later method reads these, so initialize must run after the
 * links are set and before any query. Queries use only the first neighbour on each side. They pick
 * the segment a point lies on by comparing dot products, then snap positions or rotations to it,
 * or blend camera and force values across it. Entering the trigger sends waypointDetected to the
 * other collider's object.
 */
using UnityEngine;

//---Waypoint Class-------------------
[AddComponentMenu("BlastBreaker/Pathfinder/Waypoint")]
public class Waypoint : MonoBehaviour
{
    /// <summary>
    /// True only when initialize found at least one previous neighbour. It guards every read of
    /// prevDistance[0] and prevDirection[0].
    /// </summary>
    [HideInInspector]
    public bool prevFlag;
    [HideInInspector]
    public bool nextFlag;
    public Waypoint[] prevWaypoint;
    public Waypoint[] nextWaypoint;
    [HideInInspector]
    public float[] prevDistance;
    [HideInInspector]
    public float[] nextDistance;
    [HideInInspector]
    public Vector3[] prevDirection;
    [HideInInspector]
    public Vector3[] nextDirection;
    /// <summary>
    /// View values at this waypoint. getBlendParameter eases from these toward the neighbour's
    /// values across the segment.
    /// </summary>
    public float targetViewAnglePitch;
    public float targetViewAngleYaw;
    public float targetViewVerticalOffset;
    /// <summary>
    /// Force values at this waypoint, blended linearly toward the neighbour's values by
    /// getBlendForce.
    /// </summary>
    public float localGroundForce;
    public float localAirForceHorizontal;
    public float localAirForceVertical;
    [HideInInspector]
    public Vector3 thisPos;
    [HideInInspector]
    public Vector3 thisPosY0;

    /// <summary>
    /// Empty neighbour arrays make an unlinked waypoint report no neighbours once initialize clears
    /// both flags.
    /// </summary>
    public Waypoint() {
        prevWaypoint = new Waypoint[0];
        nextWaypoint = new Waypoint[0];
        this.thisPos = Vector3.zero;
        this.thisPosY0 = Vector3.zero;
    }

    /// <summary>
    /// Fills the position caches at load. If the waypoint moves later, these values stay stale
    /// until initialize runs again.
    /// </summary>
    void Awake()
    {
        thisPos = transform.position;
        thisPosY0 = transform.position;
        thisPosY0.y = 0;
    }

    public void initialize()
    {
        thisPos = transform.position;
        thisPosY0 = transform.position;
        thisPosY0.y = 0;
        // A null array leaves the flag false. An empty array sets the flag here, and the else
        // branch below clears it.
        prevFlag = (prevWaypoint != null);
        if (prevFlag)
        {
            if (prevWaypoint.Length > 0)
            {
                prevDistance = new float[prevWaypoint.Length];
                prevDirection = new Vector3[prevWaypoint.Length];
                for (int i = 0; i < prevWaypoint.Length; i++)
                {
                    prevDistance[i] = Vector3.Distance(VectorX.ClampYtoZero(transform.position), VectorX.ClampYtoZero(prevWaypoint[i].transform.position));
                    // The subtraction order makes this vector point from the neighbour toward this
                    // waypoint.
                    prevDirection[i] = Vector3.Normalize(VectorX.ClampYtoZero(transform.position - prevWaypoint[i].transform.position));
                }
            }
            else {
                prevFlag = false;
            }
        }
        nextFlag = (nextWaypoint != null);
        if (nextFlag)
        {
            if (nextWaypoint.Length > 0)
            {
                nextDistance = new float[nextWaypoint.Length];
                nextDirection = new Vector3[nextWaypoint.Length];
                for (int i = 0; i < nextWaypoint.Length; i++)
                {
                    nextDistance[i] = Vector3.Distance(VectorX.ClampYtoZero(transform.position), VectorX.ClampYtoZero(nextWaypoint[i].transform.position));
                    nextDirection[i] = Vector3.Normalize(VectorX.ClampYtoZero(nextWaypoint[i].transform.position - transform.position));
                }
            }
            else
            {
                nextFlag = false;
            }
        }
    }

    public enum pathDirections
    {
        None,
        Previous,
        Next
    }

    /// <summary>
    /// Chooses which segment a flat unit position belongs to. With both neighbours, it compares how
    /// well the unit's direction from the waypoint agrees with the way back (-prevDirection[0]) and
    /// with the way on (nextDirection[0]). Example: waypoint at the origin, previous at (-10,0,0),
    /// next at (0,0,10). A unit at (-3,0,1) gives a direction of about (-0.95,0,0.32), so the dots
    /// are 0.95 against 0.32 and the result is Previous. Ties go to Next. With one neighbour that
    /// side wins, and with none the result is None.
    /// </summary>
    public static pathDirections getPathDirection(Vector3 unitPosition, Waypoint waypoint)
    {
        unitPosition.y = 0;
        if (waypoint.prevFlag)
        {
            if (waypoint.nextFlag)
            {
                Vector3 characterDirection = (unitPosition - waypoint.thisPosY0).normalized;
                return (Vector3.Dot(characterDirection, -waypoint.prevDirection[0]) > Vector3.Dot(characterDirection, waypoint.nextDirection[0])) ? pathDirections.Previous : pathDirections.Next;
            }
            else {
                return pathDirections.Previous;
            }
        }
        else {
            if (waypoint.nextFlag)
            {
                return pathDirections.Next;
            }
            else {
                return pathDirections.None;
            }
        }
    }

    /// <summary>
    /// Makes the same segment choice as getPathDirection but returns that segment's forward
    /// direction, or zero when there are no neighbours.
    /// </summary>
    public Vector3 getMoveDirection(Vector3 unitPosition)
    {
        unitPosition.y = 0;
        if (prevFlag)
        {
            if (nextFlag)
            {
                Vector3 characterDirection = (unitPosition - thisPosY0).normalized;
                return (Vector3.Dot(characterDirection, -prevDirection[0]) > Vector3.Dot(characterDirection, nextDirection[0])) ? prevDirection[0] : nextDirection[0];
            }
            else {
                return prevDirection[0];
            }
        }
        else {
            if (nextFlag)
            {
                return nextDirection[0];
            }
            else {
                return Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Reads index 0 without checking the flags, so the pathDirection passed in must exist on this
    /// waypoint. None gives zero.
    /// </summary>
    public static Vector3 getMoveDirection(pathDirections pathDirection, Waypoint waypoint)
    {
        return (pathDirection == pathDirections.Next) ? waypoint.nextDirection[0] : (pathDirection == pathDirections.Previous) ? waypoint.prevDirection[0] : Vector3.zero;
    }

    public static Vector3 snapWay(Transform unit, Waypoint waypoint)
    {
        return snapWay(unit.position, waypoint);
    }

    /// <summary>
    /// Projects the flat position onto the line of the chosen segment, then restores the unit's own
    /// height. The previous segment is anchored at the previous waypoint's flat position, the next
    /// segment at this waypoint's. Example with the layout above: a unit at (-3,2,1) picks
    /// Previous. Its offset (7,0,1) from the anchor (-10,0,0) projects onto (1,0,0) as (7,0,0),
    /// giving (-3,0,0) and then (-3,2,0). The projection is not clamped, so points past an end land
    /// on the line's extension.
    /// </summary>
    public static Vector3 snapWay(Vector3 unitPosition, Waypoint waypoint)
    {
        Vector3 position = unitPosition;
        position.y = 0;
        Vector3 snappedPosition = Vector3.zero;
        if (waypoint.prevFlag)
        {
            if (waypoint.nextFlag)
            {
                Vector3 characterDirection = (position - waypoint.thisPosY0).normalized;
                if (Vector3.Dot(characterDirection, -waypoint.prevDirection[0]) > Vector3.Dot(characterDirection, waypoint.nextDirection[0]))
                {
                    snappedPosition = waypoint.prevWaypoint[0].thisPosY0 + Vector3.Project(position - waypoint.prevWaypoint[0].thisPosY0, waypoint.prevDirection[0]);
                }
                else {
                    snappedPosition = waypoint.thisPosY0 + Vector3.Project(position - waypoint.thisPosY0, waypoint.nextDirection[0]);
                }
            }
            else {
                snappedPosition = waypoint.prevWaypoint[0].thisPosY0 + Vector3.Project(position - waypoint.prevWaypoint[0].thisPosY0, waypoint.prevDirection[0]);
            }
        }
        else {
            if (waypoint.nextFlag)
            {
                snappedPosition = waypoint.thisPosY0 + Vector3.Project(position - waypoint.thisPosY0, waypoint.nextDirection[0]);
            }
            else {
                // Without neighbours there is no line to project onto, so the input position is
                // returned unchanged.
                Debug.LogWarning("Current active waypoint not contained previous and next waypoint");
                return unitPosition;
            }
        }
        snappedPosition.y = unitPosition.y;
        return snappedPosition;
    }

    /// <summary>
    /// Skips the segment choice and projects onto the given side. The anchor is the transform
    /// position, but its height is discarded when y is replaced with the unit's.
    /// </summary>
    public static Vector3 snapWay(Vector3 unitPosition, pathDirections pathDirection, Waypoint waypoint)
    {
        Vector3 position = unitPosition;
        position.y = 0;
        if (pathDirection == pathDirections.Next)
        {
            Vector3 snappedPosition = waypoint.transform.position + Vector3.Project(position - waypoint.thisPosY0, waypoint.nextDirection[0]);
            snappedPosition.y = unitPosition.y;
            return snappedPosition;
        }
        else if (pathDirection == pathDirections.Previous)
        {
            Vector3 snappedPosition = waypoint.prevWaypoint[0].transform.position + Vector3.Project(position - waypoint.prevWaypoint[0].thisPosY0, waypoint.prevDirection[0]);
            snappedPosition.y = unitPosition.y;
            return snappedPosition;
        }
        else {
            Debug.LogWarning("Current active waypoint not contained previous and next waypoint");
            return unitPosition;
        }
    }

    /// <summary>
    /// Works like the three-argument snapWay, but the line is shifted by depth along this
    /// waypoint's forward axis in both branches, giving a parallel lane. A depth of 0 gives the
    /// same result as the three-argument version.
    /// </summary>
    public static Vector3 snapWay(Vector3 unitPosition, pathDirections pathDirection, Waypoint waypoint, float depth)
    {
        Vector3 position = unitPosition;
        position.y = 0;
        if (pathDirection == pathDirections.Next)
        {
            Vector3 snappedPosition = waypoint.transform.position + waypoint.transform.forward * depth + Vector3.Project(position - (waypoint.thisPosY0 + waypoint.transform.forward * depth), waypoint.nextDirection[0]);
            snappedPosition.y = unitPosition.y;
            return snappedPosition;
        }
        else if (pathDirection == pathDirections.Previous)
        {
            Vector3 snappedPosition = waypoint.prevWaypoint[0].transform.position + waypoint.transform.forward * depth + Vector3.Project(position - (waypoint.prevWaypoint[0].thisPosY0 + waypoint.transform.forward * depth), waypoint.prevDirection[0]);
            snappedPosition.y = unitPosition.y;
            return snappedPosition;
        }
        else {
            Debug.LogWarning("Current active waypoint not contained previous and next waypoint");
            return unitPosition;
        }
    }

    /// <summary>
    /// Faces the node across the chosen segment rather than along it. LookRotation targets
    /// Cross(-up, direction), so a segment running along (1,0,0) yields a rotation looking along
    /// (0,0,1). With no neighbours, the node's current rotation is returned.
    /// </summary>
    public static Quaternion snapRotation(Transform node, Waypoint waypoint)
    {
        Quaternion snappedRotation = node.rotation;
        Vector3 position = node.position;
        position.y = 0;
        if (waypoint.prevFlag)
        {
            if (waypoint.nextFlag)
            {
                Vector3 characterDirection = (position - waypoint.thisPosY0).normalized;
                if (Vector3.Dot(characterDirection, -waypoint.prevDirection[0]) > Vector3.Dot(characterDirection, waypoint.nextDirection[0]))
                {
                    snappedRotation = Quaternion.LookRotation(Vector3.Cross(-Vector3.up, waypoint.prevDirection[0]), Vector3.up);
                }
                else {
                    snappedRotation = Quaternion.LookRotation(Vector3.Cross(-Vector3.up, waypoint.nextDirection[0]), Vector3.up);
                }
            }
            else {
                snappedRotation = Quaternion.LookRotation(Vector3.Cross(-Vector3.up, waypoint.prevDirection[0]), Vector3.up);
            }
        }
        else {
            if (waypoint.nextFlag)
            {
                snappedRotation = Quaternion.LookRotation(Vector3.Cross(-Vector3.up, waypoint.nextDirection[0]), Vector3.up);
            }
            else {
                Debug.LogWarning("Current active waypoint not contained previous and next waypoint");
                return snappedRotation;
            }
        }
        return snappedRotation;
    }
    
    //Iteration of snaping method
    public static Vector3 getOffsetPosOnPath(Vector3 centerPoint, Waypoint waypoint, float scrollDirection, float distance)
    {
        // Steps distance units from centerPoint along the chosen segment's direction times
        // scrollDirection, then snaps the result. For example, scrollDirection -1 and distance 5
        // on a next segment along (0,0,1) moves to centerPoint - (0,0,5) before snapping. Here the
        // segment choice uses thisPos passed through VectorX.ClampYtoZero. With no neighbours,
        // direction stays zero and snapWay returns centerPoint with a warning.
        Vector3 direction = Vector3.zero;
        if (waypoint.prevFlag)
        {
            if (waypoint.nextFlag)
            {
                Vector3 characterDirection = VectorX.ClampYtoZero(centerPoint - waypoint.thisPos).normalized;
                if (Vector3.Dot(characterDirection, -waypoint.prevDirection[0]) > Vector3.Dot(characterDirection, waypoint.nextDirection[0]))
                {
                    direction = waypoint.prevDirection[0] * scrollDirection;
                }
                else {
                    direction = waypoint.nextDirection[0] * scrollDirection;
                }
            }
            else {
                direction = waypoint.prevDirection[0] * scrollDirection;
            }
        }
        else {
            if (waypoint.nextFlag)
            {
                direction = waypoint.nextDirection[0] * scrollDirection;
            }
        }
        // snapWay repeats the segment choice from the stepped point, so a step past the waypoint
        // can end up projected onto the other segment.
        return snapWay(centerPoint + direction * distance, waypoint);
    }

    /// <summary>
    /// Sets the ref outputs from a blend fraction. The fraction is the unit's flat distance to this
    /// waypoint, shifted by offsetFromMainPath along its forward axis, divided by the segment
    /// length. With nextDistance[0] of 10 and a distance of 4, blendValue is 0.4, and InverseLerp
    /// clamps it to 0..1. The orthogonal direction slerps between the two waypoints' forward axes,
    /// and the view values go through MathX.SmoothStep. For None, or a side with no neighbour, the
    /// refs keep whatever the caller passed.
    /// </summary>
    public void getBlendParameter(Vector3 unitPosition, pathDirections pathDirection, ref Vector3 blendOrthogonalDirection, ref float blendPitchAngle, ref float blendYawAngle , ref float blendVerticalOffset, float offsetFromMainPath)
    {
        unitPosition.y = 0;
        if (pathDirection == pathDirections.Next)
        {
            if (nextFlag)
            {
                float blendValue = Mathf.InverseLerp(0, nextDistance[0], Vector3.Distance(unitPosition, thisPosY0 + transform.forward * offsetFromMainPath));
                blendOrthogonalDirection = Vector3.Slerp(this.transform.forward, nextWaypoint[0].transform.forward, blendValue);
                blendPitchAngle = MathX.SmoothStep(targetViewAnglePitch, nextWaypoint[0].targetViewAnglePitch, blendValue);
                blendYawAngle = MathX.SmoothStep(targetViewAngleYaw, nextWaypoint[0].targetViewAngleYaw, blendValue);
                blendVerticalOffset = MathX.SmoothStep(targetViewVerticalOffset, nextWaypoint[0].targetViewVerticalOffset, blendValue);
            }
        }
        else if (pathDirection == pathDirections.Previous)
        {
            if (prevFlag)
            {
                float blendValue = Mathf.InverseLerp(0, prevDistance[0], Vector3.Distance(unitPosition, thisPosY0 + transform.forward * offsetFromMainPath));
                blendOrthogonalDirection = Vector3.Slerp(this.transform.forward, prevWaypoint[0].transform.forward, blendValue);
                blendPitchAngle = MathX.SmoothStep(targetViewAnglePitch, prevWaypoint[0].targetViewAnglePitch, blendValue);
                blendYawAngle = MathX.SmoothStep(targetViewAngleYaw, prevWaypoint[0].targetViewAngleYaw, blendValue);
                blendVerticalOffset = MathX.SmoothStep(targetViewVerticalOffset, prevWaypoint[0].targetViewVerticalOffset, blendValue);
            }
        }
    }

    /// <summary>
    /// Works like getBlendParameter without the offset. It blends the three forces with MathX.Lerp
    /// by the straight-line fraction of the segment covered, and leaves the refs unchanged when the
    /// chosen side has no neighbour.
    /// </summary>
    public void getBlendForce(Vector3 unitPosition, pathDirections pathDirection, ref float groundForce , ref float airForceHorizontal, ref float airForceVertical)
    {
        unitPosition.y = 0;
        if (pathDirection == pathDirections.Next)
        {
            if (nextFlag)
            {
                float blendValue = Mathf.InverseLerp(0, nextDistance[0], Vector3.Distance(unitPosition, thisPosY0));
                groundForce = MathX.Lerp(localGroundForce, nextWaypoint[0].localGroundForce, blendValue);
                airForceHorizontal = MathX.Lerp(localAirForceHorizontal, nextWaypoint[0].localAirForceHorizontal, blendValue);
                airForceVertical = MathX.Lerp(localAirForceVertical, nextWaypoint[0].localAirForceVertical, blendValue);
            }
        }
        else if (pathDirection == pathDirections.Previous)
        {
            if (prevFlag)
            {
                float blendValue = Mathf.InverseLerp(0, prevDistance[0], Vector3.Distance(unitPosition, thisPosY0));
                groundForce = MathX.Lerp(localGroundForce, prevWaypoint[0].localGroundForce, blendValue);
                airForceHorizontal = MathX.Lerp(localAirForceHorizontal, prevWaypoint[0].localAirForceHorizontal, blendValue);
                airForceVertical = MathX.Lerp(localAirForceVertical, prevWaypoint[0].localAirForceVertical, blendValue);
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // The message reaches each MonoBehaviour on the collider's GameObject by method name.
        // DontRequireReceiver stops objects without waypointDetected from raising an error.
        collider.SendMessage("waypointDetected", this, SendMessageOptions.DontRequireReceiver);
    }

}
