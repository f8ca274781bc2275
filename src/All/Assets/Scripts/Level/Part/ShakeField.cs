/*
 * Shakes the camera while alive. On start or re-enable, it records the start time and registers
 * with CameraControl.main. With autoDestroy and a non-empty shakeCurve, it destroys itself at the
 * curve's last key time.
 */
using UnityEngine;

public class ShakeField : MonoBehaviour
{
	public bool autoDestroy = true;
	public AnimationCurve shakeCurve = new AnimationCurve();
	public AnimationCurve shakeBlend = new AnimationCurve();
	public float shakePower = 0.05f;
	private SphereCollider sphereCollider;
	private float startTime;

	// Use this for initialization
	void Start (){
		initialize();
	}

	void OnEnable(){
		if(gameObject.activeInHierarchy) initialize();
	}

	void initialize(){
		if(shakeCurve.length > 0f && autoDestroy) Destroy(gameObject, shakeCurve[shakeCurve.length - 1].time);
		startTime = Time.time;
		CameraControl.main.shakeFieldEnter(this);
	}

	/// <summary>
	/// Returns shake strength at the time since the last initialize: a curve value of 0.5 with
	/// shakePower 0.05 gives 0.025.
	/// </summary>
	public float getShakePower(){
		return shakeCurve.Evaluate(Time.time - startTime) * shakePower;
	}
}
