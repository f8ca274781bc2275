/*
 * Drives a scene-placed NPC's idle animation, optional waypoint patrol, relax loop and head turn
 * toward the main character, all from inspector settings. Start caches components and plays
 * "ActIdle". When WalkAble, it adds a marker at the NPC's spawn spot as waypoint 0 and starts
 * WalkLoop; otherwise RelaxAble starts RelaxLoop. WalkLoop and FixedUpdate share isIdel,
 * isWalking, TargetMove and FixedWalkDir: the coroutine picks the target and flips the flags,
 * FixedUpdate moves the CharacterController each physics step, and WalkLoop then checks for
 * arrival or overshoot. LateUpdate turns the "B_Head" bone after animation has posed it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#pragma warning disable 414

public class NpcCommon : MonoBehaviour
{
    private Transform thisTransform;

    public bool WalkAble;
    public bool RelaxAble;
    public float IdelTime = 1f;
    public List<Transform> WalkPoint;
    public float WalkSpeed = 1f;

    /// <summary>
    /// Index of the waypoint the NPC last reached; it only advances in WalkToIdel.
    /// </summary>
    private int pointCurrent;
    /// <summary>
    /// The waypoint after pointCurrent, wrapping to 0 past the end: with 3 waypoints, pointCurrent
    /// 2 gives 0.
    /// </summary>
    private int pointNext
    {
        get
        {
            return pointCurrent + 1 >= WalkPoint.Count ? 0 : pointCurrent + 1;
        }
    }

    /// <summary>
    /// Start and WalkToIdel set isIdel true with isWalking false, and WalkLoop sets the opposite,
    /// so the two move together.
    /// </summary>
    private bool isIdel = true;
    private bool isWalking;

    private Transform StartPoint;
    private Vector3 TargetMove = Vector3.zero;
    public CharacterController unitController;
    private Vector3 moveForce = Vector3.zero;

    //Look At Player
    public bool lookAtPlayer;
    private Transform reactLookAt_NodeHead;
    private static readonly float reactLookAt_AngleLimit = 45f;
    private Quaternion reactLookAt_Quaternion = Quaternion.identity;
    private Vector2 reactLookAt_Weight = Vector2.zero;

    public bool showMinimapPointer;
    public bool showMinimapIcon;
    public GameObject minimapIcon;
    public bool showNPCName;

    public int npcNameFromId;

    #region Unit Tag
    public bool isVisibleOnScreen;
    public bool unitTag_Enabled;
    public bool[] unitTag_ShowFlags = new bool[1];
    public Rect unitTag_GroupRect = new Rect(0f, 0f, 280f, 120f);
    public GUIContent unitTag_NameContent = GUIContent.none;
    public Rect unitTag_NameContent_Rect = new Rect(0f, 12f, 280f, 22f);
    #endregion

    private Animation myAnimation;

    private Vector3 FixedWalkDir = Vector3.zero;
    private Vector3 CurrentWalkDir = Vector3.zero;
    private Quaternion CurrentQua = Quaternion.identity;

    private void Start()
    {
        this.thisTransform = transform;
        this.myAnimation = this.GetComponent<Animation>();

        if (this.WalkAble)
        {
            this.unitController = transform.GetComponent<CharacterController>();
            this.gameObject.layer = LayerMask.NameToLayer("TrigSolid");
        }

        this.myAnimation.Play("ActIdle");
        this.isIdel = true;

        if (this.WalkAble)
        {
            // The marker is a separate, unparented object, so it stays where the NPC spawned.
            // Inserting it at index 0 changes the inspector list in place, so the patrol loops
            // back to the spawn spot, and with pointCurrent 0 the first leg heads to the first
            // inspector waypoint.
            this.StartPoint = new GameObject(this.gameObject.name + " StartPoint").transform;
            this.StartPoint.position = this.transform.position;
            this.WalkPoint.Insert(0, this.StartPoint);

            this.pointCurrent = 0;
            this.StartCoroutine(this.WalkLoop());
        }
        else if (this.RelaxAble)
        {
            this.StartCoroutine(this.RelaxLoop());
        }

        if (this.lookAtPlayer)
        {
            // lookAtPlayer stays true only if a child named "B_Head" exists, so LateUpdate always
            // has a head bone to rotate.
            this.lookAtPlayer = false;
            Transform[] target = transform.GetComponentsInChildren<Transform>();

            for (int i = 0; i < target.Length; i++)
            {
                if (target[i].name == "B_Head")
                {
                    this.reactLookAt_NodeHead = target[i];
                    this.lookAtPlayer = true;
                    break;
                }
            }
        }
        this.createMinimapIcon(this.showMinimapPointer, this.showMinimapIcon);
    }

    private void LateUpdate()
    {
        if (this.lookAtPlayer &&  ChaDirector.main)
        {
            // Weight x is the blend factor for the head Slerp below. Weight y is set to 1 or 0
            // only after this call, so a change in the angle test reaches Fade01 on the next
            // frame.
            this.reactLookAt_Weight = MathX.Fade01(this.reactLookAt_Weight, 3.2f);

            Vector3 forward = this.thisTransform.forward;
            // Both vectors are flattened, so only the horizontal angle counts and a player above
            // or below the NPC does not change the test.
            forward.y = 0f;

            Vector3 to = ChaDirector.main.transform.position - this.thisTransform.position;
            to.y = 0f;

            if (Vector3.Angle(forward, to) < reactLookAt_AngleLimit && myAnimation.IsPlaying("ActIdle"))
            {
                this.reactLookAt_Weight.y = 1f;
                // The look rotation's forward is the cross product of the to-player vector and
                // world up, a horizontal vector at right angles to the player direction. Its up is
                // the NPC's forward.
                this.reactLookAt_Quaternion = Quaternion.LookRotation(Vector3.Cross(ChaDirector.main.transform.position - this.thisTransform.position, Vector3.up), this.thisTransform.forward);
            }
            else
            {
                this.reactLookAt_Weight.y = 0f;
            }
             // This runs every frame in LateUpdate, after animation, so it overrides the animated
             // head pose. A weight of 0 leaves the animated rotation unchanged.
             this.reactLookAt_NodeHead.rotation = Quaternion.Slerp(this.reactLookAt_NodeHead.rotation, this.reactLookAt_Quaternion, this.reactLookAt_Weight.x);
        }
    }

    private void FixedUpdate()
    {
        if (this.WalkAble)
        {
            if (this.isWalking)
            {
                // FixedUpdate recomputes the walk vector toward TargetMove on every physics step
                // and scales it by WalkSpeed. WalkLoop compares it with CurrentWalkDir to detect
                // overshoot.
                this.FixedWalkDir = this.transform.position.DirectionYto0(this.TargetMove) * this.WalkSpeed;
                // Gravity is added to y only after the scaling, so WalkSpeed never affects the
                // fall rate.
                this.FixedWalkDir.y += UnitDirector.gravityForce;
                this.unitController.Move(this.FixedWalkDir * Time.deltaTime);
            }
            else
            {
                // A standing NPC is still moved by gravity alone, which keeps the controller on
                // the ground.
                this.moveForce = Vector3.zero;
                this.moveForce.y += UnitDirector.gravityForce;
                this.unitController.Move(this.moveForce * Time.deltaTime);
            }
        }
    }

    private IEnumerator WalkLoop()
    {
        while (true)
        {
            if (this. isIdel)
            {
                yield return new WaitForSeconds(this.IdelTime);
                this.isIdel = false;
                this.isWalking = true;

                // The target is the waypoint after pointCurrent. pointCurrent is only advanced on
                // arrival, in WalkToIdel.
                this.TargetMove = this.WalkPoint[this.pointNext].position;
                this.myAnimation.CrossFade("Walk", 0.2f, PlayMode.StopAll);
                // The departure direction is stored so that later steps can be compared against
                // it.
                this.CurrentWalkDir = this.transform.position.DirectionYto0(this.TargetMove);
                this.CurrentQua = Quaternion.LookRotation(this.CurrentWalkDir, Vector3.up);
                // At speed 3 and a 0.02 s fixed step, lBlend grows by 0.06 per step, so the turn
                // ends after about 17 physics steps.
                this.StartCoroutine(this.BlendRotate(3, this.CurrentQua));
            }
            else if (this.isWalking)
            {
                yield return new WaitForFixedUpdate();
                // A dot product of zero or less means this step's direction no longer points the
                // way the NPC set off, so it has passed the target and stops.
                if (Vector3.Dot(this.FixedWalkDir, this.CurrentWalkDir) <= 0f)
                {
                    this.WalkToIdel();
                }
                else if (this.transform.position.DirectionYto0(this.TargetMove).sqrMagnitude <= 0.010000001f)
                {
                    // Second arrival test: the squared length of the DirectionYto0 vector is at
                    // most about 0.01.
                    this.WalkToIdel();
                }
            }
        }
    }

    /// <summary>
    /// Returns to the idle state so WalkLoop waits IdelTime before the next leg. pointCurrent
    /// advances with the same wrap as pointNext, which makes the next TargetMove the following
    /// waypoint.
    /// </summary>
    private void WalkToIdel()
    {
        this.isWalking = false;
        this.isIdel               = true;
        this.myAnimation.CrossFade("ActIdle", 0.35f, PlayMode.StopAll);
        this.pointCurrent         = this.pointCurrent + 1 >= this.WalkPoint.Count ? 0 : this.pointCurrent + 1;
    }

    /// <summary>
    /// Shared by every running BlendRotate; each new call resets it to 0.
    /// </summary>
    private float lBlend;
    private IEnumerator BlendRotate(float speed, Quaternion TargetRotate)
    {
        this.lBlend = 0;
        Quaternion lStartQua = this.transform.rotation;
        while (this.lBlend <= 1)
        {
            yield return new WaitForFixedUpdate();
            this.transform.rotation = Quaternion.Lerp(lStartQua, TargetRotate, this.lBlend);
            this.lBlend += Time.fixedDeltaTime * speed;
        }
    }

    /// <summary>
    /// Waits IdelTime, plays "ActRelax" for exactly its clip length, then fades back to "ActIdle"
    /// and repeats.
    /// </summary>
    private IEnumerator RelaxLoop()
    {
        while (true)
        {
            yield return new WaitForSeconds(this.IdelTime);
            this.myAnimation.CrossFade("ActRelax", 0.2f, PlayMode.StopAll);
            yield return new WaitForSeconds(this.myAnimation["ActRelax"].length);
            this.myAnimation.CrossFade("ActIdle", 0.2f, PlayMode.StopAll);
        }
    }

    public void createMinimapIcon(bool createPointer, bool createIcon)
    {
    }
}
