/// <summary>
/// Runs a character's special action through a temporary GameObject: startExceed builds a component
/// type name from a six-digit id, attaches that component, prepares the character's animation and
/// sends it the action message. Subclasses are chosen only by that name, so each id needs a class
/// named Exceed plus the padded id that derives from ExceedControl. actExceed plays the clip named
/// Ex plus the padded id, and endExceed restores renderer-based culling, clears the director's
/// acting flags and destroys the object.
/// </summary>
public class Exceed010080 : ExceedControl {
    public Exceed010080() {
    }

    public void action() {

    }
}
public class Exceed020080 : ExceedControl {
    public Exceed020080() {
    }

    public void action() {

    }
}
public class Exceed030080 : ExceedControl {
    public Exceed030080() {
    }

    public void action() {

    }
}
public class ExceedControl : UnityEngine.MonoBehaviour {
    public int exceedId;
    
    public string exceedKey;
    
    public string exceedAnimationName;
    
    public ChaDirector chaDirector;

    private int timeStamp;

    private int chargeTime;

    public ExceedControl() {
        this.exceedId = -1;
        this.exceedKey = string.Empty;
        this.exceedAnimationName = string.Empty;
    }
    
    /// <summary>
    /// E.g. id 20080 gives type Exceed020080 and clip Ex020080. Culling is set to AlwaysAnimate so
    /// the clip keeps running off screen until endExceed resets it.
    /// </summary>
    public static ExceedControl startExceed(int newExceedId, ChaDirector newChaDirector, int newChargeTime, float newTimeStamp) {
        UnityEngine.GameObject exceedObject = new UnityEngine.GameObject("Exceed Control");
        string typeName = "Exceed" + string.Format("{0:000000}", newExceedId);
        ExceedControl control = exceedObject.AddComponent(System.Type.GetType(typeName)) as ExceedControl;
        control.exceedId = newExceedId;
        control.exceedKey = string.Format("{0:000000}", newExceedId);
        control.exceedAnimationName = "Ex" + control.exceedKey;
        control.chaDirector = newChaDirector;
        control.chargeTime = newChargeTime;
        control.chaDirector.chaAnimation.myAnimation.cullingType = UnityEngine.AnimationCullingType.AlwaysAnimate;
        control.SendMessage("action", null, UnityEngine.SendMessageOptions.DontRequireReceiver);
        return control;
    }
    
    protected void endExceed() {
        this.chaDirector.chaAnimation.myAnimation.cullingType = UnityEngine.AnimationCullingType.BasedOnRenderers;
        this.chaDirector.isActing = false;
        this.chaDirector.isActingExceed = false;
        UnityEngine.Object.Destroy(this.gameObject);
    }
    
    /// <summary>
    /// When the clip is already playing, PlayQueued with PlayNow starts it again at once, since
    /// Play would not rewind a running clip; otherwise Play stops all other clips.
    /// </summary>
    protected void actExceed() {
        this.chaDirector.chaAnimation.state = ChaAnimation.states.Action;
        if (this.chaDirector.chaAnimation.myAnimation.IsPlaying(this.exceedAnimationName)) {
            this.chaDirector.chaAnimation.myAnimation.PlayQueued(this.exceedAnimationName, UnityEngine.QueueMode.PlayNow);
        }
        else {
            this.chaDirector.chaAnimation.myAnimation.Play(this.exceedAnimationName, UnityEngine.PlayMode.StopAll);
        }
    }
}
