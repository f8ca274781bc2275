/*
 * Drives a follow camera that sits at a local offset under a parent pivot. Each FixedUpdate runs
 * updateCamera, which moves the pivot toward a reference position plus an offset that depends on
 * the Battle or Move display mode. It also eases the camera's local position and rotation toward
 * the distance and rotation values held in static "_Current" fields. LateUpdate adds a vertical
 * jitter from timed shakes and from registered shake fields, then pins the pivot's height outside
 * the lobby. Damage-view, Xceed and boss-cutscene coroutines override those fields, swap the
 * culling mask and reset UI groups for a while, then return the camera to SideScroll; firstBlend
 * makes the next update snap instead of ease.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("BlastBreaker/Camera/Control")]
public class CameraControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recent instance; the static helper visibleInViewport reaches the
    /// camera through it.
    /// </summary>
    public static CameraControl main;

    [HideInInspector]
    public Camera thisCamera;
    /// <summary>
    /// Cast to int to index the three-entry parameter arrays, whose rows are SideScroll,
    /// ComboCutscene, BossCutscene in that order; BossCutscene suspends following and shaking.
    /// </summary>
    public modes mode;

    public enum DisplayStageModes
    {
        Battle,
        Move,
    }

    /// <summary>
    /// Every layer except Nav and GUI, built in Start and restored whenever an Xceed or boss
    /// sequence has used xceedLayerMask.
    /// </summary>
    private static LayerMask defaultLayerMask;

    #region PUBLIC
    //PublicElement
    public Transform referenceNode;
    /**<summary> 카메라가 바라보는 타겟의 수평 위치를 참조노드에 따라 갱신하는 여부 </summary>*/
    public bool referenceNodeHorizontalPos = true;
    /**<summary> 카메라가 바라보는 타겟의 수직 위치를 참조노드에 따라 갱신하는 여부 </summary>*/
    public bool referenceNodeVerticalPos = true;

    /// <summary>
    /// Static anchor the pivot follows; seeded in Start, then overwritten axis by axis from
    /// referenceNode in updateCamera according to the two flags above.
    /// </summary>
    static private Vector3 referencePos = Vector3.zero;
    public static Transform targetNode;
    public bool followTargetEnabled = true;

    /// <summary>
    /// Start and the lobby offset pick a point between these by camera distance: InverseLerp(-8,
    /// -18, -14) = 0.6, so y = 0.60 + 0.6 × 0.30 = 0.78.
    /// </summary>
    static readonly Vector3 targetOffsetPosMin = new Vector3(0.0f, 0.60f, 0.0f);
    static readonly Vector3 targetOffsetPosMax = new Vector3(0.0f, 0.90f, 0.0f);

    /// <summary>
    /// SmoothDamp velocity state per axis; it must persist between calls, or the damping would
    /// restart from rest every step.
    /// </summary>
    public static Vector3 targetFollowVelocity = Vector3.zero;
    /// <summary>
    /// x and z follow with a 0.08 s smooth time, y with 0.16 s, so vertical motion settles about
    /// half as fast.
    /// </summary>
    private static float targetHorizontalFollowSmoothTime = 0.08f;
    private static float targetVerticalFollowSmoothTime = 0.16f;

    public static readonly float targetPitchOffset_Max = 15.0f;
    public static readonly float targetYawOffset_Max = 30.0f;
    static private Quaternion targetModeParam_Rotation_Current = Quaternion.identity;
    /// <summary>
    /// In SideScroll the pivot pitches down 6 degrees and turns toward that at speed 3, a quarter
    /// of the other rows' speed.
    /// </summary>
    static readonly Quaternion[] targetModeParam_Rotation_Set = new Quaternion[3]
    {
        Quaternion.Euler(6.0f, 0.0f, 0.0f),
        Quaternion.Euler(0.0f, 0.0f, 0.0f),
        Quaternion.Euler(0.0f, 0.0f, 0.0f),
    };
    /// <summary>
    /// The "_Current" values are what updateCamera actually reads; changeParameterByCameraMode and
    /// startOnDamageCameraView write them.
    /// </summary>
    static private float targetModeParam_RolSpeed_Current = 12.0f;
    static readonly float[] targetModeParam_RolSpeed_Set = new float[3]
    {
        3.0f,
        12.0f,
        12.0f,
    };

    static private float camModeParam_BlendSpeed_Current = 12.0f;
    static readonly float[] camModeParam_BlendSpeed_Set = new float[3]
    {
        12.0f,
        12.0f,
        12.0f,
    };
    static private float camModeParam_RolSpeed_Current = 12.0f;
    static readonly float[] camModeParam_RolSpeed_Set = new float[3]
    {
        12.0f,
        12.0f,
        12.0f,
    };

    /// <summary>
    /// Blending Parameters
    /// </summary>
    public static float camZoomRate = 1.0f;
    /// <summary>
    /// Camera local z behind the pivot. In SideScroll it is recomputed every update from
    /// camZoomRate between the near -8 and far -20 stored in the vector below: rate 0.5 gives -14.
    /// Values written by damage views therefore only last while mode is ComboCutscene.
    /// </summary>
    static private float camModeParam_Distance_Current = -14.0f;
    static readonly float[] camModeParam_Distance_Set = new float[3]
    {
        -14.0f,
        -14.0f,
        -14.0f,
    };
    /// <summary>
    /// 거리 설정 좌표 (x:현재 거리, y:Near거리, z:Far거리)
    /// </summary>
    public static Vector3 camModeParam_Distance_SideScroll_CurMinMax = new Vector3(-14.0f, -8.0f, -20.0f);
    /// <summary>
    /// Camera rotation relative to the pivot; both handled modes reset it to identity.
    /// </summary>
    static private Quaternion camModeParam_LocalRotation_Current = Quaternion.identity;

    #endregion

    /// <summary>
    /// Shake fields currently affecting the camera, filled by shakeFieldEnter and emptied by
    /// shakeFieldExit; LateUpdate applies only the strongest power.
    /// </summary>
    List<ShakeField> shakeFieldList = new List<ShakeField>();
    /// <summary>
    /// Flips every frame so the field shake alternates up and down.
    /// </summary>
    bool shakeFieldRandomToggle = false;
    /// <summary>
    /// When true, the next updateCamera snaps position and rotation instead of easing, then clears
    /// itself; the boss cutscene sets it again on exit.
    /// </summary>
    public bool firstBlend = true;
    bool shakeEfxEnabled;
    float shakePower = 1.0f;
    float shakeDuration;
    /// <summary>
    /// A Time.time deadline, so a timed shake does not run out while timeScale is 0.
    /// </summary>
    float shakeEfxEndTime;
    bool shakeEfxRandomToggle = true;

    #region Update Variables
    Vector3 clampReferenceNodePosition=Vector3.zero;
    Vector3 resultTargetPosition=Vector3.zero;
    Vector3 desTargetPosition=Vector3.zero;
    Vector3 cameraLocalPosition=Vector3.zero;
    Vector3 resCurrentTargetOffset=Vector3.zero;
    float resCurrentTargetOffset_DisRate = 0.0f;
    /// <summary>
    /// Selects the x-offset curve in getCurrentTargetOffset; change it through changeStageParameter
    /// so the matching start time is stamped.
    /// </summary>
    public DisplayStageModes stageDisplayMode= DisplayStageModes.Move;
    public float stageDisplayLimitDistanceFromCamera=0.0f;
    /// <summary>
    /// Battle: after 0.24 s the x offset eases from 1.8 to 1.0 over 0.96 s. Move: after 0.125 s it
    /// eases from 1.0 back to 1.8 over the same blend time.
    /// </summary>
    float stageDisplayModeBattle_StartTime = 0.0f;
    public static readonly float stageDisplayModeBattle_Delay = 0.24f;
    float stageDisplayModeMove_StartTime = 0.0f;
    public static readonly float stageDisplayModeMove_Delay = 0.125f;
    public static readonly float stageDisplayModeMove_BlendTime = 0.96f;
    #endregion

    #region WayPoing Paramters
    public static Vector3 waypointOrthogonal_Direction = Vector3.zero;
    #endregion

    #region FX Variables
    [HideInInspector]
    public Quaternion targetResultRotation= Quaternion.identity;
    public static Vector3 cameraBaseTargetAngle = Vector3.zero;
    public static Vector3 cameraResultTargetAngle = Vector3.zero;
    #endregion

    #region OnDamage Custom Camera Process
    /// <summary>
    /// Stamped when a damage view takes effect; updateCamera ends the view once Time.time passes
    /// this plus currentOnDamageCameraViewDuration.
    /// </summary>
    static float OnDamageCameraView_StartTime = 0.0f;
    Vector3 OnDamageCameraView_Position = Vector3.zero;
    Vector3 OnDamageCameraView_ResultTargetAngle = Vector3.zero;
    /// <summary>
    /// Static; clearOnDamageCameraView checks it for Xceed to start the background fade-out.
    /// </summary>
    public static OnDamageCameraViews currentOnDamageCameraView = OnDamageCameraViews.None;
    float currentOnDamageCameraViewDuration = 1.0f;
    bool OnDamageCameraView_CustomView;
    #endregion

    /// <summary>
    /// Forces distance -16 and a zero x offset, and suspends the damage-view timeout check.
    /// </summary>
    bool deadViewEnabled;

    /// <summary>
    /// The explicit values are not contiguous, so these are never used as array indices.
    /// </summary>
    public enum OnDamageCameraViews
    {
        None=0,
        HitFocus=1,
        BirdView=2,
        Overdrive=5,
        Xceed=10,
    }

    public enum modes
    {
        SideScroll,
        ComboCutscene,
        BossCutscene,
    }

    /// <summary>
    /// Assumes a parent transform, which Start takes as the pivot, and a Camera component on this
    /// object.
    /// </summary>
    void Awake()
    {
        main = this;
        transform.parent.name = "_01_Camera";
        thisCamera = GetComponent<Camera>();
    }

    #region ExceedBG
    /// <summary>
    /// Player, Character, Monster and Efx layers only, built in xceedBGInitialize; that call must
    /// come before exceedBG_Start or a boss cutscene, because both use this mask and
    /// xceedBG_Renderer.
    /// </summary>
    static LayerMask xceedLayerMask;
    public MeshRenderer xceedBG_Renderer;
    private bool xceedBG_Enabled = false;
    #endregion

    #region Boss Scene
    private MonDirector bossTarget;
    #endregion

    // Use this for initialization
    void Start()
    {
        // The parent is the pivot: the camera keeps a local z offset from it, so moving or turning
        // the parent orbits the camera.
        targetNode = transform.parent;

        // Clears the Nav and GUI bits from an all-ones mask.
        defaultLayerMask= ~((1 << LayerMask.NameToLayer("Nav")) | (1 << LayerMask.NameToLayer("GUI")));
        thisCamera.cullingMask = defaultLayerMask;

        if (referenceNode == null)
        {
            // With no reference node, the camera anchors wherever the pivot already is.
            referencePos = targetNode.position;
        }
        else
        {
            referencePos = referenceNode.position;
        }

        // Initial height uses the lobby's distance-based offset; at distance -14 the pivot sits
        // 0.78 above the anchor.
        targetNode.position = referencePos + VectorX.LerpV3(targetOffsetPosMin, targetOffsetPosMax, Mathf.InverseLerp(-8.0f, -18.0f, camModeParam_Distance_Current));
        targetNode.rotation = targetModeParam_Rotation_Set[(int)modes.SideScroll];

        targetModeParam_Rotation_Current = targetModeParam_Rotation_Set[(int)modes.SideScroll];
        targetModeParam_RolSpeed_Current = targetModeParam_RolSpeed_Set[(int)modes.SideScroll];
        thisCamera.fieldOfView = 12;

        thisCamera.nearClipPlane = 1.0f;
        thisCamera.farClipPlane = 360.0f;

        followTargetEnabled = true;
        // firstBlend is still true here, so this first call snaps into place.
        updateCamera();
    }

    void LateUpdate()
    {
        // Skipped during a boss cutscene, where the coroutine sets positions directly every frame.
        if (mode != modes.BossCutscene)
        {
            if (shakeEfxEnabled || shakeFieldList.Count > 0)
            {
                if (shakeFieldList.Count > 0)
                {
                    // Powers are not summed: fields reporting 0.1 and 0.3 move the camera by 0.3.
                    float maxShakePower = 0.0f;
                    for (int i = 0; i < shakeFieldList.Count; i++)
                    {
                        if (shakeFieldList[i] != null)
                        {
                            float tPower = shakeFieldList[i].getShakePower();

                            maxShakePower = Mathf.Max(maxShakePower, tPower);
                        }
                        else
                        {
                            // A destroyed field compares equal to null in Unity; it is removed and
                            // the loop ends for this frame, so the remaining fields count again
                            // next frame.
                            shakeFieldList.RemoveAt(i);
                            break;
                        }
                    }
                    // Added after updateCamera has placed the camera; the next update eases the
                    // local position back toward cameraLocalPosition, which turns the offset into
                    // a jitter.
                    transform.position += shakeFieldRandomToggle ? Vector3.up * maxShakePower : Vector3.down * maxShakePower;
                    shakeFieldRandomToggle = !shakeFieldRandomToggle;
                }

                if (shakeEfxEnabled)
                {
                    if (Time.time <= shakeEfxEndTime)
                    {
                        transform.position += new Vector3(0.0f, shakeEfxRandomToggle ? -shakePower : +shakePower, 0.0f);
                        shakeEfxRandomToggle = !shakeEfxRandomToggle;
                    }
                    else
                    {
                        shakeEfxEnabled = false;
                    }
                }
            }
        }

        if (!ClientManager.stayInLobby)
        {
            // Outside the lobby, the pivot's height is fixed at 0.65 every frame, overriding
            // whatever vertical follow updateCamera produced.
            targetNode.position = new Vector3(targetNode.position.x, 0.65f, targetNode.position.z);
            exceedBG_Update();
        }
    }

    /// <summary>
    /// The smoothing below uses Time.deltaTime, which inside FixedUpdate equals the fixed step.
    /// </summary>
    void FixedUpdate()
    {
        updateCamera();
    }

    public void updateCamera()
    {
        // Refreshes the current parameters from mode first, so the distance and speeds used below
        // reflect this step's zoom.
        changeParameterByCameraMode();
        if (followTargetEnabled && mode!= modes.BossCutscene)
        {
            if (referenceNode != null)
            {
                // In the lobby the anchor's x is clamped to [-15, 15]: a node at x = 20 is
                // followed only to 15.
                if (ClientManager.stayInLobby)
                {
                    clampReferenceNodePosition = referenceNode.position;

                    if (clampReferenceNodePosition.x < -15.0f)
                    {
                        clampReferenceNodePosition.x = -15.0f;
                    }
                    else if (clampReferenceNodePosition.x > 15.0f)
                    {
                        clampReferenceNodePosition.x = 15.0f;
                    }
                }
                else
                {
                    clampReferenceNodePosition = referenceNode.position;
                }

                // The two flags decide which axes of the anchor track the node; disabled axes keep
                // their last value.
                if (referenceNodeHorizontalPos)
                {
                    referencePos.x = clampReferenceNodePosition.x;
                    referencePos.z = clampReferenceNodePosition.z;
                }
                if (referenceNodeVerticalPos)
                {
                    referencePos.y = clampReferenceNodePosition.y;
                }
            }

            #region FX Params
            // Target Node Set Params
            resultTargetPosition = targetNode.position;
            // Target = anchor + offset: an anchor at (5, 0, 0) in fully blended Move mode gives
            // (6.8, 0.8, 0).
            desTargetPosition = referencePos + getCurrentTargetOffset();
            if (firstBlend)
            {
                resultTargetPosition.x = desTargetPosition.x;
            }
            else
            {
                if (ClientManager.stayInLobby)
                {
                    resultTargetPosition.x = Mathf.SmoothDamp(resultTargetPosition.x, desTargetPosition.x, ref targetFollowVelocity.x, targetHorizontalFollowSmoothTime);
                }
                else
                {
                    resultTargetPosition.x = Mathf.SmoothDamp(resultTargetPosition.x, desTargetPosition.x, ref targetFollowVelocity.x, targetHorizontalFollowSmoothTime);
                }
            }
            if (firstBlend)
            {
                resultTargetPosition.y = desTargetPosition.y;
            }
            else
            {
                resultTargetPosition.y = Mathf.SmoothDamp(resultTargetPosition.y, desTargetPosition.y, ref targetFollowVelocity.y, targetVerticalFollowSmoothTime);
            }
            if (firstBlend)
            {
                resultTargetPosition.z = desTargetPosition.z;
            }
            else
            {
                resultTargetPosition.z = Mathf.SmoothDamp(resultTargetPosition.z, desTargetPosition.z, ref targetFollowVelocity.z, targetHorizontalFollowSmoothTime);
            }
            // Skips the transform write when nothing changed.
            if (targetNode.position != resultTargetPosition)
            {
                targetNode.position = resultTargetPosition;
            }
            if (firstBlend)
            {
                targetNode.rotation = targetModeParam_Rotation_Current;
            }
            else
            {
                // Slerps by deltaTime × speed; with a 0.02 s step and speed 3, each step closes 6
                // % of the remaining angle.
                targetNode.rotation = Quaternion.Slerp(targetNode.rotation, targetModeParam_Rotation_Current, Time.deltaTime * targetModeParam_RolSpeed_Current);
            }
            #endregion
        }

        if (deadViewEnabled)
        {
            cameraLocalPosition.z = -16.0f;
        }
        else
        {
            cameraLocalPosition.z = camModeParam_Distance_Current;
            if (mode== modes.ComboCutscene)
            {
                // The timeout applies only in ComboCutscene; clearing returns mode to SideScroll.
                if ((Time.time - OnDamageCameraView_StartTime) > currentOnDamageCameraViewDuration)
                {
                    clearOnDamageCameraView();
                }
            }
        }
        if (transform.localPosition != cameraLocalPosition)
        {
            if (firstBlend)
            {
                transform.localPosition = cameraLocalPosition;
            }
            else
            {
                // The blend factor grows with the blend speed, so damage views that set speed 24
                // or 48 converge faster than SideScroll's 8.4 or 12.
                transform.localPosition = VectorX.LerpV3(transform.localPosition, cameraLocalPosition, MathX.SmoothStep(0.0f, 1.0f, Time.deltaTime * camModeParam_BlendSpeed_Current));
            }
        }

        if (firstBlend)
        {
            transform.localRotation = camModeParam_LocalRotation_Current;
        }
        else
        {
            transform.localRotation = Quaternion.Slerp(transform.localRotation, camModeParam_LocalRotation_Current, Time.deltaTime * camModeParam_RolSpeed_Current);
        }
        // Cleared only after position, rotation and local transform have all snapped once.
        firstBlend = false;
    }

    public Vector3 getCurrentTargetOffset()
    {
        if (ClientManager.stayInLobby)
        {
            // The lobby rate uses the camera's actual local z, not the target distance, so the
            // offset follows the eased zoom: at z = -18 it gives y = 0.90.
            resCurrentTargetOffset_DisRate = Mathf.InverseLerp(-8.0f, -18.0f, transform.localPosition.z);
            resCurrentTargetOffset = VectorX.LerpV3(targetOffsetPosMin, targetOffsetPosMax, resCurrentTargetOffset_DisRate);
            return resCurrentTargetOffset;
        }
        if (stageDisplayMode== DisplayStageModes.Battle)
        {
            #region Battle Mode
            if (deadViewEnabled)
            {
                // The dead view centres the target horizontally.
                resCurrentTargetOffset.x = (0.0f);
            }
            else
            {
                float tInterval = Time.time - stageDisplayModeBattle_StartTime;
                if (tInterval > stageDisplayModeBattle_Delay)
                {
                    if (tInterval < stageDisplayModeMove_BlendTime + stageDisplayModeBattle_Delay)
                    {
                        // Progress after the delay, normalised by the blend time: 0.72 s into
                        // Battle gives (0.72 - 0.24) / 0.96 = 0.5.
                        resCurrentTargetOffset.x = (MathX.SmoothStep(1.8f, 1.0f, (tInterval-stageDisplayModeBattle_Delay) / stageDisplayModeMove_BlendTime));
                    }
                    else
                    {
                        resCurrentTargetOffset.x = (1.0f);
                    }
                }
                else
                {
                    resCurrentTargetOffset.x = (1.8f);
                }
            }
            resCurrentTargetOffset.y = (0.8f);
            resCurrentTargetOffset.z=(0.0f);
            #endregion
        }
        else
        {
            #region Move Mode
            float tInterval = Time.time - stageDisplayModeMove_StartTime;
            if (tInterval > stageDisplayModeMove_Delay)
            {
                if (tInterval < stageDisplayModeMove_BlendTime + stageDisplayModeMove_Delay)
                {
                    resCurrentTargetOffset.x = (MathX.SmoothStep(1.0f, 1.8f, (tInterval - stageDisplayModeMove_Delay) / stageDisplayModeMove_BlendTime));
                }
                else
                {
                    resCurrentTargetOffset.x = (1.8f);
                }
            }
            else
            {
                resCurrentTargetOffset.x = (1.0f);
            }
            resCurrentTargetOffset.y = (0.8f);
            resCurrentTargetOffset.z = (0.0f);
            #endregion
        }
        // Vector3 is a struct, so callers get a copy of the cached field.
        return resCurrentTargetOffset;
    }

    /// <summary>
    /// Calling again with the same mode restarts that mode's delay and blend.
    /// </summary>
    public void changeStageParameter(DisplayStageModes newMode)
    {
        switch (newMode)
        {
            case DisplayStageModes.Battle:
                stageDisplayModeBattle_StartTime = Time.time;
                break;
            case DisplayStageModes.Move:
                stageDisplayModeMove_StartTime = Time.time;
                break;
            default:
                break;
        }
        stageDisplayMode = newMode;
    }

    /// <summary>
    /// SideScroll rebuilds distance, speeds and rotations from its table row every call.
    /// ComboCutscene resets only the camera's local rotation and speed, so the distance and pivot
    /// rotation set by a damage view survive. BossCutscene has no case and changes nothing.
    /// </summary>
    private void changeParameterByCameraMode()
    {
        switch (mode)
        {
            case modes.SideScroll:
                {
                    // camZoomRate 0 gives the near value -8 and 1 gives the far value -20.
                    camModeParam_Distance_SideScroll_CurMinMax.x = Mathf.Lerp(camModeParam_Distance_SideScroll_CurMinMax.y, camModeParam_Distance_SideScroll_CurMinMax.z, camZoomRate);
                    camModeParam_Distance_Current = camModeParam_Distance_SideScroll_CurMinMax.x;
                    if (ClientManager.stayInLobby)
                    {
                        camModeParam_BlendSpeed_Current = (camModeParam_BlendSpeed_Set[(int)mode]);
                    }
                    else
                    {
                        // In play, the SideScroll blend speed is 8.4 rather than the table's 12,
                        // so the camera eases more slowly than in the lobby.
                        camModeParam_BlendSpeed_Current = 8.4f;
                    }
                    camModeParam_LocalRotation_Current = Quaternion.identity;
                    camModeParam_RolSpeed_Current = (camModeParam_RolSpeed_Set[(int)mode]);
                    targetModeParam_Rotation_Current = (targetModeParam_Rotation_Set[(int)mode]);
                    targetModeParam_RolSpeed_Current = (targetModeParam_RolSpeed_Set[(int)mode]);
                }
                break;
            case modes.ComboCutscene:
                {
                    camModeParam_LocalRotation_Current = Quaternion.identity;
                    camModeParam_RolSpeed_Current = (camModeParam_RolSpeed_Set[(int)modes.ComboCutscene]);
                }
                break;
        }
    }

    /// <summary>
    /// A new call replaces any running timed shake rather than stacking with it.
    /// </summary>
    public void shakeEfxStart(float newShakePower, float newShakeDuration)
    {
        shakePower = newShakePower;
        shakeDuration = newShakeDuration;
        shakeEfxEndTime = Time.time + newShakeDuration;
        shakeEfxEnabled = true;
    }

    void shakeEfxUpdate()
    {

    }

    public void shakeFieldEnter(ShakeField enterShakeField)
    {
        // Duplicates are allowed; shakeFieldExit removes every entry for the same GameObject.
        shakeFieldList.Add(enterShakeField);
    }

    public void shakeFieldExit(ShakeField exitShakeField)
    {
        // !sf also drops destroyed fields; the others match by GameObject instance id.
        shakeFieldList.RemoveAll(sf => !sf ? true : sf.gameObject.GetInstanceID() == exitShakeField.gameObject.GetInstanceID());
    }

    public IEnumerator startOnDamageCameraView(OnDamageCameraViews viewMode, float duration)
    {
        // Has no effect during a boss cutscene apart from finishing immediately.
        if (mode != CameraControl.modes.BossCutscene)
        {
            currentOnDamageCameraView = viewMode;
            currentOnDamageCameraViewDuration = duration;
            switch (viewMode)
            {
                case OnDamageCameraViews.HitFocus:
                    camModeParam_Distance_Current = -13.0f;
                    camModeParam_BlendSpeed_Current = 24.0f;
                    targetModeParam_RolSpeed_Current = targetModeParam_RolSpeed_Set[(int)modes.ComboCutscene];
                    // Only x and y are replaced; updateCamera rewrites z each step, so this x/y
                    // framing lasts until clearOnDamageCameraView zeroes it.
                    cameraLocalPosition = new Vector3(-0.64f, -0.18f, cameraLocalPosition.z);
                    break;
                case OnDamageCameraViews.BirdView:
                    camModeParam_Distance_Current = -17.0f;
                    camModeParam_BlendSpeed_Current = 24.0f;
                    targetModeParam_Rotation_Current = Quaternion.Euler(8.0f, 0.0f, 0.0f);
                    targetModeParam_RolSpeed_Current = targetModeParam_RolSpeed_Set[(int)modes.ComboCutscene];
                    cameraLocalPosition = new Vector3(0.0f, 0.2f, cameraLocalPosition.z);
                    break;
                case OnDamageCameraViews.Overdrive:
                    UIPlay.main.cutInOpen(UIPlay.cutInModes.Overdrive);

                    camModeParam_Distance_Current = -14.0f;
                    camModeParam_BlendSpeed_Current = 48.0f;
                    targetModeParam_Rotation_Current = Quaternion.Euler(12.0f, 16.0f, 0.0f);
                    // The pivot rotation is set at once here, not slerped.
                    targetNode.rotation = targetModeParam_Rotation_Current;
                    targetModeParam_RolSpeed_Current = targetModeParam_RolSpeed_Set[(int)modes.ComboCutscene];
                    cameraLocalPosition = new Vector3(-0.68f, -0.25f, cameraLocalPosition.z);
                    break;
                case OnDamageCameraViews.Xceed:

                    camModeParam_Distance_Current = -11.0f;
                    camModeParam_BlendSpeed_Current = 48.0f;
                    targetModeParam_Rotation_Current = Quaternion.Euler(12.0f, 16.0f, 0.0f);
                    targetNode.rotation = targetModeParam_Rotation_Current;
                    targetModeParam_RolSpeed_Current = targetModeParam_RolSpeed_Set[(int)modes.ComboCutscene];
                    // Xceed snaps the camera immediately, and mode is switched early so SideScroll
                    // updates during the wait cannot overwrite the distance.
                    cameraLocalPosition = new Vector3(-1.2f, -0.1f, camModeParam_Distance_Current);
                    transform.localPosition = cameraLocalPosition;
                    mode = modes.ComboCutscene;

                    // Real time is used because the scaled clock stops once timeScale is 0; the
                    // 0.75 s window includes the 0.1 s scaled wait before the freeze.
                    float tOnDamageCameraView_StartTime = Time.realtimeSinceStartup;
                    yield return new WaitForSeconds(0.1f);

                    ChaDirector.main.actXceedStartEfx();
                    // With timeScale 0, FixedUpdate stops, so updateCamera holds the snapped
                    // framing while the effect and background play.
                    Time.timeScale = 0.0f;
                    exceedBG_Start();

                    while (Time.realtimeSinceStartup - tOnDamageCameraView_StartTime < 0.75f)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    UIPlay.main.cutInOpen(UIPlay.cutInModes.Xceed);
                    camModeParam_Distance_Current = -17.0f;
                    cameraLocalPosition = new Vector3(0.0f, 0.4f, camModeParam_Distance_Current);
                    transform.localPosition = cameraLocalPosition;
                    targetModeParam_Rotation_Current = Quaternion.Euler(20.0f, 20.0f, 0.0f);
                    targetNode.rotation = targetModeParam_Rotation_Current;
                    yield return new WaitForEndOfFrame();

                    // Time resumes after the second framing has been shown for one frame.
                    Time.timeScale = 1.0f;
                    break;
            }

            mode = modes.ComboCutscene;
            // Stamped after any Xceed sequence, so the view duration counts from when time
            // resumes.
            OnDamageCameraView_StartTime = Time.time;
        }
        yield break;
    }

    void clearOnDamageCameraView()
    {
        if (currentOnDamageCameraView== OnDamageCameraViews.Xceed)
        {
            // Started by name so that exceedBGClear can stop it by name.
            StartCoroutine("exceedBG_ClearProcess");
        }

        currentOnDamageCameraView = OnDamageCameraViews.None;
        mode = modes.SideScroll;
        // Clears the damage-view x/y offsets and keeps z for updateCamera to overwrite.
        cameraLocalPosition = new Vector3(0.0f, 0.0f, cameraLocalPosition.z);
        // Reapplies the SideScroll parameters at once instead of waiting for the next update.
        changeParameterByCameraMode();
    }

    /// <summary>
    /// Viewport x and y run 0 to 1 across the screen; a 0.1 offset accepts x from -0.1 to 1.1. z is
    /// the distance along the view direction, and anything farther than viewportDepth is rejected.
    /// </summary>
    public static bool visibleOnCamera(Camera cam, float viewportOffset, float viewportDepth, Vector3 worldPosition)
    {
        Vector3 vp = cam.WorldToViewportPoint(worldPosition);
        if (vp.z > viewportDepth)
        {
            return false;
        }
        if (vp.x < -viewportOffset)
        {
            return false;
        }
        if (vp.x > 1 + viewportOffset)
        {
            return false;
        }
        if (vp.y < -viewportOffset)
        {
            return false;
        }
        if (vp.y > 1 + viewportOffset)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns false when there is no main instance or camera; there is no depth test, and x and y
    /// have separate margins.
    /// </summary>
    public static bool visibleInViewport(Vector3 worldPosition, Vector2 offsetView)
    {
        if (main)
        {
            if (main.thisCamera)
            {
                Vector3 vp = main.thisCamera.WorldToViewportPoint(worldPosition);
                if (vp.x < -offsetView.x)
                {
                    return false;
                }
                if (vp.x > 1 + offsetView.x)
                {
                    return false;
                }
                if (vp.y < -offsetView.y)
                {
                    return false;
                }
                if (vp.y > 1 + offsetView.y)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// An unknown tag leaves the current reference node unchanged.
    /// </summary>
    public void setTarget(string targetTag)
    {
        if (Unit.timelineActors.ContainsKey(targetTag))
        {
            referenceNode = Unit.timelineActors[targetTag].transform;
        }
    }

    public void resetTarget()
    {
        // Falls back to the player character's transform when one exists; otherwise it keeps the
        // current node.
        if (ChaDirector.main != null)
        {
            referenceNode = ChaDirector.main.transform;
        }
    }

    public void StartDeadView()
    {
        // Stamps a new Battle start so the offset timing restarts with the dead view.
        changeStageParameter(DisplayStageModes.Battle);
        deadViewEnabled = true;
    }

    public void ClearDeadView()
    {
        // Restarting Battle here makes the x offset ease from 1.8 back to 1.0 after the 0.24 s
        // delay.
        changeStageParameter(DisplayStageModes.Battle);
        deadViewEnabled = false;
    }
    
    #region OnExceed 연출
    public void xceedBGInitialize()
    {
        xceedLayerMask = (1 << LayerMask.NameToLayer("Player")) | (1 << LayerMask.NameToLayer("Character")) | (1 << LayerMask.NameToLayer("Monster")) | (1 << LayerMask.NameToLayer("Efx"));
        // The prefab path includes the character type padded to four digits, and the method needs
        // ChaDirector.main to exist.
        GameObject tXceedBG = Instantiate(Resources.Load<GameObject>(string.Format("Efx/Skill/Character/Shared/Prefabs/objEfxSkill_S_XceedBG_{0:0000}", (int)ChaDirector.main.chaType)), Vector3.zero, Quaternion.identity) as GameObject;
        tXceedBG.transform.localScale = Vector3.one;
        xceedBG_Renderer = tXceedBG.transform.FindChild("BG").GetComponent<MeshRenderer>();
        // Created hidden; exceedBG_Start and the boss cutscene show it.
        xceedBG_Renderer.enabled = false;
        xceedBG_Enabled = false;

        xceedBG_Renderer.transform.parent.rotation = Quaternion.Euler(0.0f, -90.0f, 0.0f);
        xceedBG_Renderer.transform.parent.position = Vector3.zero;
    }

    /// <summary>
    /// Culls everything but the Xceed layers, moves the background to the character and resets the
    /// play UI groups, which the clear process later toggles back on.
    /// </summary>
    public void exceedBG_Start()
    {
        thisCamera.cullingMask = xceedLayerMask;
        xceedBG_Renderer.transform.parent.position = ChaDirector.main.thisTransform.position;
        xceedBG_Renderer.enabled = true;
        xceedBG_Enabled = true;

        UIPlay.main.xceedGroupControl.reset();

        UIX.groupPlayStatus.reset();
        UIX.groupPlayController.reset();
    }

    /// <summary>
    /// Fades the Xceed group in, swaps the mask back and hides the background while the screen is
    /// covered, restores the UI, then waits for the fade-out before disabling updates.
    /// </summary>
    IEnumerator exceedBG_ClearProcess()
    {
        UIPlay.main.xceedGroupControl.toggle(true);
        while (UIPlay.main.xceedGroupControl.fade.x<1.0f)
        {
            yield return new WaitForEndOfFrame();
        }
        thisCamera.cullingMask = defaultLayerMask;
        xceedBG_Renderer.enabled = false;

        UIX.groupPlayStatus.toggle(true);
        UIX.groupPlayController.toggle(true);

        UIPlay.main.xceedGroupControl.toggle(false);
        while (UIPlay.main.xceedGroupControl.fade.x>0.0f)
        {
            yield return new WaitForEndOfFrame();
        }

        UIPlay.main.xceedGroupControl.reset();
        xceedBG_Enabled = false;
    }

    void exceedBG_Update()
    {
        if (xceedBG_Enabled)
        {
            UIPlay.main.xceedGroupControl.update(UIPlay.main.xceedGroupCurve, 4.8f);
            // The shader time uses real time, so the background keeps animating while timeScale is
            // 0.
            xceedBG_Renderer.material.SetFloat(GameManager.shaPropId_Sec, Time.realtimeSinceStartup * 0.05f);
        }
    }

    /// <summary>
    /// Stops a fade-out mid-way without restoring the mask or renderer; callers set those
    /// themselves.
    /// </summary>
    public void exceedBGClear()
    {
        currentOnDamageCameraView = OnDamageCameraViews.None;
        StopCoroutine("exceedBG_ClearProcess");

        xceedBG_Enabled = false;
    }
    #endregion

    #region BossCutscene
    /// <summary>
    /// 보스 등장 연출을 시작합니다.
    /// </summary>
    /// <param name="boss">타겟이 되는 보스</param>
    /// <param name="duration">지속 시간</param>
    public IEnumerator startBossCutscene(MonDirector boss, float duration)
    {
        // A null lookup falls back to a fixed framing inside the loop.
        DataBaseMonster tDataBase = DataBase.AccessData<DataBaseMonster>(boss.MonId);
        StopCoroutine("startOnDamageCameraView");
        // Ending the damage view may start the Xceed fade-out, which exceedBGClear below stops
        // again.
        clearOnDamageCameraView();

        // BossCutscene turns off following and shaking, so only this loop moves the camera.
        mode = modes.BossCutscene;

        exceedBGClear();
        UIX.groupMissionDamageEfxSoft.reset();
        UIX.groupMissionDamageEfxHard.reset();
        thisCamera.cullingMask = xceedLayerMask;
        xceedBG_Renderer.transform.parent.position = boss.thisTransform.position;
        xceedBG_Renderer.enabled = true;
        xceedBG_Enabled = true;


        UIPlay.main.xceedGroupControl.reset();

        UIX.groupPlayStatus.reset();
        UIX.groupPlayController.reset();
        UIPlay.main.battleInfoGroupControl.reset();
        UIX.groupPlayProgress.reset();

        bossTarget = boss;

        // Real time keeps the duration the same at any timeScale.
        float tEndTime = Time.realtimeSinceStartup + duration;
        while (Time.realtimeSinceStartup <= tEndTime)
        {
            // The pivot is locked to the boss at height 0.65 every frame.
            targetNode.position = new Vector3(bossTarget.thisTransform.position.x, 0.65f, bossTarget.thisTransform.position.z);
            if (tDataBase!= null)
            {
                targetNode.rotation = Quaternion.Euler(tDataBase.Behav_Base.cameraRot);
                transform.localPosition = tDataBase.Behav_Base.cameraPos;
            }
            else
            {
                targetNode.rotation = Quaternion.Euler(6.0f, 0.0f, 0.0f);
                transform.localPosition = new Vector3(0.0f, 0.2f, -13.0f);
            }
            yield return new WaitForEndOfFrame();
        }

        mode = modes.SideScroll;
        changeParameterByCameraMode();
        // The next updateCamera snaps to the SideScroll framing; waiting for a fixed step lets
        // that happen before the mask and UI are restored.
        firstBlend = true;
        yield return new WaitForFixedUpdate();

        thisCamera.cullingMask = defaultLayerMask;
        xceedBG_Renderer.enabled = false;
        xceedBG_Enabled = false;

        UIX.groupPlayStatus.toggle(true);
        UIX.groupPlayController.toggle(true);
        UIPlay.main.battleInfoGroupControl.toggle(true);
        UIX.groupPlayProgress.toggle(true);
    }
    #endregion
}
