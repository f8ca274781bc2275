/*
 * Pooled pickup effect for a defeated monster. StartEffect places it, picks its speed, force and
 * bounce curve, and enters the Crystal phase. In that phase the crystal hops along a bounce curve
 * while drifting in x and spinning. When the crystal fade completes, Update switches to the Trail
 * phase and flies the object along a cubic Bezier curve to the character. On arrival it spawns a
 * gathering effect, reports score and time to ProcessManager, and returns itself to
 * ClientManager.efxMonsterDefeat through EndEffect.
 */
using UnityEngine;


public class EffectMonsterDefeat : MonoBehaviour
{
	//** phase
	public enum Phases
	{
		None,
		Crystal,
		Trail,
	}
	/// <summary>
	/// Update does nothing while the phase is None, which is the idle state between uses from the
	/// pool.
	/// </summary>
	Phases efxPhase = Phases.None;
	
	
	//** component
	public GameObject crystalNode;
	public GameObject trailNode;
	
	//** state
	int score = 0;
	float time = 0;
	
	//====== segment animation
	//** crystal transition
	public AnimationCurve crystalBlend = new AnimationCurve();
	/// <summary>
	/// Needs at least two curves, because crystalCurveIndex alternates between 0 and 1.
	/// </summary>
	public AnimationCurve[] crystalBounce = new AnimationCurve[0];
	const float crystalSpeedMin = 0.64f; 
	const float crystalSpeedMax = 0.8f * 1.0f;
	float crystalFadeSpeed = 0.8f * 0.6f;
	const float crystalForceMin = 2.2f; 
	const float crystalForceMax = 5.2f;
	float crystalForce = 0.48f;
	Vector2 crystalFade = Vector2.zero;
	Vector3[] crystalFadePosition = new Vector3[] {Vector3.zero, Vector3.zero};
	Quaternion[] crystalFadeRotation = new Quaternion[] {Quaternion.identity, Quaternion.identity};
	
	
	//** tail transition
	Vector2 trailFade = Vector2.zero;
	Vector3[] trailFadePosition = new Vector3[] {Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero};
	
	//--- random
	static int randomRangeIndex = 0;
	/// <summary>
	/// Fixed sequence of blend factors used in place of random values. The index is static, so
	/// successive effects from every instance step through it in turn.
	/// </summary>
	static readonly float[] randomRangeSet = new float[] {
		0.0f, 0.3f, 0.6f, 0.9f,
		0.2f, 0.5f, 0.8f, 0.1f,
		0.4f, 0.7f, 1.0f
	};
	static int randomBounceIndex = 0;
	
	//** variables
	int crystalCurveIndex = 0;
	Vector3 targetPosition = Vector3.zero;
	float targetForce = 0;
	Vector3 trailTangent = Vector3.zero;
	
	
	
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	
	//** start animate
	public void StartEffect(int newScore, float newTime, Vector3 position)
	{
		score = newScore;
		time = newTime;

		//** crystal initialize
		crystalFadePosition[0] = position;
		// The start height and depth are fixed, so only the x of the passed position is kept.
		crystalFadePosition[0].y = 0.15f;
		crystalFadePosition[0].z = 0.0f;
		
		crystalFadePosition[1] = crystalFadePosition[0];
		// The hop peaks 0.8 to 1.2 above the start and ends at a random depth within ±2.
		crystalFadePosition[1].y = crystalFadePosition[1].y + Random.Range(0.8f, 1.2f );
		crystalFadePosition[1].z = Random.Range(-2.0f, 2.0f );

		transform.position = crystalFadePosition[0];
		
		crystalFadeRotation[1] = Quaternion.Euler(
			0.0f,
			Random.Range(0.0f, 180.0f ),
			0.0f
		);
		// The start rotation is flipped 180 degrees on x; Update slerps it to the upright end
		// rotation using crystalBlend.
		crystalFadeRotation[0] = Quaternion.Euler(
			180.0f,
			Random.Range(0.0f, 180.0f ),
			0.0f
		);
		transform.rotation = crystalFadeRotation[0];
		
		//--- state
		crystalFade = Vector2.zero;
		trailFade = Vector2.zero;
		
		//--- random
		randomRangeIndex ++;
		if( randomRangeIndex >= randomRangeSet.Length )
		{
			randomRangeIndex = 0;
		}
		crystalFadeSpeed = Mathf.Lerp(crystalSpeedMin, crystalSpeedMax, randomRangeSet[randomRangeIndex] );
		crystalForce = Mathf.Lerp(crystalForceMin, crystalForceMax, randomRangeSet[randomRangeIndex] );
		
		randomBounceIndex ++;
		if( randomBounceIndex > 1 )
		{
			randomBounceIndex = 0;
		}
		crystalCurveIndex = randomBounceIndex;
		
		gameObject.SetActive(true);
		crystalNode.SetActive(true);

		
		efxPhase = Phases.Crystal;
		
		// Target for the crystal fade; Update leaves the Crystal phase once crystalFade.x reaches
		// it.
		crystalFade.y = 1.0f;


	}
	
	void OnEnable()
	{
		
	}
	
	public void EndEffect()
	{
		efxPhase = Phases.None;
		// The object is queued back into the pool before it is deactivated.
		ClientManager.efxMonsterDefeat.Enqueue( gameObject );
		gameObject.SetActive(false);

		crystalNode.SetActive(false);
		trailNode.SetActive(false);
	}
	
	void OnDisable()
	{
		
	}
	
	void Update()
	{
		if( efxPhase == Phases.Crystal )
		{
			crystalFade = MathX.Fade01( crystalFade, crystalFadeSpeed );
			
			targetPosition = crystalFadePosition[0];
			// The bounce curve value drives both the hop height and the sideways drift.
			targetForce = crystalBounce[crystalCurveIndex].Evaluate( crystalFade.x );
			targetPosition.y = Mathf.Lerp(
				crystalFadePosition[0].y,
				crystalFadePosition[1].y,
				targetForce
			);
			// x builds on the current position each frame. For example, curve value 1,
			// crystalForce 3.1 and deltaTime 0.02 move it (3.1 + 0.12) × 0.02 ≈ 0.064.
			targetPosition.x = transform.position.x + targetForce * Time.deltaTime * crystalForce + Time.deltaTime * 0.12f;
			targetPosition.z = Mathf.Lerp(
				crystalFadePosition[0].z,
				crystalFadePosition[1].z,
				crystalFade.x
			);
			
			transform.position = targetPosition;
			
			
			transform.rotation = Quaternion.Slerp(
				crystalFadeRotation[0],
				crystalFadeRotation[1],
				crystalBlend.Evaluate( crystalFade.x )
			);
			
			// Spins the crystal model 360 degrees per second about its local z.
			crystalNode.transform.localRotation *= Quaternion.Euler( 0, 0, Time.deltaTime*360 );
			
			if( crystalFade.x >= crystalFade.y )
			{
				efxPhase = Phases.Trail;
				
				trailFade.y = 1.0f;
				
				trailFadePosition[0] = transform.position;
				// The first control point sits one unit above the start, so the trail leaves by
				// rising.
				trailFadePosition[1] = transform.position + Vector3.up;

				trailTangent = Vector3.up + Vector3.right * Random.Range(0.0f, 2.0f);
				
				trailNode.SetActive(true);
				crystalNode.SetActive(false);
			}
		}
		else
		if( efxPhase == Phases.Trail )
		{
			trailFade = MathX.Fade01( trailFade, 3.2f );
			
			// The end point is recomputed every frame, so the curve follows the character as it
			// moves, aiming 0.6 above it.
			trailFadePosition[3] = ChaDirector.main.thisTransform.position + Vector3.up * 0.6f;
			trailFadePosition[2] = trailFadePosition[3] + trailTangent;

			transform.position = 
				CalculateBezierPoint(
					trailFade.x,
					trailFadePosition[0],
					trailFadePosition[1],
					trailFadePosition[2],
					trailFadePosition[3]
				);
			
			if( trailFade.x >= trailFade.y )
			{
				ClientManager.chaEfxPools_GatheringCrystal.UseObj(
					ChaDirector.main.thisTransform.position,
					Quaternion.identity,
					2.2f
				);
			
				ProcessManager.battleCheckProgress(false, score, time );

				EndEffect();
			}
		}
	}
		
	
	
	/// <summary>
	/// Cubic Bezier curve: t 0 gives p0, t 1 gives p3, and t 0.5 gives (p0 + 3p1 + 3p2 + p3) / 8.
	/// </summary>
	Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		float u = 1f - t;
		float tt = t * t;
		float uu = u * u;
		float uuu = uu * u;
		float ttt = tt * t;
		
		Vector3 p = uuu * p0;
		p += 3 * uu * t * p1;
		p += 3 * u * tt * p2;
		p += ttt * p3;
		
		return p;
	}
}
