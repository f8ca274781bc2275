/*
 * Plays a vanish effect made of several animated line splines. CreateEffect starts it at once or
 * after Delay seconds. StartEfx picks size settings and builds one child LineRenderer per spline,
 * each with its own copy of SplineMaterial and the tint from EffectShaderSetColor on this object.
 * It also schedules the whole object for destruction after 6.5 s. Update then drives each spline's
 * shader move value from 0 to 1 at its own random speed.
 */
using UnityEngine;
using System.Collections;

public class EffectMonVanish : MonoBehaviour {
	public Material SplineMaterial;
	[HideInInspector]
	public float Height=2;
	[HideInInspector]
	public int Segment=3;
	[HideInInspector]
	public int Sampler=24;
	[HideInInspector]
	public float RandomRange=1.5f;

	private Vector3[] SamplerPos;

	private bool StartEffect;
	public enum VanishTypes
	{
		none=-1,
		Small=0,
		Medium=1,
		Large=2
	}
	public class SplineSetting{
		public enum SplineTypes{
		none=-1,
		Small=0,
		Medium=1,
		Large=2
		}
		public float Scale;
		public float LineWidth;
		public float Height;
		public int Segment;
		public int Amount;
		/// <summary>
		/// Values are fixed per size; none matches no case and leaves every field zero, so Amount
		/// is 0 and no splines are built.
		/// </summary>
		public SplineSetting(SplineTypes newType)
		{
			switch(newType)
			{
			case SplineTypes.Small:
				Scale=6.8f;
				LineWidth=0.04f;
				Height=1.5f;
				Segment=3;
				Amount=3;
				break;
			case SplineTypes.Medium:
				Scale=6.0f;
				LineWidth=0.06f;
				Height=1.8f;
				Segment=4;
				Amount=5;
				break;
			case SplineTypes.Large:
				Scale=4.5f;
				LineWidth=0.08f;
				Height=2f;
				Segment=4;
				Amount=7;
				break;
			}
		}
	}
	public SplineSetting SplineSet;
	private GameObject[] SplineObj;
	private LineRenderer[] SplineRenderer;
	private float[] val;
	private float[] Speed;

	void Start () {
	}

	void Update () {
		if(StartEffect)
		{
			for (int i = 0; i < SplineRenderer.Length; i++) {
                // Advances half a unit per second times Speed: speed 1 reaches 1 after 2 s, speed
                // 1.3 after about 1.54 s.
                val[i] += Time.deltaTime * 0.5f * Speed[i];
                val[i] = Mathf.Clamp01(val[i]);
				SplineRenderer[i].material.SetFloat(Client.shaPropId_Move,val[i]);
			}
		}
	}
	public float Delay=0;
    public void CreateEffect(VanishTypes newEffectType)
    {
        // A Delay of exactly 0 runs in the same call instead of through a coroutine.
        if (Delay == 0)
            StartEfx(newEffectType);
        else
            StartCoroutine(delayEfx(newEffectType));
    }

    public IEnumerator delayEfx(VanishTypes newEffectType)
    {
        yield return new WaitForSeconds(Delay);
        StartEfx(newEffectType);
    }
	public void StartEfx (VanishTypes newEffectType) {
        // The cast depends on VanishTypes and SplineTypes sharing the same numbers.
        SplineSet=new SplineSetting((SplineSetting.SplineTypes)newEffectType);
		Height=SplineSet.Height;
		// Medium gives a Height of 1.8 and a RandomRange of 1.26.
		RandomRange=Height*0.7f;
		Segment=SplineSet.Segment;
		
		SplineObj=new GameObject[SplineSet.Amount];
		SplineRenderer = new LineRenderer[SplineSet.Amount];	
		Speed = new float[SplineSet.Amount];
        val = new float[SplineSet.Amount];
        Color mainColor = transform.GetComponent<EffectShaderSetColor>().setColor;

		for (int i = 0; i < SplineSet.Amount; i++) {
			SplineObj[i]=new GameObject("Spline "+i);
			val[i]=0;
			SplineObj[i].transform.parent=transform;
			SplineObj[i].transform.localPosition=Vector3.zero;
			SplineObj[i].transform.localRotation=Quaternion.identity;
			SplineRenderer[i] =SplineObj[i].AddComponent(typeof(LineRenderer)) as LineRenderer;
			// Each spline gets a height between 0.75 and 1.1 times Height, so the splines differ
			// in size.
			SamplerPos=Effect.CreateSpline(transform.position,Height*Random.Range(0.75f,1.1f),Segment,Sampler,RandomRange);
			SplineRenderer[i].SetVertexCount(SamplerPos.Length);
			
			for (int j = 0; j < SamplerPos.Length; j++) {  
				SplineRenderer[i].SetPosition(j,SamplerPos[j]);
			}
			SplineRenderer[i].material=new Material(SplineMaterial);
            SplineRenderer[i].SetWidth(SplineSet.LineWidth, SplineSet.LineWidth);
			SplineRenderer[i].material.SetFloat(Client.shaPropId_Scale,SplineSet.Scale);
            SplineRenderer[i].material.SetColor(GameManager.shaPropId_TintColor, mainColor);
			Speed[i]=Random.Range(0.85f,1.3f);
		}

        Destroy(gameObject, 6.5f);
		// Set last so Update reads the arrays only after they are filled.
		StartEffect=true;
	}



	void  FixedUpdate () {
	}
}
