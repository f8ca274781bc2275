/*
 * Spawns wind effects at random intervals around the camera. Start disables the object when no
 * prefabs are assigned, or else begins the createWind loop. FixedUpdate moves the allowed height
 * band to the ChaDirector's height plus the windHeight offsets, and createWind reads that band
 * when placing each effect.
 */
using System;
using System.Collections;
using UnityEngine;

public class Wind : MonoBehaviour
{
	public GameObject[] windSplineObjs;

	public Vector2 windHeight = new Vector2(1f, 4f);

	private Vector2 windOffsetHeight = Vector2.zero;

	public Vector2 windDepth = new Vector2(15f, 30f);

	public Vector2 windFrequencyTime = new Vector2(1f, 10f);

	private void Start()
	{
		// Until ChaDirector.main exists, the band is the raw windHeight values.
		this.windOffsetHeight = this.windHeight;
		if (this.windSplineObjs.Length < 1)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			base.StartCoroutine(this.createWind());
		}
	}

	private void FixedUpdate()
	{
		if (ChaDirector.main)
		{
			// For example, windHeight (1, 4) with the player at y 10 gives a band of 11 to 14.
			this.windOffsetHeight = new Vector2(ChaDirector.main.transform.position.y + this.windHeight.x, ChaDirector.main.transform.position.y + this.windHeight.y);
		}
	}

	private IEnumerator createWind()
	{
		// The float Random.Range includes both ends, so the delay falls between 1 and 10 seconds
		// by default.
		yield return new WaitForSeconds(UnityEngine.Random.Range(this.windFrequencyTime.x, this.windFrequencyTime.y));
		// The int Random.Range excludes the maximum, so the index runs from 0 to Length - 1.
		GameObject splineObj = UnityEngine.Object.Instantiate<GameObject>(this.windSplineObjs[UnityEngine.Random.Range(0, this.windSplineObjs.Length)]);
		splineObj.transform.parent = ClientManager.EffectRoot;
		// Each spawned effect faces opposite the camera's right vector.
		splineObj.transform.rotation = Quaternion.LookRotation(-Camera.main.transform.right, Vector3.up);
		Vector3 setPos = Vector3.zero;
		// Picks a screen point in the right half at mid height and a depth between windDepth.x and
		// windDepth.y, then converts it to world space.
		setPos = Camera.main.ScreenToWorldPoint(new Vector3(UnityEngine.Random.Range((float)Screen.width * 0.5f, (float)Screen.width), (float)Screen.height * 0.5f, UnityEngine.Random.Range(this.windDepth.x, this.windDepth.y)));
		setPos.x += UnityEngine.Random.Range(0f, 3f);
		setPos.y = UnityEngine.Random.Range(this.windOffsetHeight.x, this.windOffsetHeight.y);
		splineObj.transform.position = setPos;
		// Starts the next cycle, so wind keeps spawning for as long as this component's coroutines
		// run.
		base.StartCoroutine(this.createWind());
		yield break;
	}
}
