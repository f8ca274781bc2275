/*
 * Draws a smooth trail behind the object on its LineRenderer. A coroutine records the position
 * about every 0.01 s and keeps only the newest trailPosLimit samples. It then rebuilds or hides
 * the line depending on distance to CameraControl.main.referenceNode. genTrail joins neighbouring
 * samples, newest first, with cubic Hermite segments, using basis weights worked out once in
 * static arrays shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(LineRenderer))]
public class EffectLineTrail : MonoBehaviour {
	private LineRenderer line;

	private List<Vector3> trailPosReference=new List<Vector3>();
	private Transform thisTransform;

	public int trailPosLimit=6;
	private static readonly float trailTangent=0.5f;
	private static readonly int trailSegments=8;

	private Vector3 pM=Vector3.zero,pM0=Vector3.zero,pM1=Vector3.zero,pPrev=Vector3.zero,pStart=Vector3.zero,pEnd=Vector3.zero,pNext=Vector3.zero;
	private static float[] elapsed0,elapsed1,elapsed2,elapsed3;

	static EffectLineTrail()
	{
		elapsed0=new float[0];
		elapsed1=new float[0];
		elapsed2=new float[0];
		elapsed3=new float[0];
	}

	void Awake () 
	{
		// Only the first instance fills the tables. t runs from 1/8 to 8/8, but only the first
		// seven values (0.125 to 0.875) are used, since segment end points are written directly.
		if (elapsed0.Length < 1)
		{
			elapsed0=new float[trailSegments];
			elapsed1=new float[trailSegments];
			elapsed2=new float[trailSegments];
			elapsed3=new float[trailSegments];
			float elapsed_delta=1f/trailSegments;
			float elapsed = elapsed_delta;
			float elapsed_sq,elapsed_cu;
			
			for (int j=0; j<trailSegments; j++)
			{
				elapsed_sq=elapsed * elapsed;
				elapsed_cu=elapsed_sq * elapsed;
				// Hermite basis weights for the start point, start tangent, end tangent and end
				// point.
				elapsed0[j]=2 * elapsed_cu - 3 * elapsed_sq + 1;
				elapsed1[j]=elapsed_cu - 2 * elapsed_sq + elapsed;
				elapsed2[j]=elapsed_cu - elapsed_sq;
				elapsed3[j]=-2 * elapsed_cu + 3 * elapsed_sq;
				elapsed += elapsed_delta;
			}
		}
	}
	
	void Start()
	{
		line=GetComponent<LineRenderer>();
		thisTransform = transform;
		// Four equal samples give genTrail the three points it needs before the coroutine adds
		// more.
		trailPosReference.Add(thisTransform.position);
		trailPosReference.Add(thisTransform.position);
		trailPosReference.Add(thisTransform.position);
		trailPosReference.Add(thisTransform.position);
		genTrail();
		StartCoroutine(trailUpdate());
	}

	IEnumerator trailUpdate()
	{
		while(true){
			yield return new WaitForSeconds(0.01f);
			trailPosReference.Add (thisTransform.position);
			if (trailPosReference.Count > trailPosLimit) {
				var count = (trailPosReference.Count - trailPosLimit);
				for (var i=0; i<count; i++) {
					trailPosReference.RemoveAt (0);
				}
			}
			// Within a squared distance of 32, about 5.66 units, the trail is drawn; otherwise it
			// is hidden.
			if (CameraControl.main != null && CameraControl.main.referenceNode!=null
			    && ((thisTransform.position-CameraControl.main.referenceNode.position).sqrMagnitude<=32f)
			    ){
				genTrail();
			}else{
				clearTrail();
			}
		}	
	}
	
	private int trailPosReferenceTotal,posIndex;
	private Vector3[] trailPos;
	
	void genTrail()
	{
		trailPosReferenceTotal = trailPosReference.Count;
		// One point per sample plus seven in-between points per gap: six samples give 6 + 5*7 = 41
		// vertices.
		trailPos=new Vector3[trailPosReferenceTotal+(trailPosReferenceTotal-1)*(trailSegments-1)];
		posIndex=0;
		trailPos[posIndex]=trailPosReference[trailPosReferenceTotal-1];
		posIndex++;
		pPrev = pStart = trailPosReference [trailPosReferenceTotal - 1];
		pEnd = trailPosReference [trailPosReferenceTotal - 2];
		pNext = trailPosReference [trailPosReferenceTotal - 3];

		// The newest segment has no later sample, so its start tangent uses only the segment
		// itself; its end tangent works out to half of pNext minus pStart.
		pM0=pM=(pEnd - pStart) * trailTangent;
		pM1=pM + (pNext - pEnd) * trailTangent;
		for (int j=0; j<trailSegments-1; j++)
		{
			trailPos[posIndex]=(elapsed0[j] * pStart) + (elapsed1[j] * pM0) + (elapsed2[j] * pM1) + (elapsed3[j] * pEnd);
			posIndex++;
		}
		trailPos[posIndex]=pEnd;
		posIndex++;
		// Middle segments run from index n-1-i to n-2-i, with tangents taken from their
		// neighbours; with three samples this loop is skipped.
		for (int i=1; i<trailPosReferenceTotal-2; i++) {
			pPrev = trailPosReference [trailPosReferenceTotal - i];
			pStart = trailPosReference [trailPosReferenceTotal - (i + 1)];
			pEnd = trailPosReference [trailPosReferenceTotal - (i + 2)];
			pNext = trailPosReference [trailPosReferenceTotal - (i + 3)];
			pM=(pEnd - pStart) * trailTangent;
			pM0=((pStart - pPrev) * trailTangent) + pM;
			pM1=pM + (pNext - pEnd) * trailTangent;
			for (int j=0; j<trailSegments-1; j++)
			{
				trailPos[posIndex]=(elapsed0[j] * pStart) + (elapsed1[j] * pM0) + (elapsed2[j] * pM1) + (elapsed3[j] * pEnd);
				posIndex++;
			}
			trailPos[posIndex]=pEnd;
			posIndex++;
		}
		// The oldest segment has nothing beyond index 0, so its end tangent uses only the segment
		// itself.
		pPrev = trailPosReference [2];
		pStart = trailPosReference [1];
		pEnd = pNext= trailPosReference[0]; 
		pM1 = pM = (pEnd - pStart) * trailTangent;
		pM0 = ((pStart - pPrev) * trailTangent)+pM;
		for (int j=0; j<trailSegments-1; j++)
		{
			trailPos[posIndex]=(elapsed0[j] * pStart) + (elapsed1[j] * pM0) + (elapsed2[j] * pM1) + (elapsed3[j] * pEnd);
			posIndex++;
		}
		trailPos[posIndex]=pEnd;
		line.SetVertexCount(trailPos.Length);
		for (var i = 0; i < trailPos.Length; i++) {
			line.SetPosition(i,trailPos[i]);
				}
		if (!line.enabled)
		{
			line.enabled = true;
		}
		
	}
	
	void clearTrail()
	{
		// Acts only while visible, so repeated calls while hidden do nothing.
		if(line.enabled)
		{
			line.enabled=false;
			line.SetVertexCount(0);
		}
	}
}
