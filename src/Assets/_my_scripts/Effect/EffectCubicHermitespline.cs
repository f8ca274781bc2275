/*
 * Draws a curve through the positions of splinePoint on the attached LineRenderer, sampling
 * Effect.CreateSpline at a step of 1/Sampler and rebuilding it every frame so moving points are
 * followed.
 */
using UnityEngine;
[RequireComponent(typeof(LineRenderer))]
public class EffectCubicHermitespline : MonoBehaviour {
	public Transform[] splinePoint;
	public int Sampler;
	private float seg;
	public LineRenderer Line;
	public Vector3[] allPos;

	// Use this for initialization
	void Start () {
		// Sampler must be nonzero; 10 gives a step of 0.1.
		seg=(1f/Sampler);
		Line=transform.GetComponent<LineRenderer>();

		allPos=Effect.CreateSpline(splinePoint.toVecterArray(),seg);
		// The vertex count is set only here, so LateUpdate relies on the sample count staying the
		// same.
		Line.SetVertexCount(allPos.Length);
	}

	void LateUpdate()
	{
		allPos=Effect.CreateSpline(splinePoint.toVecterArray(),seg);
		for (int i=0; i<allPos.Length; i++) {
			Line.SetPosition(i,allPos[i]);
				}	
	}

	/// <summary>
	/// Fills splinePoint with this transform twice, then the GetAllTransforms results, then the
	/// last entry again.
	/// </summary>
	public void getTrFromChild()
	{
		var list=new System.Collections.Generic.List<Transform>();
		list.Add(transform);
		list.Add(transform);
		list.AddRange(transform.GetAllTransforms());
		list.Add(list[list.Count-1]);
		
		splinePoint=list.ToArray();
	}
}
