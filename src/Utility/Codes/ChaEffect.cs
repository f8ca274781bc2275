/*
 * Drives a character's visual effects: weapon trails, an overall tint, a small body shake, appear
 * effects and pooled dust. Update chooses each frame whether weapon trails follow the animation's
 * trail triggers, are forced off or are left alone, based on the director's acting state.
 * FixedUpdate advances the timed blends. In Play mode it rebuilds the tint from a base color, the
 * aura blend and the dodge flicker, and writes it to the character materials only when it changed;
 * in Lobby mode it runs the appear tint. The public efx* calls arm these blends or spawn effects,
 * and chaAnimation must be supplied through getChaAnimation before trail or dust calls read it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("BlastBreaker/Unit/Character/Effect")]
public class ChaEffect : MonoBehaviour
{
    // Character effect for weapon trail effect.
    public enum weaponTrailTypes
    {
        None = 0,
        Right,
        Left,
    }

    public ChaDirector chaDirector;
    public ChaCustom chaCustom;
    /// <summary>
    /// Only assigned by getChaAnimation; efxWeaponTrail() and efxMoveDust read it, so they throw a
    /// NullReferenceException until it is set.
    /// </summary>
    ChaAnimation chaAnimation;

    /// <summary>
    /// Rebuilt during each Play-mode FixedUpdate step; overallTintColor_Current holds the last
    /// value written to the materials, so an unchanged color is not written again.
    /// </summary>
    Color overallTintColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    Color overallTintColor_Current = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    bool efxLobbySSAppear_Enabled;
    /// <summary>
    /// x is the progress of the lobby and field appear tint; both appear calls reset it to (0, 1),
    /// and it only advances while the director is in Lobby mode.
    /// </summary>
    Vector2 efxLobbySSAppear_Blend = Vector2.zero;

    // Aura tint #
    bool efxAuraTint_Enabled;
    Vector2 efxAuraTint_Blend = Vector2.zero;
    float efxAuraTint_Speed = 2.6f;
    static readonly Color efxAuraTint_ColorBase = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    Color efxAuraTint_ColorTarget = Color.white;

    // Weapon trail #
    bool wprTrailAvailable;
    /// <summary>
    /// Each flag is true from the matching trail's setup until efxWeaponTrailClear, and every trail
    /// access checks it first.
    /// </summary>
    bool wplTrailAvailable;

    EffectWeaponTrail wprTrail;
    EffectWeaponTrail wplTrail;

    /// <summary>
    /// Per-trail copy of the setup material, kept so that efxWeaponTrailClearOverride can restore
    /// it after an action override.
    /// </summary>
    Material wprTrailMaterial;
    Material wplTrailMaterial;

    // Dust effect random interval #
    IntervalX efxMoveRunDustMinInterval = new IntervalX(0.36f); // Min move availablity time.
    IntervalX efxMoveRunDustMaxInterval = new IntervalX(0.28f); // Max move availablity time.

    // Dodge end effect #
    static readonly Color efxDodgeTintColor = new Color(0.75f, 0.75f, 0.8f, 0.5f);

    // Aura #
    public Effect.Aura efxAura;

    // Shake calc.
    bool efxShakeEnabled;
    Vector2 efxShake = Vector2.zero;
    /// <summary>
    /// The animation node is lerped by efxShake.x between these two local positions: rest, and a
    /// lift of 0.2 units.
    /// </summary>
    Vector3[] efxShakeOfs = new Vector3[] { Vector3.zero, new Vector3(0, 0.2f, 0) };

    void Update()
    {
        // Trails are left untouched until the director is ready, and for as long as the client
        // stays in the lobby.
        if (chaDirector.isReady && !ClientManager.stayInLobby)
        {
            if (chaDirector.isActing)
            {
                // While acting exceeds its action, trails keep whatever state they had. Otherwise
                // the action's trail flag chooses between animation-driven trails and forcing both
                // off, and outside actions the trails follow the animation.
                if (chaDirector.isActingExceed)
                {
                }
                else if (chaDirector.actCurrentData.trail)
                {
                    efxWeaponTrail();
                }
                else
                {
                    efxWeaponTrail(false);
                }
            }
            else
            {
                efxWeaponTrail();
            }
        }
    }

    void FixedUpdate()
    {
        if (chaDirector.mode == ChaDirector.modes.Play)
        {
            if (chaDirector.isReady)
            {
                // Shake.
                if (efxShakeEnabled)
                {
                    // The shake decays at rate 15 from the random start set in efxShakeApply and
                    // switches off once x is at or below zero.
                    efxShake = MathX.FadeOne(efxShake, 15);
                    chaDirector.chaAnimation.transform.localPosition = VectorX.LerpV3(efxShakeOfs[0], efxShakeOfs[1], efxShake.x);

                    if (efxShake.x <= 0)
                    {
                        efxShakeEnabled = false;
                    }
                }

                // Reset to the base color every step so the aura and dodge tints are recomputed
                // rather than stacked on the previous step's color; the dodge flicker is then
                // layered over whatever the aura produced.
                overallTintColor = efxAuraTint_ColorBase;

                // Aura tint  #
                if (efxAuraTint_Enabled)
                {
                    efxAuraTint_Blend = MathX.Fade01(efxAuraTint_Blend, efxAuraTint_Speed);
                    overallTintColor = ColorX.LerpRGB(efxAuraTint_ColorBase, efxAuraTint_ColorTarget, MathX.SinPi(efxAuraTint_Blend.x));

                    // A finished aura blend switches itself off, leaving the base color from the
                    // next step on.
                    if (efxAuraTint_Blend.x >= 1)
                    {
                        efxAuraTint_Enabled = false;
                    }
                }

                // Dodge tint.
                if (chaDirector.iframeEndTime > Time.time)
                {
                    // Flickers toward the dodge color, driven by Time.time, for as long as the
                    // iframe end time lies in the future.
                    overallTintColor = ColorX.LerpRGB(overallTintColor, efxDodgeTintColor, MathX.SinPi(Time.time * 12));
                }

                // Set overall color.
                if (overallTintColor != overallTintColor_Current)
                {
                    setOverallMaterialColor(GameManager.shaPropId_TintColor, overallTintColor);
                    overallTintColor_Current = overallTintColor;
                }
            }
        }
        else if (chaDirector.mode == ChaDirector.modes.Lobby)
        {
            // The lobby appear tint is written on every step while it is active, without the
            // change check used in Play mode.
            if (efxLobbySSAppear_Enabled)
            {
                efxLobbySSAppear_Blend = MathX.Fade01(efxLobbySSAppear_Blend, 2.4f);

                Color tintTarget_Appear = ColorX.LerpRGB(
                    efxAuraTint_ColorBase,
                    new Color(0.5f, 0.55f, 0.55f, 0.5f),
                MathX.SinPi(efxLobbySSAppear_Blend.x));

                setOverallMaterialColor(GameManager.shaPropId_TintColor, tintTarget_Appear);

                if (efxLobbySSAppear_Blend.x >= 1)
                {
                    efxLobbySSAppear_Enabled = false;
                }
            }
        }
    }

    public void efxLobbySSAppear()
    {
        efxLobbySSAppear_Blend = new Vector2(0, 1);
        efxLobbySSAppear_Enabled = true;

        // Spawns the appear prefab at the character's position and parents it under the shared
        // effect root; efxFieldAppear differs only in the prefab it loads.
        var objEfxAppear = Instantiate(Resources.Load("Efx/Appear/Prefabs/objEfxAppear_ChaSelectStage") as GameObject, transform.position, Quaternion.identity) as GameObject;
        objEfxAppear.transform.parent = ClientManager.EffectRoot;
    }

    public void efxFieldAppear()
    {
        efxLobbySSAppear_Blend = new Vector2(0, 1);
        efxLobbySSAppear_Enabled = true;

        var objEfxAppear = Instantiate(Resources.Load("Efx/Appear/Prefabs/objEfxAppear_ChaField") as GameObject, transform.position, Quaternion.identity) as GameObject;
        objEfxAppear.transform.parent = ClientManager.EffectRoot;
    }

    // Aura tint effect for character status.
    public void efxAuraTint(EffectAuraTint.Data data)
    {
        // Runs as a coroutine so the delay does not block. Several requests can be pending at
        // once, and each one overwrites the target, speed and blend when its own delay ends, so
        // the last to finish wins.
        StartCoroutine(efxAuraTintStart(data));
    }

    IEnumerator efxAuraTintStart(EffectAuraTint.Data data)
    {
        yield return new WaitForSeconds(data.delay);

        efxAuraTint_ColorTarget = data.tintColor;
        efxAuraTint_Speed = data.tintSpeed;

        efxAuraTint_Blend = new Vector2(0, 1);
        efxAuraTint_Enabled = true;
    }

    /// <summary>
    /// A None trail type matches no case and changes nothing.
    /// </summary>
    public void efxWeaponTrailSetup(Transform wpnNode, weaponTrailTypes trailType, Material sourceMaterial)
    {
        switch (trailType)
        {
            case weaponTrailTypes.Right: efxWeaponTrailSetupApply(ref wprTrail, wpnNode, ref wprTrailAvailable, ref wprTrailMaterial, sourceMaterial); break;
            case weaponTrailTypes.Left: efxWeaponTrailSetupApply(ref wplTrail, wpnNode, ref wplTrailAvailable, ref wplTrailMaterial, sourceMaterial); break;
        }
    }

    public void efxWeaponTrailSetupApply(ref EffectWeaponTrail wpnTrail, Transform wpnNode, ref bool wpnTrailAvailable, ref Material wpnTrailMaterial, Material sourceMaterial)
    {
        // Create trail script.
        var addComp = wpnNode.gameObject.AddComponent(typeof(EffectWeaponTrail)) as EffectWeaponTrail;
        addComp.rootNode = transform;
        // Tip nodes are found by fixed child paths under the weapon node; Transform.Find returns
        // null for a missing path.
        addComp.trailNodes = new Transform[2] { wpnNode.Find("Wpn/T_A"), wpnNode.Find("Wpn/T_B") };
        // The trail draws with its own copy of the source material, and that copy is also stored
        // as the default that is restored after overrides.
        addComp.trailMaterial = new Material(sourceMaterial);
        wpnTrailMaterial = addComp.trailMaterial;

        // Assing script.
        wpnTrail = addComp;
        wpnTrailAvailable = true;
    }

    public void efxWeaponTrailClear(weaponTrailTypes trailType)
    {
        switch (trailType)
        {
            // Only drops this component's references; the EffectWeaponTrail component added during
            // setup stays on the weapon node.
            case weaponTrailTypes.Right: wprTrailAvailable = false; wprTrail = null; wprTrailMaterial = null; break;
            case weaponTrailTypes.Left: wplTrailAvailable = false; wplTrail = null; wplTrailMaterial = null; break;
        }
    }

    public void efxWeaponTrailOverride(DataBaseCharacter.ActionData newActionData)
    {
        if (newActionData.efxTrailFlag)
        {
            // efxTrail is a Resources path. Each available trail gets a separate copy of the
            // loaded material, while the stored setup copies stay untouched for
            // efxWeaponTrailClearOverride.
            Material newTrailMaterial = new Material(Resources.Load(newActionData.efxTrail) as Material);

            if (wprTrailAvailable)
            {
                wprTrail.trailMaterial = new Material(newTrailMaterial);
            }
            if (wplTrailAvailable)
            {
                wplTrail.trailMaterial = new Material(newTrailMaterial);
            }
        }
    }

    public void efxWeaponTrailClearOverride()
    {
        if (wprTrailAvailable)
        {
            wprTrail.trailMaterial = wprTrailMaterial;
        }
        if (wplTrailAvailable)
        {
            wplTrail.trailMaterial = wplTrailMaterial;
        }
    }

    public void efxWeaponTrail() // Auto
    {
        if (wprTrailAvailable)
        {
            // A trail shows only while the hand's first weapon renderer is enabled and the clip's
            // trail trigger is on, so wprRenderers and wplRenderers need at least one entry once a
            // trail is set up.
            wprTrail.trailEnabled = (chaCustom.wprRenderers[0].enabled && chaAnimation.getClipRWeaponTrailTrigger());
        }
        if (wplTrailAvailable)
        {
            wplTrail.trailEnabled = (chaCustom.wplRenderers[0].enabled && chaAnimation.getClipLWeaponTrailTrigger());
        }
    }

    public void efxWeaponTrail(bool state)
    {
        if (wprTrailAvailable)
        {
            wprTrail.trailEnabled = state;
        }
        if (wplTrailAvailable)
        {
            wplTrail.trailEnabled = state;
        }
    }

    public void efxMoveDust()// Spawn dust effect.
    {
        // Spawns slightly above the feet, facing the move direction multiplied by the last scroll
        // direction.
        efxMoveDust(transform.position + Vector3.up * 0.05f, Quaternion.LookRotation(chaDirector.moveWorldDirection * chaDirector.moveScrollDirectionLast, Vector3.up));
    }

    public void efxMoveDust(Vector3 position, Quaternion rotation)// Spawn dust effect.
    {
        // Dust needs the max-speed run state with its clip more than 0.25 seconds in, and is
        // further throttled by the max interval checked against Time.time.
        if (chaAnimation.state == ChaAnimation.states.RunMax && chaAnimation.myAnimation[chaAnimation.animationPrefix + "MoveRunMax"].time > 0.25f)// Min play interval 0.25f
        {
            // Max pool move.
            if (efxMoveRunDustMaxInterval.Check(Time.time))
            {
                ClientManager.chaEfxPools_MoveDust.UseObj(position, rotation, 1.2f);
            }
        }
    }

    public void efxLandingDust()
    {
        efxLandingDust(transform.position + Vector3.up * 0.05f, Quaternion.LookRotation(chaDirector.moveWorldDirection * chaDirector.moveScrollDirectionLast, Vector3.up));
    }

    public void efxLandingDust(Vector3 position, Quaternion rotation)
    {
        ClientManager.chaEfxPools_LandingDust.UseObj(position, rotation, 1.2f);
    }

    public void efxShakeApply(float min, float max)
    {
        // Random.Range with float arguments returns a value between min and max inclusive; calling
        // this again restarts the shake even while one is running.
        efxShake.x = Random.Range(min, max);
        efxShakeEnabled = true;
    }

    /// <summary>
    /// Private, so it is reachable only from this class or through Unity messaging such as
    /// SendMessage.
    /// </summary>
    void getChaAnimation(ChaAnimation newChaAnimation)
    {
        chaAnimation = newChaAnimation;
    }

    Quaternion getEfxForwardRotation()
    {
        // Flips the move direction into the same half-space as the character's forward. For
        // example, with forward (0,0,1) and move (0,0,-1) the dot product is -1, so the rotation
        // looks along (0,0,1).
        return Quaternion.LookRotation(chaDirector.moveWorldDirection * ((Vector3.Dot(transform.forward, chaDirector.moveWorldDirection) >= 0) ? 1 : -1), Vector3.up);
    }

    void setOverallMaterialColor(int propertyId, Color colorValue)
    {
        chaCustom.chaMaterial.SetColor(propertyId, colorValue);

        // Renderer.material returns each renderer's own material instance, so the tint reaches the
        // head, hair and weapon renderers one by one, in addition to chaMaterial.
        for (int i = 0; i < chaCustom.headRenderers.Length; i++)
        {
            chaCustom.headRenderers[i].material.SetColor(propertyId, colorValue);
        }

        chaCustom.hairRenderer.material.SetColor(propertyId, colorValue);

        for (int i = 0; i < chaCustom.wprRenderers.Length; i++)
        {
            chaCustom.wprRenderers[i].material.SetColor(propertyId, colorValue);
        }

        for (int i = 0; i < chaCustom.wplRenderers.Length; i++)
        {
            chaCustom.wplRenderers[i].material.SetColor(propertyId, colorValue);
        }
    }
}
