/*
 * Draws a jagged lightning bolt between StartTran and EndTran on the attached LineRenderer.
 * GeneratePos builds points in a local frame where z runs from 0 to Range along the bolt and x/y
 * are sideways offsets. setPos turns each point into world space: z blends between the two
 * transforms, and refObj, kept aimed from start to end, rotates the offsets. While inside its
 * lifetime, Update reshapes the bolt every interval seconds and otherwise nudges the points
 * outward. After LifeTime it hides the line.
 */
using UnityEngine;

using System;

[RequireComponent(typeof(LineRenderer))]
public class EffectGenerateThunderLine : MonoBehaviour
{
	LineRenderer line;

	public float interval = 0.1f;
	public int SectorCount;
	float Range=1;
	float SectorRange;
	public float offSet;
	public float minDis = 1;

	public float jigle;

	float StartTime;
	float EndTime=10000f;
	public float StartDelay;
	public float LifeTime;

	public Transform StartTran;
	public Transform EndTran;

	Vector3[] pos;

	public GameObject refObj ;

	Vector3 randomVector;
	Vector3 tempPos;

	void OnEnable(){
		line = GetComponent<LineRenderer> ();
		// Spacing of inner points along z, e.g. Range 1 and SectorCount 4 give 0.25, putting
		// points at z 0.25, 0.5 and 0.75.
		SectorRange = Range / (float)SectorCount;
		line.useWorldSpace = true;
		Debug.LogWarning ("xxxxxxxxx");
		if (refObj == null) {
			refObj = new GameObject ("ThunderRefStart");
		}
		// refObj must face EndTran so that its local x/y axes lie across the bolt; setPos relies
		// on this orientation, and StartTran and EndTran must both be set.
		refObj.transform.position = StartTran.position;
		refObj.transform.LookAt (EndTran);
		GeneratePos ();
		line.SetVertexCount (SectorCount + 1);
		StartTime = Time.time+StartDelay;
		EndTime = Time.time + StartDelay + LifeTime;
		// Writes the raw local points as vertices; the first setPos call in Update replaces them
		// with world positions.
		pos.ForEach_ ((p, i) => {
			line.SetPosition (i, p);
		});
		line.material.SetFloat (GameManager.shaPropId_Alpha, 1);
		if (StartDelay == 0) {
			line.enabled = true;
			line.material.SetFloat (GameManager.shaPropId_Alpha, 1);
		} else {
			line.enabled = false;
			line.material.SetFloat (GameManager.shaPropId_Alpha, 0);
			Invoke ("StartEfx",StartDelay);
		}
	}
	void StartEfx(){
		line.enabled = true;
		line.material.SetFloat (GameManager.shaPropId_Alpha, 1);
	}
	void OnDisable(){
		CancelInvoke ("StartEfx");
		line.enabled = false;
		line.material.SetFloat (GameManager.shaPropId_Alpha, 0);
	}
	void Update ()
	{
		refObj.transform.position = StartTran.position;
		refObj.transform.LookAt (EndTran.position);
		// StartTime includes StartDelay, so during the delay the elapsed time is negative and only
		// the jiggle branch runs.
		if (Time.time <= EndTime) {
			if (Time.time - StartTime > interval) {
				StartTime = Time.time;
				SectorRange = Range / (float)SectorCount;
				GeneratePos ();
				line.SetVertexCount (SectorCount + 1);

				setPos (false);
			} else {
				setPos (true);
			}
		} else {
			if (line.enabled) {
				line.enabled = false;
				line.material.SetFloat (GameManager.shaPropId_Alpha,0);
			}

		}
	}

	public void GeneratePos(){
		pos = new Vector3[SectorCount + 1];
		// Both ends have no sideways offset, so the bolt always starts and ends exactly on the two
		// transforms.
		pos [0] = Vector3.zero;
		pos [pos.Length - 1] = Vector3.forward*Range;

		for (int i = 1; i < pos.Length - 1; i++) {
			// A random sideways direction in the x/y plane with length offSet; z stays 0.
			randomVector = UnityEngine.Random.insideUnitCircle.normalized *offSet;
			// If the new direction lies within minDis of the previous point, the offset is
			// flipped. Each inner point also gets up to ±10% of a sector of jitter along z.
			if (ExMethode.sqrDistanct (randomVector.normalized, pos [i - 1]) < minDis*minDis) {
				pos [i] = Vector3.forward * SectorRange * i - randomVector;
				pos[i] += Vector3.forward * SectorRange*UnityEngine.Random.Range(-0.1f,0.1f);
			} else {
				pos [i] = Vector3.forward * SectorRange * i + randomVector;
				pos[i] += Vector3.forward * SectorRange*UnityEngine.Random.Range(-0.1f,0.1f);
			}

		}
	}


	public void setPos(bool isJigle){
		for(int i=0;i<pos.Length;i++){
			if (isJigle) {
				// Pushes each point further along its own direction by jigle per second; pos[0] is
				// zero, so it stays put.
				pos [i] = pos [i] + (pos [i].normalized * jigle * Time.deltaTime).Zto0 ();
			}

			// z is used as the blend factor between the two ends. Vector3.Lerp clamps it to 0..1,
			// which matches Range 1.
			tempPos = Vector3.Lerp (StartTran.position, EndTran.position, pos [i].z);
			tempPos += refObj.transform.TransformDirection(pos [i].Zto0 ());
			line.SetPosition (i, tempPos);
		}
	}
}
