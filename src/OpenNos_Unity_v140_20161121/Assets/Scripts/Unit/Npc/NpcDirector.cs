/*
 * Central component of a spawned NPC, holding the ids, timings, state flags and references shared
 * with NpcCustom and NpcAnimation. recCreate is the entry point that builds the model through
 * NpcCustom. recDisappear is the exit: it removes the NPC from Unit.npcs and destroys the object.
 * LateUpdate turns the head toward the main character with the same 45-degree, idle-only rule as
 * NpcCommon, and Relax and Talk start an animation only from the Idle state.
 */
using UnityEngine;
#pragma warning disable 414

public class NpcDirector : MonoBehaviour
{
    public NpcCustom npcCustom;
    public NpcAnimation npcAnimation;
    public TimelineActorControl actor;
    public bool isIdel;
    public bool isTalking;
    public bool isReady;

    public float RelaxTime = 5f;
    public float TalkTime = 1.5f;

    public int npcId = -1;
    public int UniqueId = -1;
    public string Name;

    public int renderQueue;

    #region Look At Player
    public bool reactLookAt_Enabled;
    public Transform reactLookAt_NodeHead;
    private static readonly float reactLookAt_AngleLimit = 45f;
    public Quaternion reactLookAt_Quaternion = Quaternion.identity;
    private Vector2 reactLookAt_Weight = Vector2.zero;
    #endregion

    #region Unit Tag
    public bool isVisibleOnScreen;
    public bool unitTag_Enabled;
    public bool[] unitTag_ShowFlags = new bool[1];
    public Rect unitTag_GroupRect = new Rect(0f, 0f, 280f, 120f);
    public GUIContent unitTag_NameContent = GUIContent.none;
    public Rect unitTag_NameContent_Rect = new Rect(0f, 12f, 280f, 22f);
    #endregion

    #region effect test
    public Dialog testDialog;
    #endregion
    void Start()
    {
        actor = this.transform.GetComponent<TimelineActorControl>();
        // recCreate fetches npcCustom itself, so it does not depend on Start having run first.
        npcCustom = transform.GetComponent(typeof(NpcCustom)) as NpcCustom;
    }

    private void LateUpdate()
    {
        // The head is left alone while the timeline actor is active. reactLookAt_Enabled is false
        // unless NpcCustom found a "B_Head" bone.
        if (!actor.isActive && this.reactLookAt_Enabled && ChaDirector.main)
        {
            this.reactLookAt_Weight = MathX.Fade01(this.reactLookAt_Weight, 3.2f);
            Vector3 a = base.transform.forward;
            a.y = 0f;
            Vector3 to = ChaDirector.main.transform.position - base.transform.position;
            to.y = 0f;

            // The head turns only when the flattened angle to the player is under 45 degrees and
            // the NPC's animation state is Idle.
            if ((double)Vector3.Angle(a, to) < (double)NpcDirector.reactLookAt_AngleLimit && this.npcAnimation.state.Equals(NpcAnimation.states.Idle))
            {
                this.reactLookAt_Weight.y = 1f;
                this.reactLookAt_Quaternion = Quaternion.LookRotation(Vector3.Cross(ChaDirector.main.transform.position - base.transform.position, Vector3.up), base.transform.forward);
            }
            else
            {
                this.reactLookAt_Weight.y = 0f;
            }
            this.reactLookAt_NodeHead.rotation = Quaternion.Slerp(this.reactLookAt_NodeHead.rotation, this.reactLookAt_Quaternion, this.reactLookAt_Weight.x);
        }
    }

    public void recStartTalk()
    {
    }

    public void recEndTalk()
    {
    }

    /// <summary>
    /// Does nothing unless the animation state is Idle, so it does not cut into a relax or another
    /// action.
    /// </summary>
    private void Talk()
    {
        if (this.npcAnimation.state.Equals(NpcAnimation.states.Idle))
        {
            this.npcAnimation.actTalk();
        }
    }

    public void recCreate(int nUniqueId, int nId)
    {
        npcId = nId;
        UniqueId = nUniqueId;
        npcCustom = transform.GetComponent(typeof(NpcCustom)) as NpcCustom;
        npcCustom.CreateNpc();
    }

    /// <summary>
    /// Called repeatedly by the InvokeRepeating set up in setReady. A tick that finds the NPC busy
    /// is skipped, and the next tick tries again.
    /// </summary>
    public void Relax()
    {
        if (this.npcAnimation.state.Equals(NpcAnimation.states.Idle))
        {
            this.npcAnimation.actRelax();
        }
    }

    void getMonAnimation(NpcAnimation newNpcAnimation)
    {
        npcAnimation = newNpcAnimation;
    }

    /// <summary>
    /// Warp leaves an unparented appear effect at the NPC's position, while None only removes the
    /// NPC. The NPC is dropped from Unit.npcs by UniqueId at once, and the object is destroyed 0.1
    /// s later.
    /// </summary>
    public void recDisappear(DisappearMethods newDisappearMethod)
    {
        switch (newDisappearMethod)
        {
            case DisappearMethods.Warp:
                Instantiate((Resources.Load("Efx/Appear/Prefabs/objEfxAppear_ChaField") as GameObject), this.transform.position, Quaternion.identity);
                break;

        }
        Unit.npcs.Remove(UniqueId);
        Destroy(this.gameObject, 0.1f);
    }

    public enum DisappearMethods
    {
        None,
        Warp
    }
}
