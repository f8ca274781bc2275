/*
 * Fades a set of renderers and an optional audio source in and out by driving a shader alpha
 * property and the volume. Each (x, y) pair is a delay and a duration. StartFade launches the
 * fade-in and fade-out coroutines together, so both delays count from the same call.
 */
using UnityEngine;
using System.Collections;

public class SkillObjFade : MonoBehaviour {
    [ContextMenuItem("Get All Renderer", "GetRenderer")]
    public Renderer[] FadeRenderer;
    public AudioSource Audio;

    public Vector2 csFadeIn = new Vector2(-1, -1);
    public Vector2 csFadeOut = new Vector2(-1, -1);
    public bool csFade = false;

    void Awake()
    {
    }

    // Use this for initialization
    void Start () {
        if(csFade)
            csStartFade();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
    }

    [ContextMenu("Get All Renderer")]
    public void GetRendererContext()
    {
        // Always replaces the list, including renderers on inactive children.
        FadeRenderer = gameObject.GetComponentsInChildren<Renderer>(true);
    }

    public void GetRenderer()
    {
        // Fills the list only when none was assigned.
        if(FadeRenderer == null)
        {
            FadeRenderer = gameObject.GetComponentsInChildren<Renderer>(true);
        }
    }
    public void GetRenderer(Renderer[] nRenderer)
    {
        FadeRenderer = nRenderer;
    }
    public void GetAudio(AudioSource Audio)
    {
        this.Audio = Audio;
    }

    public void csStartFade()
    {
        StartFade(csFadeIn, csFadeOut);
    }

    public void StartFade(Vector2 FadeIn, Vector2 FadeOut)
    {
        // A duration of 0 or less skips the fade-in and shows everything at full alpha and volume
        // right away.
        if(FadeIn.y > 0)
            StartCoroutine(Fade(FadeIn, true));
        else
        {
            setAllAlpha(1f);
            setAudioValue(1f);
        }

        // The fade-out runs alongside any fade-in. Its delay should therefore outlast the fade-in
        // delay plus its duration, or the two will overwrite each other's alpha.
        if(FadeOut.y > 0)
            StartCoroutine(Fade(FadeOut, false));
    }

    public IEnumerator Fade(Vector2 FadeParam, bool isFadeIn)
    {
        float i = isFadeIn ? 0 : 1;
        // c is the change per second. For example, a duration of 0.5 gives c = 2, so with a fixed
        // step of 0.02 the value moves by 0.04 per step until the remaining time reaches 0.
        float c = 1 / FadeParam.y;

        if (isFadeIn)
        {
            setAllAlpha(0f);
            setAudioValue(0f);
        }
        // A fade-in holds at 0 during the delay. A fade-out keeps whatever value is current until
        // the delay ends and then jumps to 1.
        yield return new WaitForSeconds(FadeParam.x);
        setAllAlpha(i);
        setAudioValue(i);
        while (FadeParam.y > 0)
        {
            yield return new WaitForFixedUpdate();
            i += (isFadeIn ? 1 : -1) * c * Time.fixedDeltaTime;
            setAllAlpha(i);
            setAudioValue(i);
            FadeParam.y -= Time.fixedDeltaTime;
        }
    }

    private void setAllAlpha(float Alpha)
    {
        if(FadeRenderer != null)
            FadeRenderer.ForEach_(r => r.material.SetFloat(GameManager.shaPropId_SkillAlpha, Alpha));
    }

    private void setAudioValue(float Val)
    {
        if (Audio != null)
        {
            // The volume is scaled by the user's effects volume, so an alpha of 1 means the
            // configured level, not full volume.
            Audio.volume = Val * Config.userConfig.sfxVolume;
        }
    }

    public void debugObj()
    {
        // Logs a warning for each active child that carries EffectParentToGlobal. The object's own
        // component is skipped.
        gameObject.GetComponentsInChildren<EffectParentToGlobal>().ForEach_(d => {
            if (gameObject.transform != d.transform)
                Debug.LogWarning(gameObject.name + " " + d.name + " has script move to Global");
        });
    }
}
