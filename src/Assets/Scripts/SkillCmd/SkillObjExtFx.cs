/*
 * Applies up to three effect actions when the event matching onPrcEv arrives. The actions are
 * detaching to world space, a destroy hook, and starting a fade-out through a SkillObjFade on the
 * same object.
 */
using UnityEngine;

public class SkillObjExtFx : MonoBehaviour {
    public enum Ev {
        onStopMove,
        onDestroy,
        onCastDamage
    }
    public Ev onPrcEv;

    public bool fxToGlobal = false;
	public bool fxDestroyThis = false;
	public bool fxOverrideFadeOut = false;

    public float fadeStartTime;
    public float fadeLength = 0.5f;
	
    /// <summary>
    /// Events other than onPrcEv are ignored. For the matching one, each enabled action runs in the
    /// listed order, so the object is detached before it fades.
    /// </summary>
    public void recEvent(Ev recEvent)
    {
        if(onPrcEv == recEvent)
        {
            if (fxToGlobal)
                ToGlobal();
            if (fxDestroyThis)
                DestroyThisObj();
            if (fxOverrideFadeOut)
                FadeOut();
        }
    }

    public void ToGlobal()
    {
        transform.parent = null;
    }

    public void DestroyThisObj() 
    {
    }

    public void FadeOut()
    {
        if (GetComponent<SkillObjFade>())
        {
            SkillObjFade fade = GetComponent<SkillObjFade>();
            // A fade-in length of -1 makes StartFade skip the fade-in and set alpha and volume to
            // 1 at once. The fade-out then starts after fadeStartTime seconds and lasts
            // fadeLength, for example 0 and 0.5.
            fade.csFadeIn = new Vector2(-1, -1);
            fade.csFadeOut = new Vector2(fadeStartTime, fadeLength);
            fade.csStartFade();
        }
    }
}
