/*
 * Animates one float property on the renderer's material. In Numeric mode, runEffect restarts a
 * blend from startValue to endValue after delayTime, repeating every repeatTime when that is
 * positive, and FixedUpdate advances it with MathX.Fade01 and MathX.Lerp. In Curve mode,
 * FixedUpdate evaluates the curve against the time since the last initialize, scaled by
 * curveSpeed. initialize runs from both Start and OnEnable.
 */
using UnityEngine;

public class EffectShaderFloat : MonoBehaviour {

	public enum Modes{
		Numeric,
		Curve
	}
	public Modes mode;
	/// <summary>
	/// Resolved to an ID only in initialize, so a change takes effect at the next enable.
	/// </summary>
	public string propertyName = "_Alpha";
	private int propertyID;
	public float blendSpeed = 1.0f;
	public float startValue = 1;
	public float endValue;
	/// <summary>
	/// x is the blend progress passed to Lerp and is reset to 0 on each run.
	/// </summary>
	private Vector2 valueBlend = new Vector2(0,1);
	public float delayTime;
	public float repeatTime;
	private bool start;

	public AnimationCurve curve;
	public float curveSpeed = 1;
	private float curveStart;
	public Renderer thisRenderer;

	// Use this for initialization
	void Start () {
		thisRenderer = GetComponent<Renderer>();
		initialize ();
	}

	void OnEnable(){
		initialize ();
	}

	void OnDisable(){
		start = false;
	}

	void initialize(){
		thisRenderer = GetComponent<Renderer>();
		propertyID = Shader.PropertyToID(propertyName);
		if (mode == Modes.Numeric) {
			thisRenderer.material.SetFloat (propertyID, startValue);
			valueBlend.x = 0;
			// On first activation OnEnable and Start both call initialize; cancelling first keeps
			// the schedules from stacking.
			CancelInvoke ("runEffect");
			if (repeatTime > 0) {
				InvokeRepeating ("runEffect", delayTime, repeatTime);
			} else{
				Invoke ("runEffect", delayTime);
			}
			
		} else {
			thisRenderer.material.SetFloat (propertyID, curve.Evaluate (0));
			curveStart = Time.time;
		}
	}
	
	public void runEffect(){

		// Resets progress so each repeat replays the blend from startValue.
		start = false;
		thisRenderer.material.SetFloat (propertyID, startValue);
		valueBlend.x = 0;
		start = true;
	}
	
	void FixedUpdate () {
		
		if (mode == Modes.Numeric) {
			if (start) {

				valueBlend= MathX.Fade01(valueBlend, blendSpeed);

				thisRenderer.material.SetFloat (propertyID, MathX.Lerp (startValue, endValue, valueBlend.x));
			}
		} else {
			// Runs without the start flag; for example, curveSpeed 2 reaches curve time 1 after
			// 0.5 seconds.
			thisRenderer.material.SetFloat (propertyID, curve.Evaluate ((Time.time-curveStart)*curveSpeed));
		}
	}
}
