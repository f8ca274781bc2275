/*
 * Builds child LineRenderer strands whose points come from Effect.CreateSpline, then animates each
 * strand's own material by advancing a per-strand value at a random speed. SplineSet supplies
 * counts, sizes and random ranges. CreateEffect fills the parallel arrays SplineObj,
 * SplineRenderer, val and Speed, which Update reads by index, and ClearEffect destroys the
 * strands. With loopGenSpline set, Update clears and rebuilds the set with new random paths.
 */
using UnityEngine;

public class EffectSpline : MonoBehaviour {

	public Material SplineMaterial;

	/// <summary>
	/// CreateEffect overwrites these from SplineSet; Sampler is not overwritten and is passed
	/// unchanged to Effect.CreateSpline.
	/// </summary>
	[HideInInspector] public float Height=2;	
	[HideInInspector] public int Segment=3;
	[HideInInspector] public int Sampler=24;
	[HideInInspector] public Vector2 RandomRange;
	private Vector3[] SamplerPos;

	bool StartEffect = false;
	/// <summary>
	/// Setting true builds the strands and false destroys them; the StartEffect field alone only
	/// gates the per-frame animation.
	/// </summary>
	public bool StartEffectX {
		get {
			return StartEffect;
		}
		set {
			StartEffect = value;
			if (StartEffect) {
				CreateEffect ();
			} else {
				ClearEffect ();
			}
		}
	}
	
	
	[System.Serializable]
	public class SplineSetting
	{

		public bool useWorldSpace = true;
		public float Scale = 6.8f;
		public float LineWidthStart  = 0.04f;
		public float LineWidthEnd = 0.04f;
		public float Height = 1.5f;
		public int Segment = 3;
		public int Amount = 3;
		public Vector2 originPos = Vector2.zero;
		public Vector2 nextRandomRange = Vector2.one;
		public Vector2 RandomSpeed = Vector2.one;
		public Vector2 RandomOffsetPos = new Vector2(0,-0.5f) ;

		public bool loop = false;

		public bool loopGenSpline = false;
		public Vector2 RandomNextGen = Vector2.one*2;
		public enum SplineTypes
		{
			Small,
			Medium,
			Large
		}
		public SplineSetting()
		{

		}
		/// <summary>
		/// Presets for the named sizes; fields not set here keep their declared defaults, and Small
		/// repeats those defaults.
		/// </summary>
		public SplineSetting(SplineSetting.SplineTypes newType)
		{
			switch(newType)
			{
				case SplineSetting.SplineTypes.Small:
					Scale = 6.8f;
					LineWidthStart  = 0.04f;
					LineWidthEnd = 0.04f;
					Height = 1.5f;
					Segment = 3;
					Amount = 3;
					
					break;
				case SplineSetting.SplineTypes.Medium:
					Scale = 6f;
					LineWidthStart  = 0.06f;
					LineWidthEnd = 0.06f;
					Height = 1.8f;
					Segment = 4;
					Amount = 5;
					break;
				case SplineSetting.SplineTypes.Large:
					Scale = 4.5f;
					LineWidthStart  = 0.08f;
					LineWidthEnd = 0.08f;
					Height = 2;
					Segment = 4; 
					Amount = 7;
					break;
			}
		}
	}
	public SplineSetting SplineSet;

	private GameObject[] SplineObj;
	private LineRenderer[] SplineRenderer;
	private float[] val;
	private float[] Speed;
	private float lastCreateSpi=0;
	// Use this for initialization
	void Start () {
		CreateEffect();
	}
	
	// Update is called once per frame
	void Update () {
		if(StartEffect)
		{
			for(int i=0;i<SplineRenderer.Length;i++)
			{
				// val starts between -0.5 and 0 by default, so a negative start acts as a delay:
				// at speed 1, a start of -0.3 stays untouched for 0.3 s. Once it is positive, loop
				// wraps it (1.2 becomes 0.2); otherwise it holds at 1.
				val[i]+=Time.deltaTime*Speed[i];
				if(val[i]>0)
				{
					if(SplineSet.loop)
					{
						val[i] = Mathf.Repeat(val[i],1);
					}
					else
					{
						val[i] = Mathf.Clamp01(val[i]);
					}
				}
				SplineRenderer[i].material.SetFloat(Client.shaPropId_Move,val[i]);
			}
		}
		// A new threshold is drawn every frame, so the rebuild interval leans toward the lower
		// bound of RandomNextGen; the default (2,2) gives 2 s. This check runs even while
		// StartEffect is false, and CreateEffect turns it back on.
		if (SplineSet.loopGenSpline && (Time.time - lastCreateSpi) > UnityEngine.Random.Range(SplineSet.RandomNextGen.x, SplineSet.RandomNextGen.y)) {
			ClearEffect ();
			CreateEffect ();
			
		} 
		
	}
	// Create Moving Effect
	public void CreateEffect()
	{
		lastCreateSpi = Time.time;
		Height = SplineSet.Height;
		Segment = SplineSet.Segment;
		RandomRange = SplineSet.nextRandomRange;
		SplineObj = new GameObject[SplineSet.Amount];
		SplineRenderer = new LineRenderer[SplineSet.Amount];
		Speed = new float[SplineSet.Amount];
		val = new float[SplineSet.Amount];
		for(int i=0;i<SplineSet.Amount;i++)
		{
			SplineObj[i] = new GameObject("Spline "+i);
			val[i] = UnityEngine.Random.Range(SplineSet.RandomOffsetPos.x,SplineSet.RandomOffsetPos.y);
			SplineObj[i].transform.parent = this.transform;
			SplineObj[i].transform.localPosition = Vector3.zero;
			SplineObj[i].transform.localRotation = Quaternion.identity;
			SplineRenderer[i] = SplineObj[i].AddComponent(typeof(LineRenderer)) as LineRenderer;
			// The origin is a random unit direction passed through VectorX.ClampYtoZero and scaled
			// by a distance drawn from originPos; the default (0,0) puts every strand at the local
			// origin.
			Vector3 origin = (VectorX.ClampYtoZero(UnityEngine.Random.onUnitSphere)*UnityEngine.Random.Range(SplineSet.originPos.x,SplineSet.originPos.y));
			
			SamplerPos = Effect.CreateSpline(origin ,
			                        	Height*UnityEngine.Random.Range(0.75f,1.1f) ,
			                        	Segment , 
			                        	Sampler,
			                        	RandomRange
			                        );
			SplineRenderer[i].SetVertexCount(SamplerPos.Length);
			for(int j=0;j<SamplerPos.Length;j++)
			{

				SplineRenderer[i].useWorldSpace = SplineSet.useWorldSpace;
				// World-space points are fixed when the strand is built, so later moves of this
				// object leave the line in place; local-space lines follow the object.
				if(SplineSet.useWorldSpace)
					SplineRenderer[i].SetPosition(j,SplineObj[i].transform.TransformPoint(SamplerPos[j]));
				else
					SplineRenderer[i].SetPosition(j,SamplerPos[j]);
			}
			
			
			// Each strand gets its own copy of SplineMaterial, so the move value set in Update can
			// differ per strand.
			SplineRenderer[i].material = new Material(SplineMaterial);
			SplineRenderer[i].SetWidth(SplineSet.LineWidthStart,SplineSet.LineWidthEnd);
			SplineRenderer[i].material.SetFloat(Client.shaPropId_Scale ,SplineSet.Scale);

			Speed[i] = UnityEngine.Random.Range(SplineSet.RandomSpeed.x,SplineSet.RandomSpeed.y);
		}
		StartEffect = true;
	}
	// Create Static Effect (that's not move)
	[ContextMenu("Create Spline (Static) ")]
	public void CreateStaticEfx()
	{
		// Builds strands under a new root that is not parented to this object and gives them no
		// material or animation, so they stay as a static copy. It reassigns SplineObj and
		// SplineRenderer, so a later ClearEffect destroys these strands instead of the moving
		// ones.
		GameObject staticGroup = new GameObject("static spline");
		staticGroup.transform.position = this.transform.position;
		staticGroup.transform.rotation  = this.transform.rotation;
		SplineObj = new GameObject[SplineSet.Amount];
		SplineRenderer = new LineRenderer[SplineSet.Amount];
		for(int i=0;i<SplineSet.Amount;i++)
		{
			SplineObj[i] = new GameObject("Spline "+i);
			SplineObj[i].transform.parent = staticGroup.transform;
			SplineObj[i].transform.localPosition = Vector3.zero;
			SplineObj[i].transform.localRotation = Quaternion.identity;
			SplineRenderer[i] = SplineObj[i].AddComponent(typeof(LineRenderer)) as LineRenderer;
			Vector3 origin = (VectorX.ClampYtoZero(UnityEngine.Random.onUnitSphere)*UnityEngine.Random.Range(SplineSet.originPos.x,SplineSet.originPos.y));
			
			SamplerPos = Effect.CreateSpline(origin ,
			                        	SplineSet.Height*UnityEngine.Random.Range(0.75f,1.1f) ,
			                        	SplineSet.Segment , 
			                        	Sampler,
			                        	SplineSet.nextRandomRange
			                        );


			SplineRenderer[i].SetWidth(SplineSet.LineWidthStart,SplineSet.LineWidthEnd );

			SplineRenderer[i].SetVertexCount(SamplerPos.Length);
			for(int j=0;j<SamplerPos.Length;j++)
			{
				SplineRenderer[i].useWorldSpace = SplineSet.useWorldSpace;
				if(SplineSet.useWorldSpace)
					SplineRenderer[i].SetPosition(j,SplineObj[i].transform.TransformPoint(SamplerPos[j]));
				else
					SplineRenderer[i].SetPosition(j,SamplerPos[j]);
			}
			
		}
	}
	public void ClearEffect()
	{
		for(int i=0;i<SplineObj.Length;i++)
		{
			GameObject.Destroy(SplineObj[i]);
		}
	}
}
