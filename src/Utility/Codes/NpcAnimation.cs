/*
 * Plays an NPC's idle, talk and relax clips through the legacy Animation component. Talk and relax
 * pick a numbered clip at random, set state, and start a coroutine that waits for the clip's
 * length. It then calls actIdle via SendMessage only if state still matches, so a state change in
 * between cancels that return to idle.
 */
using UnityEngine;
using System.Collections;

public class NpcAnimation : MonoBehaviour
{
    public NpcDirector npcDirector;
    float timeBlendAnim = 0.2f;// Motion blend interval time.

    // State #
    public states state;
    public enum states
    {
        #region Free situation.
        Idle = 0,
        Relax = 5,
        Talk = 10,
        #endregion
        Event = 100,
    };

    public int currentCallbackId;
    public int RelaxAmount;
    public int TalkAmount;
    string randomActTalk;
    string randomActRelax;
    public string currentAnim;

    // Animation #
    public Animation myAnimation;

    void Awake()
    {
        myAnimation = GetComponent<Animation>();
    }

    public void actTalk()
    {
        if (state != states.Idle) return;//  Can not be call to next animation if already playing animation.

        // Clip names end in a two-digit number from 1 to TalkAmount, because the integer
        // Random.Range excludes its upper bound: TalkAmount 3 gives ActTalk01 to ActTalk03.
        randomActTalk = "ActTalk" + string.Format("{0:00}", Random.Range(1, TalkAmount + 1));

        // A missing clip leaves state at Idle and starts nothing.
        if (myAnimation[randomActTalk] != null)
        {
            state = states.Talk;
            currentAnim = randomActTalk;

            // A clip that is already playing is restarted by queuing a new instance to play now,
            // instead of cross-fading the clip into itself.
            if (myAnimation.IsPlaying(randomActTalk))
            {
                myAnimation.CrossFadeQueued(randomActTalk, 0, QueueMode.PlayNow);
            }
            else
            {
                myAnimation.CrossFade(randomActTalk, timeBlendAnim, PlayMode.StopAll);
            }

            StartCoroutine(animationCallback(myAnimation[currentAnim].length, "actIdle", states.Talk));
        }
    }

    public void actIdle()
    {
        state = states.Idle;
        currentAnim = "ActIdle";
        myAnimation.CrossFade(currentAnim, timeBlendAnim, PlayMode.StopAll);
    }

    public void actRelax()
    {
        // Unlike actTalk, this runs from any state.
        state = states.Relax;

        randomActRelax = "ActRelax" + string.Format("{0:00}", Random.Range(1, RelaxAmount + 1));
        currentAnim = randomActRelax;

        if (myAnimation.IsPlaying(randomActRelax))
        {
            myAnimation.CrossFadeQueued(randomActRelax, 0, QueueMode.PlayNow);
        }
        else
        {
            myAnimation.CrossFade(randomActRelax, timeBlendAnim, PlayMode.StopAll);
        }

        StartCoroutine(animationCallback(myAnimation[currentAnim].length, "actIdle", states.Relax));
    }

    IEnumerator animationCallback(float delayTime, string callbackFunction, states requireState)
    {
        yield return new WaitForSeconds(delayTime);

        // The required-state check stops a stale callback from forcing idle after the state has
        // changed.
        if (state == requireState)
        {
            SendMessage(callbackFunction);
        }
    }
}
