#region ;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#endregion ;	End of regionArea

#region Mon Effect

/// <summary>
/// Monster visual effect class.
/// 
/// Requirement :
/// - Animation component
/// </summary>
[AddComponentMenu ("BlastBreaker/Unit/Monster/Effect")]

public class MonEffect : MonoBehaviour {
	//	-----------------------------------------------------
	//	Declaration
	//	-----------------------------------------------------
	
	// Types of monster death animation
	public EffectMonVanish.VanishTypes VanishType;
	public Element.types Element;

	public MonDirector monDirector;							// Monster focus (owner)

	// Custom shader properties that appears in the editor
	public bool StartDeadBlend;								// Indicate that monster are be dying
	public float DeadBlend = -0.1f;							// Dissolve parameter control
	public float DeadBlendPrev = -0.1f;						// To prevent materials from updating too much
	bool StartCoreBlend = false;
	public float CoreBlend = 5;                             // ค่าสำหรับคุมการหายไปของ Core เป็น smooth

	public GameObject efxCoreBreake;						// FX when boss core got break

	public Effect.Aura efxAura;								// Aura effect

	public Color MainMonColor = new Color(0, 0, 0, 0);		// To check MainMon's color
	
	bool efxAuraTint_Enabled = false;						// Mutant color
	Vector2 efxAuraTint_Blend = Vector2.zero;	
	float efxAuraTint_Speed = 2.6f;
	static readonly Color efxAuraTint_ColorBase = new Color (0.5f, 0.5f, 0.5f, 0.5f);
	Color efxAuraTint_ColorTarget = Color.white;
	
	Vector2 efxShake = Vector2.zero;						// To shake monster's body
    public float efxAlpha = 0;                      		// FadeIn of innitial mon effect
    public float extAlpha = 1;                      		// Transparent monster when recognized hero
    public float extNoise = 1;                      		// Noise info
    public float extNoisePrev = 1;                  		// FadeIn of Noise
    

	public Monster.Size size = Monster.Size.Medium;			// Monster's size. Set it in editor

    public SkillSystem CrushEffectSys;                      // Effected by this System's skill
    public SkillSystem RaiseEffectSys;                      // RaiseSkill
	
	public List<MonDeadReplaceObj> DeadReplaceObj = new List<MonDeadReplaceObj>();		// เก็บ Mon ที่ ํยัง Set ค่าให้ประหลดค้าง
															// เมื่อมอนสเตอร์ถูกตรวจจับว่าตาย
	
	Color efxColor;
	public Vector3 extPos = Vector3.zero;
	private Vector3 vUp = Vector3.up;
	int ListCountTemp;
    float MaterialValueTemp;
			
	//	-----------------------------------------------------
	//	Main
	//	-----------------------------------------------------	

	void Awake () {
		// Cached once. FixedUpdate and every effect method use it without a null check, so a
		// MonDirector must be on this GameObject.
		monDirector = gameObject.GetComponent(typeof(MonDirector)) as MonDirector;
	}
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	// Fixed update is called one time of global update
	void FixedUpdate ()
	{
		// Nothing below runs until the director reports ready, including shake, dissolve, tint and
		// raise.
		if (monDirector.isReady)
		{
			// To shake monster's body
			efxShake = MathX.FadeOne (this.efxShake, 15);
            // Only the x component is used, and it is applied as a vertical offset of the
            // animation transform.
            monDirector.monAnimation.transform.localPosition = vUp * this.efxShake.x;

			// Process dead blend
			if (StartDeadBlend) {
				
                // The dissolve drains at 0.2 per second. From the 1.5 resting value that takes 7.5
                // s, and from the boss value of 1 it takes 5 s.
                DeadBlend -= Time.deltaTime * 0.2f;

                if (DeadBlend <= 0f)
                {
					DeadBlend = 0f;
					// StartCoreBlend latches so the pool return and aura clear run once per death.
					// It is reset only while StartDeadBlend is false.
					if(!StartCoreBlend)
					{
                        StartCoroutine(waitReturnToPool());
						efxAura.clearAbnormalAll();
					}
					StartCoreBlend = true;
				} 
			}
			
			// Whether the monster are alive
			else {
				StartCoreBlend = false;
				
				// FadeIn effect
				if (this.DeadBlend < 1.5f)
				{
					// The fade-in rises at 0.7 per second, so from the reset value of -0.1 it
					// reaches the 1.5 cap in about 2.3 s.
					this.DeadBlend += Time.deltaTime * 0.7f;
				}
				else 
				{
					this.DeadBlend = 1.5f;
				}
				
			}
			
			// Update noise material to material for use only 1 material per 1 mon
			if (this.extNoise != this.extNoisePrev || this.DeadBlend != this.DeadBlendPrev)
			{
				// Shaders get the product clamped to 0..1. For example, DeadBlend 1.5 with
				// extNoise 0.5 gives 0.75, and any DeadBlend at or below 0 gives 0.
				MaterialValueTemp = Mathf.Clamp01 (this.DeadBlend * this.extNoise);
				if (monDirector.monCustom.monMaterial != null)
				{
					monDirector.monCustom.monMaterial.SetFloat(GameManager.shaPropId_Noise, MaterialValueTemp);
				}

				ListCountTemp = monDirector.monCustom.monOverAllMaterial_noPr.Count;
                for (int i = 0; i < ListCountTemp; i++)
				{
					monDirector.monCustom.monOverAllMaterial_noPr[i].SetFloat(GameManager.shaPropId_Noise, MaterialValueTemp);
				}
			}
			this.extNoisePrev = this.extNoise;
			
			// Efx tint monster's texture
			if (this.efxAuraTint_Enabled) {
				
				this.efxAuraTint_Blend = MathX.Fade01(this.efxAuraTint_Blend, this.efxAuraTint_Speed);
				this.efxColor = ColorX.LerpRGB(efxAuraTint_ColorBase, efxAuraTint_ColorTarget, MathX.SinPi(this.efxAuraTint_Blend.x));

				if (monDirector.monCustom.monMaterial != null)
				{
					monDirector.monCustom.monMaterial.SetColor(GameManager.shaPropId_TintColor, this.efxColor);
				}
				monDirector.monCustom.monOverAllMaterial_noPr.ForEach (
					delegate (Material m) 
					{
						m.SetColor (GameManager.shaPropId_TintColor, this.efxColor);
					}
				);

                if (this.efxAuraTint_Blend.x >= 1f)
                    this.efxAuraTint_Enabled = false;
			}
			
			// Raise monster head toward the sky
			if (monDirector.isRaise && !monDirector.isDead)
            {
				if (!monDirector.RaiseEfx_Active) {
					monDirector.raiseActive(true);
				}

            } else if (monDirector.RaiseEfx_Active) {
				
				monDirector.raiseActive(false);
				
			}
			
		}	// if monDirector is ready
	}
	
	// Update when monster killed
	public IEnumerator waitReturnToPool ()
	{
		// Pooling waits for the end of the current frame instead of happening inside FixedUpdate.
		yield return new WaitForEndOfFrame();
		monDirector.returnToPool ();		
	}
	
	// Update when monster killed
	public void setShader_AlphaTest ()
	{
		if (monDirector.monCustom.monMaterial != null) {
			monDirector.monCustom.monMaterial.shader = (monDirector.monCustom.monMaterialStyle == 0) ? GameManager.shaMonster_AlphaTest : GameManager.shaMonster_Soliqua_AlphaTest;
		}
	}
	
    public GameObject overrideDeadEfx;

	// Monster's effect on death
	public IEnumerator DeadEfx(string clip)
	{
        // The core is hidden before the dead-replace objects swap and before the clip wait begins.
        yield return StartCoroutine(CoreBreake());

        // Replace AM to unusable material
        DeadReplaceObj.ForEach(delegate(MonDeadReplaceObj dObj)
        {
            if (dObj != null)
            {
                dObj.Replace();
            }
        });

        // Wait for SFA class to finish it's work.
        yield return new WaitForSeconds(monDirector.monAnimation.myAnimation[clip].length);

        // If cutscene are active, do not allow monster to disappear
        while (Cutscene.started) yield return new WaitForFixedUpdate();

        StartDeadBlend = true;

        // Bosses start dissolving from 1 instead of 1.5, so they vanish sooner.
        if (DataManager.monsterState[monDirector.uniqueId].isBoss)
            this.DeadBlend = 1f;

        StartCoroutine(DeadEfxStep2());

    }

    public IEnumerator DeadEfxStep2()
    {
        // Check for vanishing effect
        if (VanishType != EffectMonVanish.VanishTypes.none)
        {
            // Set delay
            if (DataManager.monsterState[monDirector.uniqueId].isBoss)
            {
                // The vanish effect spawns 0.6 s after the dissolve starts for bosses and 3.6 s
                // after for others.
                yield return new WaitForSeconds(0.6f);
            }
            else yield return new WaitForSeconds(3.6f);

            // Spawn effect
            GameObject efxObj;

            if (overrideDeadEfx != null)
            {
                efxObj = overrideDeadEfx;
            }
            else
            {
                // MonId is zero-padded to six digits and its first two digits are kept. For
                // example, 51004 becomes "051004" and then "05", which loads ..._05_<VanishType>.
                efxObj = Resources.Load("Efx/Monster/Prefabs/objEfxDisappear_Monster_" + string.Format("{0:000000}", monDirector.MonId).Substring(0, 2) + "_" + VanishType.ToString()) as GameObject;
            }

			// When no prefab is found, nothing spawns and the boss sound is skipped as well.
			if (efxObj == null) {
				
				// NOT FOUND EFX
				
			}
            else
            {
                if (DataManager.monsterState[monDirector.uniqueId].isBoss)
                {
                    UISound.Play(UISound.Clips.BossDead);
                }

                Transform t = (Instantiate(efxObj, monDirector.nodeCenter.position, Quaternion.identity) as GameObject).transform;

                t.SendMessage("CreateEffect", VanishType, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // Core Breake
    public IEnumerator CoreBreake()
    {
        // The delay is between 0.2 and 0.3 s.
        yield return new WaitForSeconds(0.2f + (Random.value * 0.1f));

        if (monDirector.monCustom.monCoreMaterial != null)
        {
            monDirector.monCustom.monCoreMaterial.SetFloat(GameManager.shaPropId_Alpha, 0);
            if (efxCoreBreake != null && monDirector.AttachCoreNode != null)
            {
                Instantiate(efxCoreBreake, monDirector.AttachCoreNode.transform.position, Quaternion.identity);
            }
            // The core node is moved far out of view rather than disabled.
            if (monDirector.AttachCoreNode != null) monDirector.AttachCoreNode.transform.position = new Vector3(0, 1000, 0);
        }
    }
    //	-----------------------------------------------------
    //	Effect Methods
    //	-----------------------------------------------------
    public void efxAuraTint (EffectAuraTint.Data data) {
		
		this.efxAuraTint_ColorTarget = data.tintColor;	
		this.efxAuraTint_Speed = data.tintSpeed;	// lerp scale
		// The blend restarts at x = 0 so the tint runs again from the base colour. FixedUpdate
		// stops it once x reaches 1.
		this.efxAuraTint_Blend = new Vector2(0, 1);	
		this.efxAuraTint_Enabled = true;
		
	}
	
	// Allow other class to set screen shaking
	public void efxShakeMon (float min, float max) {
		this.efxShake.x = Random.Range(min, max);	// Use only x axis to shake
	}
	
	// FadeIn effect
	public IEnumerator efxFadeIn () {
		
		// Body alpha is zeroed at once, but efxAlpha restarts only after the 0.2 s wait.
		if (monDirector.monCustom.monMaterial != null) monDirector.monCustom.monMaterial.SetFloat (GameManager.shaPropId_Alpha, 0);

        // Prevent alpha to be fade during enumerator
        yield return new WaitForSeconds(0.2f);
		this.efxAlpha = 0;
		this.StartCoroutine(fadeInEfxAlpha());
		if (monDirector.monCustom.haveCore) StartCoroutine(fadeInCore());
	}
	
	// FadeIn effect
	public IEnumerator efxSkipFadeIn () {
		
		this.efxAlpha = 1;
		this.DeadBlend = 1.5f;
		
		if (monDirector.monCustom.monMaterial != null) monDirector.monCustom.monMaterial.SetFloat (GameManager.shaPropId_Alpha, 1);
		if (monDirector.monCustom.haveCore) {
			
			this.coreAlpha = 1;
			monDirector.AttachCoreNode.GetComponent<Renderer>().material.SetFloat(GameManager.shaPropId_Alpha, Mathf.Clamp01(this.coreAlpha));
			OverrideCoreAlpha = false;
                        
		}
        // Prevent alpha to be fade during enumerator
        yield return null;
    }

    private IEnumerator fadeInEfxAlpha()
    {
        while (this.efxAlpha <= 1)
        {
            yield return new WaitForFixedUpdate();
            // At 3.5 per second, efxAlpha passes 1 in about 0.29 s. The loop exits on the first
            // value above 1, so it ends slightly over 1.
            this.efxAlpha += Time.fixedDeltaTime * 3.5f;
        }

    }
	
	// Core Fadein
	bool OverrideCoreAlpha;												// To allow overriding fadein process
	float coreAlpha;
	private IEnumerator fadeInCore()
	{
		OverrideCoreAlpha = true;
		// Starting at -0.3 holds the clamped alpha at 0 for about 0.46 s at 0.65 per second.
		// Reaching 1 takes about 2 s in total.
		coreAlpha = -0.3f;											// Waiting time
		// This assumes AttachCoreNode is set whenever haveCore is true.
		this.monDirector.AttachCoreNode.GetComponent<Renderer>().material.SetFloat(GameManager.shaPropId_Alpha, Mathf.Clamp01(this.coreAlpha));
		
		while (coreAlpha < 1) {
			yield return new WaitForFixedUpdate();
			coreAlpha += Time.fixedDeltaTime * 0.65f;
		}
		
		coreAlpha = 1;
		if (this.monDirector.AttachCoreNode != null) this.monDirector.AttachCoreNode.GetComponent<Renderer>().material.SetFloat(GameManager.shaPropId_Alpha, Mathf.Clamp01(this.coreAlpha));
		OverrideCoreAlpha = false;
		
	}
	
	public void resetAlpha()
	{
		extNoise = extNoisePrev = 1f;
		// DeadBlend returns to -0.1 so the next life fades in from the start. The materials,
		// however, are set fully to 1 straight away.
		DeadBlend = DeadBlendPrev = -0.1f;
        MaterialValueTemp = 1.0f;

		if( monDirector.monCustom.monMaterial != null ) monDirector.monCustom.monMaterial.SetFloat( GameManager.shaPropId_Noise , MaterialValueTemp ); // Update material
                  
		ListCountTemp = monDirector.monCustom.monOverAllMaterial_noPr.Count;
        for (int i = 0; i < ListCountTemp; i++) // update core material
		{
			monDirector.monCustom.monOverAllMaterial_noPr[i].SetFloat( GameManager.shaPropId_Noise , MaterialValueTemp );
		}		
	}
}

#endregion ;	End of classArea
