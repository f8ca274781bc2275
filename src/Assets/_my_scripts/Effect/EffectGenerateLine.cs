/*
 * Draws a fading trail of this object's path on the LineRenderer. Points are stored in
 * parentNode's local space, so the trail moves with the parent, and are turned back into world
 * space when drawn. Points older than lifeTime seconds are dropped every frame.
 */
using UnityEngine;
using System.Collections.Generic;
[RequireComponent(typeof(LineRenderer))]
public class EffectGenerateLine : MonoBehaviour {
	private LineRenderer line;
	public Transform parentNode;
	public float minDistance=0.1f;
	public float lifeTime=1f;

	public struct Point
	{
		public Vector3 generatePos;
		public float generateTime;
	}

	private List<Point> pointList=new List<Point>();
	private Vector3 lastPos=Vector3.zero;

	void Start () {
		line=transform.GetComponent<LineRenderer>();

		if(line==null||parentNode==null)
			enabled=false;
	}
	
	void  Update ()
	{
		Vector3 localPos;
		Point newPos;

		// With no stored points the current position is always taken, which also restarts the
		// trail after every point has expired.
		if (pointList.Count<1)
		{
			localPos=parentNode.InverseTransformPoint(transform.position);
			newPos=new Point();
			newPos.generatePos=localPos;
			lastPos=localPos;
			newPos.generateTime=Time.time;
			pointList.Add(newPos);
		}else{
			localPos=parentNode.InverseTransformPoint(transform.position);
			// Squared comparison: a minDistance of 0.1 needs a move of at least 0.1 units, tested
			// as 0.01.
			if ((localPos-lastPos).sqrMagnitude>=minDistance*minDistance) {
				newPos=new Point();
				newPos.generatePos=localPos;
				lastPos=localPos;
				newPos.generateTime=Time.time;
				pointList.Add(newPos);
			}
		}

		pointList.RemoveAll(p=>Time.time-p.generateTime>lifeTime);
		line.SetVertexCount(pointList.Count);
		for (int i=0; i<pointList.Count; i++) {
			line.SetPosition(i,parentNode.TransformPoint(pointList[i].generatePos));
		}
	}
}
