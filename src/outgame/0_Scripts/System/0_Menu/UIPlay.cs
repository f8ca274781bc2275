/*
 * Drives the battle screen: every frame Update calls a fixed list of per-panel update methods,
 * which read shared battle state from DataManager, ClientManager and ChaDirector and turn it into
 * gauge widths, fades, positions and colours. Player input comes in through the public methods for
 * movement, attack, overdrive, skills, items, blocking, continue, reward and shop. These methods
 * check the same lock flags, change that shared state or ask ChaDirector for actions, and open
 * panels whose animation the matching update method then plays. Most animations keep a Vector2
 * whose y is set as the goal and whose x is read back after a MathX fade call each frame. Panels
 * that must keep moving while Time.timeScale is 0 (cut-in, pause, shop, reward, warning) run on
 * unscaled or real time. Several coroutines also change timeScale themselves, so the order in
 * which they start and finish decides whether the game is frozen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPlay : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other scripts can reach the battle screen through UIPlay.main; if a
    /// second instance wakes, it replaces the first here.
    /// </summary>
    public static UIPlay main;

    /// <summary>
    /// Set to true in Awake and again by Lock. While it is true, chaMove returns at once, and
    /// chkMove and chkInputAttack report false, so neither movement nor attack input reaches the
    /// character.
    /// </summary>
    [HideInInspector]
    public bool                     locking;

    public Canvas mainCanvas;

    /// <summary>
    /// Shared curve for the boss info, pause, shop, reward, wave report and connecting panels, so
    /// all of them ease in and out the same way.
    /// </summary>
    public AnimationCurve           globalPanelFadeCurve                    = new AnimationCurve();

    // ----------------------------
    // Status

    public CanvasGroup              groupStatus;

    public Text                     textHUD_Time;

    public Text                     textHUD_HitCount;
    private RectTransform           textHUD_HitCount_Rect;
    /// <summary>
    /// Scratch values reused every frame, so infoUpdate can write anchoredPosition and localScale
    /// without allocating new structs.
    /// </summary>
    private Vector2                 textHUD_HitCount_TempPos                = Vector2.zero;
    private Vector3                 textHUD_HitCount_Scale                  = Vector3.one;
    /// <summary>
    /// Reset to x 0, y 1 on each new hit. The curve value of x then drives the slide-in and the
    /// stretch of the hit counter, so every hit replays the pop from the start.
    /// </summary>
    private Vector2                 imageHUD_HitCountFade                   = Vector2.zero;

    public Image                    imageHUD_Hits;
    public Image                    imageHUD_HitLevel;
    public Sprite[]                     imageHUD_HitLevelSprites                = new Sprite[0];
    private Vector2                 imageHUD_HitLevelFade                   = Vector2.zero;
    public Image                    imageHUD_HitFlare;
    public Image                    imageHUD_HitHilight;
    private Vector2                 imageHUD_HitFlareFade                   = Vector2.zero;
    /// <summary>
    /// Both entries are the same blue; only the alpha differs, so lerping between them by
    /// imageHUD_HitHilightFade.x fades the highlight in and out without any shift in hue.
    /// </summary>
    private readonly Color[]        imageHUD_HitHilightColor                = new Color[] { new Color(0.00000f, 0.50000f, 1.00000f, 0.00000f), new Color(0.00000f, 0.50000f, 1.00000f, 1.00000f) };
    private Vector2                 imageHUD_HitHilightFade                 = Vector2.zero;
    public AnimationCurve           imageHUD_HitLevelFadeCurve              = new AnimationCurve();

    public AnimationCurve           buttonActionCurve                       = new AnimationCurve();
    private readonly Vector3[]      act_HilightScaleMinMax                  = new Vector3[] { new Vector3(2.00000f, 2.00000f, 2.00000f), new Vector3(1.20000f, 1.20000f, 1.20000f) };
    /// <summary>
    /// Lerped by imageHUD_HitFlareFade.x: at 1 the flare is opaque white and at 0 it is fully
    /// transparent white.
    /// </summary>
    private readonly Color[]        act_HilightColorBlend                   = new Color[] { new Color(1.00000f, 1.00000f, 1.00000f, 0.00000f), new Color(1.00000f, 1.00000f, 1.00000f, 1.00000f) };

    public AnimationCurve           buttonCommandCurve                      = new AnimationCurve();
    public AnimationCurve           buttonCommandCurveActive                = new AnimationCurve();

    private Color                   imageCmd_EfxColor                       = Color.white;

    // ----------------------------
    // abEvent_Mission

    public CanvasGroup              eventMissionStart;
    public CanvasGroup              eventMissionComplete;
    public CanvasGroup              eventBattleStart;
    public CanvasGroup              eventBattleEnd;
    public CanvasGroup              eventMissionBG;
    public Image                    eventMissionBGImage;

    public AnimationCurve           eventMissionFadeCurve                   = new AnimationCurve();
    public AnimationCurve           eventMissionMoveCurve                   = new AnimationCurve();
    public AnimationCurve           eventMissionBGFadeCurve                 = new AnimationCurve();
    public AnimationCurve           eventMissionBGScaleCurve                = new AnimationCurve();

    // ----------------------------
    // Progress

    public CanvasGroup              groupProgress;

    public bool                     autoAttack                              = true;

    public Image                    dangerImage;
    public CanvasRenderer           dangerGlow;
    public AnimationCurve           dangerCurve                             = new AnimationCurve();
    public AnimationCurve           dangerCurveVertical                     = new AnimationCurve();
    /// <summary>
    /// Drives the danger banner. dangerUpdate reads its fade.x for the banner scale and for the
    /// alpha of the red glow.
    /// </summary>
    private UIX.ButtonControl       dangerImageControl                      = new UIX.ButtonControl();


    // ----------------------------
    // Controller

    public CanvasGroup              groupController;

    // ----------------------------
    // Info

    public Image                    infoAvatar;
    public Sprite[]                 infoAvatarSprite;

    private Vector2                 infoRect_TempPos                        = Vector2.zero;

    public RectTransform            infoHPGaugeRoot;
    public float                    infoHPShakeEndTime;

    public Text                     infoHP_Txt;
    public Image                    infoHP_Gauge;
    private RectTransform           infoHP_Gauge_Rect;
    private float                   infoHP_Rate                             = 1.00000f;
    /// <summary>
    /// y is the target width (220 px at full HP) and x is the width actually drawn.
    /// MathX.FadeBetweenSmooth eases x toward y, so a hit shrinks the bar over several frames
    /// instead of snapping it.
    /// </summary>
    private Vector2                 infoHP_GaugeWidth                       = new Vector2(220.00000f, 220.00000f);
    /// <summary>
    /// Index 0 is used while HP is above 20% of the maximum, index 1 at or below it.
    /// </summary>
    private Color[]                 infoHP_GaugeColor                       = new Color[] { Color.green, Color.red };

    /// <summary>
    /// Scratch fields for infoTimeContent, kept as members so the time string can be built every
    /// frame without extra locals.
    /// </summary>
    private int                     infoTimeRawSeconds;
    private int                     infoTimeResultSeconds;
    private int                     TimeResultMinutes;

    /// <summary>
    /// Last hit level and hit count seen by infoUpdate. Their "Current" partners hold this frame's
    /// values, and effects fire only when the two differ.
    /// </summary>
    private int                     infoHitLevel                            = 0;
    private int                     infoHitLevelCurrent;
    private int                     infoHitCount                            = 0;
    private int                     infoHitCountCurrent;
    private float                   infoHitCountFade                        = 0.00000f;

    public CanvasGroup              battleInfoGroup;
    public UIX.CanvasGroupControl   battleInfoGroupControl                  = new UIX.CanvasGroupControl();
    public Text[]                   battleInfoTexts;
    public RectTransform[]          battleInfoRects;

    public CanvasGroup              battleInfoBossGaugeGroup;
    public UIX.CanvasGroupControl   battleInfoBossGaugeGroupControl         = new UIX.CanvasGroupControl();

    private Vector2                 battleInfoRect_TempPos                  = Vector2.zero;
    public float                    battleInfoBossGaugeShakeEndTime;

    public Image[]                  infoProgress_Gauge;
    private float                   battleBossHP_Rate                       = 1.00000f;
    /// <summary>
    /// Same scheme as infoHP_GaugeWidth, but 360 px wide: y is the boss HP target and x the
    /// trailing width shown on the second boss bar.
    /// </summary>
    private Vector2                 battleBossHP_GaugeWidth                 = new Vector2(360.00000f, 360.00000f);

    private DataStateMonster        battleBossHPState;

    // ----------------------------
    // Booster

    public Sprite[]                 boosterInfoIcons;
    public UIElementCollector[]     boosterInfoObjects;

    // ----------------------------
    // Auto Play

    public static bool              autoPlayEnabled                         = false;

    public Image                    autoPlayIconImage;
    public Sprite[]                 autoPlayIcon;

    // ----------------------------
    // Input

    private bool                    chaMoveProcess                          = false;
    private bool                    chaDodgeActivate                        = false;
    private InputTouchTracker       chaDodgeInput                           = new InputTouchTracker(0);

    /// <summary>
    /// monDetectRange holds the nearest distance used by moveUpdate, monDetectLastTime is when the
    /// last scan ran, and monDetectRangeLast is the cached result returned between scans.
    /// </summary>
    private float                   monDetectRange                          = Mathf.Infinity;
    private float                   monDetectLastTime                       = 0.00000f;
    private float                   monDetectRangeLast                      = 0.00000f;

    /// <summary>
    /// Which entry of the character's attack combo list the next plain attack starts with;
    /// inputAttackChangePattern advances it and wraps it to 0.
    /// </summary>
    private int                     inputAttack_StartPatternIndex           = 0;
    /// <summary>
    /// Serial number of the action that last had a chain queued. Comparing it with
    /// ChaDirector.main.actCurrent_SerialNumber lets inputAutoUpdate queue at most one chain per
    /// action.
    /// </summary>
    private int                     inputAttack_ChainApplySerialNumber      = -1;
    /// <summary>
    /// Counts attack presses made while an action is still playing, so a press that could not start
    /// an attack can still queue the next chain once the chain window opens.
    /// </summary>
    private int                     inputAttack_PressStock                  = 0;

    private int                     inputOverdrive_StartPatternIndex        = 0;

    public Animator                 inputOverdriveGaugeEfxAnimator;
    /// <summary>
    /// Overdrive gauge count shown last frame; a change plays the Add or Remove animation and
    /// restarts the number's pop.
    /// </summary>
    private int                     inputOverdriveGaugeCurrent              = 0;
    public Text                     inputOverdriveGaugeText;
    public RectTransform            inputOverdriveGaugeTextRect;
    private Vector2                 inputOverdriveGaugeTextFade             = Vector2.zero;
    public AnimationCurve           inputOverdriveGaugeTextCurve            = new AnimationCurve();
    public Image[]                  inputOverdriveGaugeImages;
    /// <summary>
    /// y is overdrive points divided by the maximum, and x is the smoothed value written to both
    /// gauge images' fillAmount.
    /// </summary>
    private Vector2                 inputOverdriveGaugeBlend                = Vector2.zero;

    // ----------------------------
    // Skills

    public CanvasGroup[]            cooldownReadyGroups;

    public Image[]                  skillIcon;

    public Image[]                  skillCooldown_Gauge;
    public CanvasRenderer[]         skillCooldown_GaugeRenderer;
    public Text[]                   skillCooldown_Text;
    /// <summary>
    /// Per skill slot: 0 while cooling down, 1 once the Ready animation has played. The animation
    /// therefore fires once per cooldown and not on every frame after it ends.
    /// </summary>
    private int[]                   skillCooldown_State                     = new int[2];
    public Animator[]               skillReadyEfxAnimator;

    private int                     skillMercCooldown_State                 = 0;

    public Image                    skillMercButtonImage;
    public Image                    skillMercCooldown_Gauge;
    public CanvasRenderer           skillMercCooldown_GaugeRenderer;
    public Text                     skillMercCooldown_Text;
    public Animator                 skillMercReadyEfxAnimator;

    // ----------------------------
    // Items

    public Image                    itemIcon;
    public Text                     itemQuantity;
    public Image                    itemCooldown_Gauge;
    public CanvasRenderer           itemCooldown_GaugeRenderer;
    public Text                     itemCooldown_Text;
    private int                     itemCooldown_State                      = 0;
    public Animator                 itemReadyEfxAnimator;

    /// <summary>
    /// Scratch value for the HP an instant heal item restores, computed in chaItemInput.
    /// </summary>
    private int                     chaItemHeal                             = 0;

    // ----------------------------
    // Cut In

    public enum cutInModes
    {
        Overdrive,
        Xceed
    }

    private cutInModes              cutInMode                               = 0;

    public CanvasGroup              cutInGroup;
    public UIX.CanvasGroupControl   cutInGroupControl                       = new UIX.CanvasGroupControl();
    public AnimationCurve           cutInGroupControlCurve                  = new AnimationCurve();
    /// <summary>
    /// Fade speed passed to the cut-in group's update, and the time the fully open cut-in is held
    /// before cutInOpenProgress closes it.
    /// </summary>
    private readonly float          cutInGroupControlCurveSpeed             = 6.40000f;
    private readonly float          cutInGroupControlDuration               = 0.70000f;
    public RectTransform            cutInGroupRect;
    public AnimationCurve           cutInGroupYScaleCurve                   = new AnimationCurve();
    public RectTransform            cutInAvatarRect;
    public RectTransform            cutInAvatarSubRect;
    private Vector2                 cutInAvatarMoveFade                     = Vector2.zero;
    private Vector2                 cutInAvatarScaleFade                    = Vector2.zero;
    /// <summary>
    /// cutInOpenProgress subtracts 0.1 from this delay, so the background splash starts about 0.025
    /// s after the group opens; the avatar follows 0.1 s after that.
    /// </summary>
    private readonly float          cutInAvatarMoveDelay                    = 0.12500f;
    private readonly float          cutInAvatarMoveSpeed                    = 0.84000f;
    private readonly float          cutInAvatarScaleSpeed                   = 1.00000f;
    public AnimationCurve           cutInAvatarMoveCurve                    = new AnimationCurve();
    public AnimationCurve           cutInAvatarScaleCurve                   = new AnimationCurve();
    public Sprite[]                 cutInSprites;
    public Image[]                  cutInImages;
    public RectTransform[]          cutInOverdriveLabelRects;
    private Vector2                 cutInBGSplashFade                       = Vector2.zero;
    private readonly float          cutInBGSplashSpeed                      = 1.20000f;
    public RectTransform            cutInBGSplashRect;
    public AnimationCurve           cutInBGSplashMoveCurve                  = new AnimationCurve();

    /// <summary>
    /// Scratch position reused by cutInUpdate for the avatar, the splash and the label, one after
    /// another within the same frame.
    /// </summary>
    private Vector2                 cutInAnchorPos                          = Vector2.zero;
    private Vector3                 cutInGroupScale                         = Vector3.one;

    // -----------------------------
    // Danger

    private Color[]                 dangerGlowColor                         = new Color[] { new Color(0.50000f, 0.00000f, 0.00000f, 0.00000f), new Color(1.00000f, 0.00000f, 0.00000f, 1.00000f) };
    private Vector3                 danger_TempScale                        = Vector3.one;

    private Vector2                 waveNotice_TempPos                      = Vector2.zero;
    private Color                   waveNotice_TempColor                    = new Color(1.00000f, 0.00000f, 0.00000f, 0.00000f);

    public CanvasGroup              enemyStrongerGroup;

    // -----------------------------
    // Damage Charge

    public CanvasGroup              dmgChargeGroup;
    private UIX.CanvasGroupControl  dmgChargeGroupControl                   = new UIX.CanvasGroupControl();
    public AnimationCurve           dmgChargeGroupCurve                     = new AnimationCurve();

    public RectTransform            dmgChargeRootRect;
    private Vector2                 dmgChargeRootRectFade                   = new Vector2(1.00000f, 1.00000f);
    public AnimationCurve           dmgChargeRootRectCurve                  = new AnimationCurve();

    public Text                     dmgChargeText;
    private Vector2                 dmgChargeTextFade                       = Vector2.zero;
    private Color[]                 dmgChargeTextColors                     = new Color[] { Color.white, new Color(1.00000f, 0.78431f, 0.43137f, 1.00000f) };
    public RectTransform            dmgChargeTextRect;
    public RectTransform            dmgChargeLabelRect;

    public CanvasGroup              dmgChargeEfxGroup;
    public RectTransform            dmgChargeEfxRect;
    private Vector2                 dmgChargeEfxGroupFade                   = Vector2.zero;

    public CanvasRenderer           dmgChargeBGRenderer;

    public CanvasGroup              dmgChargeGaugeGroup;
    public Image[]                  dmgChargeGauge;
    /// <summary>
    /// One fade pair per charge gauge segment, sized to match dmgChargeGauge in Start, so Start
    /// must run before dmgChargeOpen or dmgChargeUpdate touch it.
    /// </summary>
    private Vector2[]               dmgChargeGaugeFade;
    /// <summary>
    /// Number of segments usable in the current charge window, set by dmgChargeOpen; segments past
    /// it stay clear.
    /// </summary>
    private int                     dmgChargeMaxStack;
    private readonly Color[]        dmgChargeGaugeColors                    = new Color[] { Color.red, new Color(1.00392f, 0.92549f, 0.79607f, 1.00000f) };
    private Vector2                 dmgChargeRectPositionTemp               = Vector2.zero;
    private Color                   dmgChargeGaugeCurrentColor              = Color.white;
    public AnimationCurve           dmgChargeGaugePositionCurve             = new AnimationCurve();

    /// <summary>
    /// Length in seconds of a damage charge window, measured from dmgChargeTime.x.
    /// </summary>
    private readonly float          dmgChargeTimeDuration                   = 1.80000f;
    public RectTransform            dmgChargeTimeGaugeRect;
    /// <summary>
    /// x is the time the charge window opened and y the time it ends (x plus 1.8 s); dmgChargeAdd
    /// refuses presses after y.
    /// </summary>
    private Vector2                 dmgChargeTime                           = Vector2.zero;
    /// <summary>
    /// Start and end x of the sliding time marker. For 12 stacks it runs from -10 + 12 × -25 = -310
    /// to -10.
    /// </summary>
    private Vector2                 dmgChargeTimeGaugePositionMinMax        = Vector2.zero;
    private float                   dmgChargeTimeGaugeRate;
    /// <summary>
    /// Set by dmgChargeCloseDelay so that dmgChargeUpdate, which keeps detecting the end condition
    /// every frame, starts the close coroutine only once per window.
    /// </summary>
    private bool                    dmgChargeClosing                        = false;

    public AnimationCurve           dmgChargeSummaryFadeCurve               = new AnimationCurve();
    private Vector2                 dmgChargeSummaryTextFade                = Vector2.zero;
    private Vector2                 dmgChargeSummaryGaugeFade               = Vector2.one;

    /// <summary>
    /// Stack number whose segment is still playing its slide-in. When that segment lands, the
    /// percent text and impact effects update and this value returns to -1.
    /// </summary>
    private int                     dmgChargeImpactEfxStack                 = -1;

    // -----------------------------
    // Damage Effects

    public CanvasGroup[]            groupDamageEfx;
    public RectTransform[]          groupDamageEfx_Rect;

    public AnimationCurve           groupDamageEfxCurve                     = new AnimationCurve();
    /// <summary>
    /// Time of the last hard (index 0) and soft (index 1) damage effect; each trigger ignores calls
    /// within 0.125 s of its previous one.
    /// </summary>
    private float[]                 damageEfxLastTime                       = new float[2];
    /// <summary>
    /// True while dmgEfxHardFrameFreeze is running, so overlapping hard hits cannot stack freezes
    /// or restore timeScale early.
    /// </summary>
    private bool                    dmgEfxHardFrameFreezeProcessing         = false;

    public AnimationCurve           groupVictoryEfxCurve                    = new AnimationCurve();

    // -----------------------------
    // Events

    private Vector2                 missionEvent_TempPos                    = Vector2.zero;

    // ----------------------------
    // Story

    public CanvasGroup              storyGroup;
    public AnimationCurve           storyGroupCurve                         = new AnimationCurve();
    public Image                    storyContent_Panel;
    public Text                     storyTitle_Text;
    public Text                     storyContent_Text;
    public Image                    storyNextIcon;
    public Image                    storySprite;
    public RectTransform            storySpriteRoot;

    private DataBaseStory           storyData;
    /// <summary>
    /// Index of the dialogue step shown, or -1 before the first step appears. Titles and contents
    /// are resolved once in storyStart, and each flag marks whether that step has been tapped past.
    /// </summary>
    private int                     storyStep_Current;
    private string[]                storyStep_Title;
    private string[]                storyStep_Content;
    private bool[]                  storyStep_Flags;

    private readonly Color[]        storyContentColorFade                   = new Color[] { new Color(1.00000f, 1.00000f, 1.00000f, 0.00000f), new Color(1.00000f, 1.00000f, 1.00000f, 1.00000f) };
    /// <summary>
    /// Starts at one so text is fully shown; each new step sets x to 0 to fade its text in again.
    /// </summary>
    private Vector2                 storyContentFade                        = Vector2.one;
    private Vector2                 storySpriteFade                         = Vector2.zero;

    /// <summary>
    /// Sprite id on screen, or -1 if there is none; a step that reuses it skips reloading and
    /// refading the sprite.
    /// </summary>
    private int                     storyLastSpriteId                       = -1;

    public AnimationCurve           storyAlertCurve                         = new AnimationCurve();
    private Vector2                 storyAlertFade                          = Vector2.one;
    public AnimationCurve          storyShakeCurve                          = new AnimationCurve();
    private Vector2                 storyShakeFade                          = Vector2.one;

    public Image                    storyBGImage;
    /// <summary>
    /// Index 0 is the previous step's background colour and index 1 the current one; storyBGFade.x
    /// blends from the first to the second.
    /// </summary>
    private Color[]                 storyBGColor                            = new Color[] { Color.clear, Color.clear };
    private Vector2                 storyBGFade                             = Vector2.one;

    // -----------------------------
    // Story Panel

    private Vector2                 storyPanel_TempPos                      = Vector2.zero;

    // -----------------------------
    // Pause

    public CanvasGroup              pauseGroup;
    private UIX.CanvasGroupControl  pauseGroupControl                       = new UIX.CanvasGroupControl();
    public GameObject[]             pauseObjects;
    public Text[]                   pauseTexts;

    // ----------------------------
    // Game Over and Continue

    public AnimationCurve           gameoverFadeCurve                       = new AnimationCurve();
    public CanvasGroup              gameoverGroup;
    private UIX.CanvasGroupControl  gameoverGroupControl                    = new UIX.CanvasGroupControl();

    public CanvasGroup              continueGroup;
    private UIX.CanvasGroupControl  continueGroupControl                    = new UIX.CanvasGroupControl();
    public Text[]                   continueValue;
    public Image[]                  continueImages;
    /// <summary>
    /// continueGroupEnabled blocks movement and attack input while the continue screen is up.
    /// continueScreenProcessing lets a late timer in continueTrigger see that the screen has been
    /// closed. continueProcessing stops a second continue request while one is pending.
    /// </summary>
    private bool                    continueGroupEnabled                    = false;
    private bool                    continueScreenProcessing                = false;
    private bool                    continueProcessing                      = false;

    // ----------------------------
    // Beru Shop

    public CanvasGroup              shopMenuGroup;
    public UIX.CanvasGroupControl   shopMenuGroupControl                    = new UIX.CanvasGroupControl();
    public Text[]                   shopMenuText;
    public AnimationCurve           tabGroup_FadeCurve                      = new AnimationCurve();

    public GameObject               shopObject;
    public RectTransform[]          shopRootNodes;

    [HideInInspector]
    public UICustomize.MenuTabControl   shopTabControl;
    public CanvasGroup                  shopTabMenuGroup;
    public Image[]                      shopTabMenuSelected;
    [HideInInspector]
    public int                          shopTabIndex;

    // -----------------------------
    // Warning

    public CanvasGroup              warnGroup;
    public RectTransform[]          warnTextRect;
    public AnimationCurve           warnCurve                               = new AnimationCurve();
    private float                   warnUpdateLastTime                      = 0.00000f;
    private float                   warnStartTime                           = 0.00000f;

    // -----------------------------
    // Wave Report

    public CanvasGroup              waveReportGroup;
    private UIX.CanvasGroupControl  waveReportGroupControl                  = new UIX.CanvasGroupControl();
    public Text[]                   waveReportTexts;
    public GameObject[]             waveReportObjects;
    public RectTransform[]          waveReportRects;
    public CanvasRenderer[]         waveReportRenderers;
    private Vector2                 waveReportTempPosition                  = Vector2.zero;

    // ------------------------------
    // Reward

    private bool                    rewardButtonEnabled                     = true;

    public CanvasGroup              rewardGroup;
    private UIX.CanvasGroupControl  rewardGroupControl                      = new UIX.CanvasGroupControl();

    public Text[]                   rewardText;
    public UnityEngine.UI.RawImage[]    rewardImages;
    public GameObject[]             rewardObjects;
    public Animator[]               rewardEfxAnimator;

    // ------------------------------
    // Notice

    public enum ShareMethods
    {
        None,
        Facebook
    }

    public CanvasGroup              noticeCanvasGroup;
    public AnimationCurve           noticeCanvasGroupCurve = new AnimationCurve();
    private UIX.CanvasGroupControl  noticeCanvasGroupControl = new UIX.CanvasGroupControl();
    public Text                     noticeText;
    /// <summary>
    /// Time the current notice opened; noticeUpdate closes it 1 s later in scaled time.
    /// </summary>
    private float                   noticeStartTime = 0.00000f;

    // ------------------------------
    // Xceed

    public CanvasGroup              xceedGroup;
    public UIX.CanvasGroupControl   xceedGroupControl                       = new UIX.CanvasGroupControl();
    public AnimationCurve           xceedGroupCurve                         = new AnimationCurve();

    // ------------------------------
    // Connecting

    private int                     hudConnectingTaskID                     = -1;
    /// <summary>
    /// hudConnectingTaskID is the task that opened the connecting overlay (-1 for none); this flag
    /// says whether connectUpdate should keep checking the delay and the timeout.
    /// </summary>
    private bool                    hudConnectingEnabled                    = false;
    public GameObject               hudConnectingBlock;
    public CanvasGroup              hudConnecting;
    public UIX.CanvasGroupControl   hudConnectingControl                    = new UIX.CanvasGroupControl();
    private float                   hudConnectingStartTime                  = 0.00000f;
    /// <summary>
    /// After this many seconds connectUpdate force-closes the overlay even if no connectEnd
    /// arrived.
    /// </summary>
    private float                   hudConnectingTimeout                    = 12.00000f;

    // ******************************************
    // Main Panel Functions

    // ------------------------------------------
    // Initialization

    private void Awake()
    {
        // Assigned before anything else, so code run by GameManager.Initialize or by other Awake
        // and Start calls can already use UIPlay.main.
        main = this;

        GameManager.Initialize();

        // Input starts locked, so nothing can move the character or attack before the battle
        // releases the lock.
        locking = true;
    }

    private void Start()
    {
        if (Analytics.enable)
        {
            Analytics.main.LogScreen("Screen03 Play Battle");
        }

        // May be null; every use of it below is guarded, except the pause-panel switch, which is
        // guarded too.
        DataStateCharacter currentCharacter = DataManager.dataAccount.getCurrentCharacter();

        UIX.groupPlayStatus.initial(groupStatus, false);

        if (currentCharacter != null)
        {
            // Avatar sprites are indexed by class type divided by 100, minus 1: a class type whose
            // integer value is 200 selects sprite 1.
            infoAvatar.sprite   = infoAvatarSprite[(int)(currentCharacter.classType) / 100 - 1];
        }

        // Cached so infoUpdate can resize the HP bar each frame without fetching rectTransform
        // again.
        infoHP_Gauge_Rect           = infoHP_Gauge.rectTransform;

        UIX.groupPlayProgress.initial(groupProgress, false);

        textHUD_HitCount_Rect       = textHUD_HitCount.rectTransform;

        UIX.groupPlayController.initial(groupController, false);

            // ------------------------
            // Auto Play
        autoPlayInitialize();
            // ------------------------
            // Battle Info

        battleInfoGroupControl.initial(battleInfoGroup, false);
        battleInfoBossGaugeGroupControl.initial(battleInfoBossGaugeGroup, false);

            // ------------------------
            // Input

        inputOverdriveGaugeEfxAnimator.Stop();

        skillInitialize();
        itemInitialize();

        UIX.groupMissionEventStart.initial(eventMissionStart, false);
        UIX.groupMissionEventComplete.initial(eventMissionComplete, false);
        UIX.groupBattleEventStart.initial(eventBattleStart, false);
        UIX.groupBattleEventEnd.initial(eventBattleEnd, false);
        UIX.groupStageEventBG.initial(eventMissionBG, false);
        cutInGroupControl.initial(cutInGroup, false);

        textHUD_HitCount.color = Color.clear;
        imageHUD_Hits.color = Color.clear;
        imageHUD_HitLevel.color = Color.clear;

            // ------------------------
            // Damage Charge

        dmgChargeGroupControl.initial(dmgChargeGroup, false);

        // Sized from the segment images in the scene, so the number of segments depends on the
        // prefab and not on any stack value.
        dmgChargeGaugeFade = new Vector2[dmgChargeGauge.Length];

        for (int index = 0; index < dmgChargeGaugeFade.Length; index++)
        {
            dmgChargeGaugeFade[index] = Vector2.zero;
        }

            // --------------------------
            // Damage Effect

        UIX.groupMissionDamageEfxHard.initial(groupDamageEfx[0], false);
        UIX.groupMissionDamageEfxSoft.initial(groupDamageEfx[1], false);
        UIX.groupMissionDamageEfxDead.initial(groupDamageEfx[2], false);
        UIX.groupMissionDamageEfxVictory.initial(groupDamageEfx[3], false);

            // ------------------------
            // Story

        UIX.groupStory.initial(storyGroup, false);

            // ------------------------
            // Pause

        pauseGroupControl.initial(pauseGroup, false);
        // All three class pictures on the pause panel are turned off first, and then only the one
        // matching the current class is turned on; any other class leaves all three off.
        pauseObjects[0].SetActive(false);
        pauseObjects[1].SetActive(false);
        pauseObjects[2].SetActive(false);
        if (currentCharacter != null)
        {
            switch (currentCharacter.classType)
            {
                case DataBaseCharacter.types.Swordsman:
                    pauseObjects[0].SetActive(true);
                    break;
                case DataBaseCharacter.types.Archer:
                    pauseObjects[1].SetActive(true);
                    break;
                case DataBaseCharacter.types.Magician:
                    pauseObjects[2].SetActive(true);
                    break;
            }
        }

            // ------------------------
            // Beru Shop

        GameObject shopClone = Instantiate<GameObject>(shopObject);

        // The shop prefab is cloned, and its own nodes are moved under this screen's root nodes,
        // so UIShop's content lives inside the battle canvas while its tab groups are driven by
        // shopTabControl.
        UIShop shop = shopClone.GetComponent<UIShop>();
        shopTabControl = new UICustomize.MenuTabControl(shopTabMenuGroup, shopTabMenuSelected, shop.shopShareContentGroup, shop.shopTabContentGroup);

        // After reparenting, scale is reset to one and size is forced to 1280 × 720 so the shop
        // fills its root regardless of the transform it carried from the prefab.
        shop.nodeShop.SetParent(shopRootNodes[0]);
        shop.nodeShop.localScale = Vector3.one;
        shop.nodeShop.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1280.00000f);
        shop.nodeShop.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720.00000f);

        shop.nodeCheckout.SetParent(shopRootNodes[1]);
        shop.nodeCheckout.localScale = Vector3.one;
        shop.nodeCheckout.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 1280.00000f);
        shop.nodeCheckout.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 720.00000f);

        shopMenuGroupControl.initial(shopMenuGroup, false);

            // ------------------------
            // Danger

        dangerImageControl.initial(dangerImage);
        // Resets the danger control right after binding it, so the banner begins in a known state
        // before dangerUpdate reads its fade.
        dangerImageControl.reset();

            // ------------------------
            // Warning

        UIX.groupMissionWarn.initial(warnGroup, false);
        UIX.groupMissionEnemyStronger.initial(enemyStrongerGroup, false);
            // ------------------------
            // Continue

        continueGroupControl.initial(continueGroup, false);
        gameoverGroupControl.initial(gameoverGroup, false);

            // ------------------------
            // Wave Report

        waveReportGroupControl.initial(waveReportGroup, false);

            // ------------------------
            // Reward

        rewardGroupControl.initial(rewardGroup, false);

            // ------------------------
            // Notice

            noticeCanvasGroupControl.initial(noticeCanvasGroup, false);

            // ----------------
            // Xceed Group

        xceedGroupControl.initial(xceedGroup, false);

            // ------------------------
            // Connecting

        hudConnectingControl.initial(hudConnecting, false);
    }

    // ------------------------------------------
    // Update

    private void Update()
    {
            // ----------------

        hudPlayUpdate();

            // ----------------

        infoUpdate();
        battleInfoUpdate();
        moveUpdate();

            // ----------------

        inputAutoUpdate();
        inputOverdriveUpdate();
        skillUpdate();
        itemUpdate();

            // ----------------

        missionEventUpdate();
        cutInUpdate();
        dangerUpdate();
        dmgChargeUpdate();
        dmgEfxUpdate();

            // ----------------

        storyUpdate();

            // ----------------

        pauseUpdate();
        shopUpdate();

            // ----------------

        waveReportUpdate();
        rewardUpdate();

        // These two controls have no update method of their own. The game over fade is slow (3.2)
        // when shown alone and slower (0.84) while the continue screen is also up.
        continueGroupControl.update(buttonActionCurve, 6.4f);
        gameoverGroupControl.update(gameoverFadeCurve, (continueGroupEnabled == false) ? 3.2f : 0.84f);

            // ----------------

        noticeUpdate();

            // ----------------

        connectUpdate();

            // ----------------

        if (Application.isEditor)
        {
            // Editor-only keys mirror the on-screen buttons: Z assist skill, X and C skill slots 0
            // and 1, comma overdrive, period attack, slash hold to block, space item.
            if (Input.GetKeyDown(KeyCode.Z))
            {
                mercenarySkillInput();
            }

            if (Input.GetKeyDown(KeyCode.X))
            {
                chaSkillInput(0);
            }

            if (Input.GetKeyDown(KeyCode.C))
            {
                chaSkillInput(1);
            }

            if (Input.GetKeyDown(KeyCode.Comma))
            {
                inputOverdrive();
            }

            if (Input.GetKeyDown(KeyCode.Period))
            {
                inputAttack();
            }

            // Pressing slash starts a block (phase 0) and releasing it ends the block (phase 2),
            // matching chaBlockInput.
            if (Input.GetKeyDown(KeyCode.Slash))
            {
                chaBlockInput(0);
            }
            else if(Input.GetKeyUp(KeyCode.Slash))
            {
                chaBlockInput(2);
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                chaItemInput();
            }
        }
    }

    // ------------------------

    public void Lock()
    {
        // Hides the danger banner along with locking input, so a locked screen never leaves a
        // warning showing.
        dangerHide();
        locking = true;
    }

    // ******************************************
    // HUD Trigger Panel Functions

    // ------------------------------------------
    // Play HUD Toggle

    public void hudPlayToggle(bool value)
    {
        // Shows or hides the status, progress, controller and boss info panels together; the boss
        // HP gauge keeps its own toggle driven by battleInfoUpdate.
        UIX.groupPlayStatus.toggle(value);

        UIX.groupPlayProgress.toggle(value);

        UIX.groupPlayController.toggle(value);

        battleInfoGroupControl.toggle(value);
    }

    // ------------------------------------------
    // HUD Update

    private void hudPlayUpdate()
    {
        // The three play panels are advanced at speed 1.2 on scaled time, so they stop moving
        // while the game is paused.
        UIX.groupPlayStatus.update(buttonActionCurve, 1.20000f);

        UIX.groupPlayProgress.update(buttonActionCurve, 1.20000f);

        UIX.groupPlayController.update(buttonActionCurve, 1.20000f);

        // When the controller panel is fully faded out, the cooldown-ready glows are forced to
        // zero alpha, so they cannot stay visible over a hidden controller.
        if(UIX.groupPlayController.fade.x == 0.00000f)
        {
            for(int index = 0; index < cooldownReadyGroups.Length; index++)
            {
                cooldownReadyGroups[index].alpha = 0.00000f;
            }
        }
    }

    // ------------------------------------------
    // Info

        // --------------------------------------
        // Info Update

    private void infoUpdate()
    {
            // ---------------------------------
            // HP

        infoHP_Rate = (float)DataManager.characterBattleParameter.HP / (float)DataManager.characterBattleParameter.HPMax;

        // The target width scales with HP: HP 30 of HPMax 100 gives a rate of 0.3 and a target of
        // 66 px, and the drawn width x then eases toward it at speed 16.
        infoHP_GaugeWidth.y = 220.00000f * infoHP_Rate;
        infoHP_GaugeWidth = MathX.FadeBetweenSmooth(infoHP_GaugeWidth, 16.00000f);
        infoHP_Gauge_Rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, infoHP_GaugeWidth.x);

        // Colour is picked from the raw rate, not the eased width, so the bar turns red as soon as
        // HP falls to 20% or less.
        infoHP_Gauge.color = (infoHP_Rate > 0.20000f) ? infoHP_GaugeColor[0] : infoHP_GaugeColor[1];

        // The HP gauge root sits at x 122, y -20. While infoHPShakeEndTime is in the future, y
        // swings by up to 3 px in a fast sine (64 rad/s), which gives the hit shake.
        infoRect_TempPos.x = 122.00000f;

        if (infoHPShakeEndTime > Time.time)
        {
            infoRect_TempPos.y = -20.00000f + Mathf.Sin(Time.time * 64.00000f) * 3.00000f;
        }
        else
        {
            infoRect_TempPos.y = -20.00000f;
        }

        infoHPGaugeRoot.anchoredPosition = infoRect_TempPos;

            // ---------------------------------
            // Hit

        infoHitCountCurrent = DataManager.characterBattleParameter.hitCount;

        // Effects fire only on a change of hit count, so the same count on later frames does not
        // retrigger the pop.
        if (infoHitCountCurrent != infoHitCount)
        {
            // A positive count restarts the counter pop and flare. A count of 0 hides the counter
            // and its label, and the stored count is still updated.
            if (infoHitCountCurrent > 0)
            {
                imageHUD_HitCountFade.x = 0.00000f;
                imageHUD_HitCountFade.y = 1.00000f;

                textHUD_HitCount.text = DataManager.characterBattleParameter.hitCount.ToString();
                textHUD_HitCount.color = Color.white;

                imageHUD_Hits.color = Color.white;

                imageHUD_HitFlareFade.x = 1.00000f;

                // The blue highlight flashes only on the first hit of a chain; later hits only pop
                // the counter and flare.
                if (infoHitCountCurrent == 1)
                {
                    imageHUD_HitHilightFade.x = 1.00000f;
                }
            }
            else
            {
                textHUD_HitCount.color = Color.clear;
                imageHUD_Hits.color = Color.clear;
            }

            // Stored after handling, so a count that drops back to the same value later is seen as
            // a change again.
            infoHitCount = infoHitCountCurrent;
        }

        // The pop runs at speed 6.4, and the curve of its x drives both the slide and the stretch
        // below.
        imageHUD_HitCountFade = MathX.Fade01(imageHUD_HitCountFade, 6.40000f);

        float hitLevelAnimateValue = imageHUD_HitLevelFadeCurve.Evaluate(imageHUD_HitCountFade.x);

        // Slides the counter from x -294 (curve value 0) to -254 (curve value 1) while keeping its
        // current y.
        textHUD_HitCount_TempPos.x = -254.00000f - MathX.Lerp(40.00000f, 0.00000f, hitLevelAnimateValue);
        textHUD_HitCount_TempPos.y = textHUD_HitCount_Rect.anchoredPosition.y;

        textHUD_HitCount_Rect.anchoredPosition = textHUD_HitCount_TempPos;

        // Stretch falls from 2.2 × 1.7 at curve value 0 back to 1 × 1 at curve value 1, so each
        // new hit starts large and settles.
        textHUD_HitCount_Scale.x = 1.00000f + 1.20000f * (1.00000f - hitLevelAnimateValue);
        textHUD_HitCount_Scale.y = 1.00000f + 0.70000f * (1.00000f - hitLevelAnimateValue);

        textHUD_HitCount_Rect.localScale = textHUD_HitCount_Scale;

            // ---------------------------------

        imageHUD_HitFlareFade = MathX.Fade01(imageHUD_HitFlareFade, 2.40000f);

        // The flare is set to opaque on each hit and fades at 2.4, so it lasts a little under half
        // a second.
        imageHUD_HitFlare.color = ColorX.Lerp(act_HilightColorBlend[0], act_HilightColorBlend[1], imageHUD_HitFlareFade.x);

            // ---------------------------------

        imageHUD_HitHilightFade = MathX.Fade01(imageHUD_HitHilightFade, 2.40000f);

        // The highlight is set by the first hit of a chain and by every rise in hit level, and it
        // fades at the same 2.4 speed.
        imageHUD_HitHilight.color = ColorX.Lerp(imageHUD_HitHilightColor[0], imageHUD_HitHilightColor[1], imageHUD_HitHilightFade.x);

            // ---------------------------------

        infoHitLevelCurrent = (int)DataManager.characterBattleParameter.hitCountLevel;

        // The level badge reacts only when the level changes. Level 0 hides it, and any higher
        // level selects sprite level - 1, so level 1 uses sprite 0.
        if (infoHitLevelCurrent != infoHitLevel)
        {
            if (infoHitLevelCurrent > 0)
            {
                imageHUD_HitLevelFade.x = 0.00000f;
                imageHUD_HitLevelFade.y = 1.00000f;

                imageHUD_HitLevel.sprite = imageHUD_HitLevelSprites[infoHitLevelCurrent - 1];
                // The badge width follows the chosen sprite's own width, so badges of different
                // lengths are not stretched.
                imageHUD_HitLevel.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imageHUD_HitLevel.sprite.rect.width);

                imageHUD_HitLevel.color = Color.white;

                // A new level also relights the highlight, so level-ups flash even in the middle
                // of a chain.
                imageHUD_HitHilightFade.x = 1.00000f;
            }
            else
            {
                imageHUD_HitLevel.color = Color.clear;
            }

            infoHitLevel = infoHitLevelCurrent;
        }

        imageHUD_HitLevelFade = MathX.Fade01(imageHUD_HitLevelFade, 4.00000f);

        // The badge slides in from x -439 at curve value 0 to -139 at curve value 1, at speed 4,
        // keeping its y.
        textHUD_HitCount_TempPos.x = -139.00000f - MathX.Lerp(300.00000f, 0.00000f, imageHUD_HitLevelFadeCurve.Evaluate(imageHUD_HitLevelFade.x));
        textHUD_HitCount_TempPos.y = imageHUD_HitLevel.rectTransform.anchoredPosition.y;

        imageHUD_HitLevel.rectTransform.anchoredPosition = textHUD_HitCount_TempPos;
    }

        // --------------------------------------
        // Info Time Keeper

    private string infoTimeContent(float seconds)
    {
        // Splits seconds into minutes, seconds and hundredths. For 125.37: raw 125, seconds 125 %
        // 60 = 5, minutes (125 - 5) / 60 = 2, hundredths 12537 % 100 = 37, giving "02:05:37". The
        // % 3600 makes minutes wrap after an hour, so 3725 s shows 02.
        infoTimeRawSeconds = Mathf.FloorToInt(seconds);
        infoTimeResultSeconds = infoTimeRawSeconds % 60;
        TimeResultMinutes = ((infoTimeRawSeconds % 3600) - infoTimeResultSeconds) / 60;
        return string.Format("{0:00}:{1:00}:{2:00}", TimeResultMinutes, infoTimeResultSeconds, Mathf.FloorToInt(seconds * 100.00000f) % 100);
    }

        // --------------------------------------
        // Boss Hud Info

    private void battleInfoUpdate()
    {
        // The boss info group uses the shared curve at its default speed.
        battleInfoGroupControl.update(globalPanelFadeCurve);

        // Reset each frame, so the boss gauge hides as soon as the boss reference is null or has
        // no state entry.
        battleBossHP_Rate = 0.00000f;
        // The rate is computed only when the boss is set and DataManager.monsterState holds its
        // unique id.
        if (ClientManager.bossMonster != null && DataManager.monsterState.ContainsKey(ClientManager.bossMonster.uniqueId))
        {
            battleBossHPState = DataManager.monsterState[ClientManager.bossMonster.uniqueId];
            battleBossHP_Rate = (float)battleBossHPState.Hp / (float)battleBossHPState.HpMax;
        }

        // Toggles only on a change of state, so the boss gauge fades in when a living boss appears
        // and fades out when its HP reaches 0.
        if(battleBossHP_Rate > 0.00000f && battleInfoBossGaugeGroupControl.enabled == false)
        {
            battleInfoBossGaugeGroupControl.toggle(true);
        }
        else if (battleBossHP_Rate <= 0.00000f && battleInfoBossGaugeGroupControl.enabled == true)
        {
            battleInfoBossGaugeGroupControl.toggle(false);
        }

        battleInfoBossGaugeGroupControl.update(globalPanelFadeCurve);

        // Layout work is skipped while the boss gauge is fully hidden.
        if (battleInfoBossGaugeGroupControl.fade.x > 0.00000f)
        {
            battleInfoRect_TempPos.x = -20.00000f;

            // Same 3 px, 64 rad/s shake as the player HP gauge, driven by
            // battleInfoBossGaugeShakeEndTime.
            if (battleInfoBossGaugeShakeEndTime > Time.time)
            {
                battleInfoRect_TempPos.y = 0.00000f + Mathf.Sin(Time.time * 64.00000f) * 3.00000f;
            }
            else
            {
                battleInfoRect_TempPos.y = 0.00000f;
            }

            battleInfoRects[0].anchoredPosition = battleInfoRect_TempPos;

            battleBossHP_GaugeWidth.y = 360.00000f * battleBossHP_Rate;
            battleBossHP_GaugeWidth = MathX.FadeBetweenSmooth(battleBossHP_GaugeWidth, 8.40000f);
            // Bar 1 takes the exact HP width at once, while bar 2 uses the eased width x. The
            // second bar therefore lags behind and shows the damage just dealt.
            battleInfoRects[1].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 360.00000f * battleBossHP_Rate);
            battleInfoRects[2].SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, battleBossHP_GaugeWidth.x);
        }

        // The battle time readout is rebuilt every frame from the remaining time stock, even while
        // the boss gauge is hidden.
        battleInfoTexts[0].text = infoTimeContent(DataManager.battleProgress.timeStock);

    }

        // --------------------------------------
        // Booster Info

    public void boosterInfoUpdate()
    {
        // One UI slot per entry in the booster list. Slots past the list's length are hidden, and
        // booster ids other than 1 and 2 keep whatever sprite the slot already had.
        for (int index = 0; index < boosterInfoObjects.Length; index++)
        {
            if (index < DataManager.characterBattleParameter.boosterList.Count)
            {
                switch (DataManager.characterBattleParameter.boosterList[index])
                {
                    case 1:
                        boosterInfoObjects[index].uiImage[0].sprite = boosterInfoIcons[0];

                        break;
                    case 2:
                        boosterInfoObjects[index].uiImage[0].sprite = boosterInfoIcons[1];
                        break;
                }

                // Slots are laid out 50 px apart in list order, so slot 2 sits at x 100.
                boosterInfoObjects[index].uiRectTransform.anchoredPosition = new Vector2(index * 50, 0.00000f);

                boosterInfoObjects[index].gameObject.SetActive(true);
            }
            else
            {
                boosterInfoObjects[index].gameObject.SetActive(false);
            }
        }
    }

    // ******************************************
    // Move

        // ----------------------------------------
        // Touch

    public void chaMove(float scrollDirection)
    {
        // Locked input is dropped before the move flag is set, so moveUpdate never thinks a
        // blocked move is running.
        if (locking == true) return;

        chaMoveProcess = true;

        // Moving while an action plays sets timeScale back to 1. A slow-down or freeze from an
        // action therefore ends when the player moves.
        if (ChaDirector.main.isActing)
        {
            Time.timeScale = 1.00000f;
        }

        // Asks for movement toward a point 1.2 units ahead in the scroll direction, with 0 for the
        // other axis.
        ChaDirector.main.recMove(scrollDirection, true, ChaDirector.main.thisTransform.position.x + (scrollDirection * 1.20000f), 0.00000f);
    }

    public void chaStop()
    {
        // The flag is cleared even though the stop request may still be handled later, so
        // moveUpdate and inputAutoUpdate treat the character as not moving from this point.
        chaMoveProcess = false;

        // The stop target is the character's current x, so it halts where it stands.
        ChaDirector.main.recMoveStop(ChaDirector.main.thisTransform.position.x, 0.00000f);
    }

    // ---------------------------------

    private bool chaDodgeUpdate()
    {
        return false;
    }

        // ----------------------------------------
        // Auto Mode

    public void autoPlayInitialize()
    {
        // Sprite 0 means auto play is on and sprite 1 means off. autoPlayEnabled is static, so the
        // setting outlives this screen and is shown again the next time Start runs.
        if (autoPlayEnabled == true)
        {
            autoPlayIconImage.sprite = autoPlayIcon[0];
        }
        else
        {
            autoPlayIconImage.sprite = autoPlayIcon[1];
        }
    }

    public void autoPlayToggle()
    {
        // Flips the shared static flag and then updates the icon with the same sprite rule as
        // autoPlayInitialize.
        autoPlayEnabled = !autoPlayEnabled;

        if (autoPlayEnabled == true)
        {
            autoPlayIconImage.sprite = autoPlayIcon[0];
        }
        else
        {
            autoPlayIconImage.sprite = autoPlayIcon[1];
        }
    }

        // ----------------------------------------
        // Monster Detect Range

    private float monDetect()
    {
        // The scan of all monsters runs at most once every 0.1 s; calls in between return the
        // cached distance.
        if(Time.time - monDetectLastTime > 0.10000f)
        {
            monDetectLastTime = Time.time;

            CharacterController monsterController;

            // Starts at infinity, so with no damageable monster the result stays infinite and
            // moveUpdate keeps walking forward.
            float monDetectRangeSearch = Mathf.Infinity;

            foreach(KeyValuePair<int, MonDirector> monster in ClientManager.monsters)
            {
                // Only monsters with a state entry that reports Damageable count toward the
                // nearest distance.
                if(DataManager.monsterState.ContainsKey(monster.Key) && DataManager.monsterState[monster.Key].Damageable() == true)
                {
                    monsterController = monster.Value.GetComponent<CharacterController>();

                    // With a CharacterController, the monster's radius is taken off its x before
                    // the gap is measured, so large monsters are reached sooner. Monster at x 10,
                    // radius 1, player at x 4 gives |10 - 1 - 4| = 5.
                    if (monsterController != null)
                    {
                        monDetectRangeSearch = Mathf.Min(monDetectRangeSearch, Mathf.Abs(monster.Value.transform.position.x - monsterController.radius - ChaDirector.main.thisTransform.position.x));
                    }
                    else
                    {
                        monDetectRangeSearch = Mathf.Min(monDetectRangeSearch, Mathf.Abs(monster.Value.transform.position.x - ChaDirector.main.thisTransform.position.x));
                    }
                }
            }

            // The result is cached for the next 0.1 s, and both return paths hand back the same
            // field.
            monDetectRangeLast = monDetectRangeSearch;

            return monDetectRangeLast;
        }

        return monDetectRangeLast;
    }

    // ----------------------------------------
    // Move Input Update

    private void moveUpdate()
    {
        // Runs only when nothing blocks movement, so automatic walking never overrides a pause,
        // continue screen, action, dodge or block.
        if(chkMove() == true)
        {
            monDetectRange = monDetect();

            // The character walks forward until the nearest target is within the range of the
            // combo the next attack would start with; a combo with a longer range makes it stop
            // earlier.
            if(monDetectRange > DataBaseCharacter.getAttackCombosRange(ChaDirector.main.chaType)[inputAttack_StartPatternIndex])
            {
                chaMove(1.00000f);
            }
            else
            {
                // Stops only if a move was in progress, so chaStop is not sent every frame while
                // the character stands in range.
                if(chaMoveProcess == true)
                {
                        chaStop();

                }
            }
        }
    }

    private bool chkMove()
    {
        // Unlike chkInputAttack, this also refuses while an action is playing, so the character
        // does not walk in the middle of an attack.
        if (locking || pauseGroupControl.enabled || continueGroupEnabled || ChaDirector.main == null || ChaDirector.main.isActing || ChaDirector.main.isDodging || ChaDirector.main.isBlocking)
        {
            return false;
        }

        return true;
    }

    // ******************************************
    // Input Controller

        // ----------------------------------------
        // Input Attack

    public void inputAttack()
    {
        // The checks match chkMove except that an action in progress still passes, so presses
        // during an attack can be counted.
        if(chkInputAttack() == true)
        {
            // A press that starts a new attack clears the stored presses. Outside auto play it
            // also opens the damage charge window with 12 stacks of 5% each, unless one is already
            // open.
            if (inputAttackStart(attackModes.Attack) == true)
            {
                inputAttack_PressStock = 0;

                if (!autoPlayEnabled && !dmgChargeGroupControl.enabled)
                {
                    dmgChargeOpen(12, 5);
                }
            }
            else
            {
                // A press that could not start an attack is stored only while an action is
                // playing; a press during the recovery delay is lost.
                if(ChaDirector.main.isActing == true)
                {
                    inputAttack_PressStock++;
                }

                // Extra presses while the charge window is open try to add a stack; dmgChargeAdd
                // limits them by the time left.
                if (!autoPlayEnabled && dmgChargeGroupControl.enabled)
                {
                    dmgChargeAdd();
                }
            }
        }
    }

        // ------------------------

    private void inputAutoUpdate()
    {
        // Handles both auto play and the manual chain queue, and is gated by the same checks as a
        // button press.
        if (chkInputAttack() == true)
        {
            // Auto play acts only while the character is not walking toward a target.
            if (chaMoveProcess == false && autoPlayEnabled == true)
            {
                // Overdrive is tried first whenever the gauge is above 0; a plain attack is tried
                // only if overdrive could not start.
                bool actionStarted = (DataManager.characterBattleParameter.overdriveGauge > 0 && inputAttackStart(attackModes.Overdrive) == true) || inputAttackStart(attackModes.Attack) == true;

                // If nothing new could start, auto play queues one chain on the current action,
                // but only inside its chain window and only once per action serial number.
                if (actionStarted == false && inputAttack_ChainApplySerialNumber != ChaDirector.main.actCurrent_SerialNumber && ChaDirector.main.actIsInChainTime() == true)
                {
                    // The Xceed chain takes priority when the action has one and the Xceed flag is
                    // set. The flag is cleared as the chain is queued, so one flag gives one Xceed
                    // chain.
                    if (ChaDirector.main.actAutoChain_XceedKey != string.Empty && DataManager.characterBattleParameter.overdriveApplyXceed == true)
                    {
                        DataManager.characterBattleParameter.overdriveApplyXceed = false;
                        ChaDirector.main.actSetQueueChain(ChaDirector.main.actAutoChain_XceedKey);
                        inputAttack_ChainApplySerialNumber = ChaDirector.main.actCurrent_SerialNumber;
                    }
                    else if (ChaDirector.main.actAutoChain_AutoKey != string.Empty)
                    {
                        ChaDirector.main.actSetQueueChain(ChaDirector.main.actAutoChain_AutoKey);
                        inputAttack_ChainApplySerialNumber = ChaDirector.main.actCurrent_SerialNumber;
                    }
                }
            }

            // Manual play queues chains only while an action is playing and its chain window is
            // open, once per action serial number.
            if (autoPlayEnabled == false && ChaDirector.main.isActing == true && inputAttack_ChainApplySerialNumber != ChaDirector.main.actCurrent_SerialNumber && ChaDirector.main.actIsInChainTime() == true)
            {
                bool pressed = false;

                // An overdrive combo chains on without a press; other combos need at least one
                // stored press.
                if (ChaDirector.main.actCurrentData.comboType == dbActionParametric.ComboTypes.OverdriveCombo)
                {
                    pressed = true;
                }
                else if (inputAttack_PressStock > 0)
                {
                    pressed = true;
                }

                if (pressed == true)
                {
                    if (ChaDirector.main.actAutoChain_XceedKey != string.Empty && DataManager.characterBattleParameter.overdriveApplyXceed == true)
                    {
                        DataManager.characterBattleParameter.overdriveApplyXceed = false;
                        ChaDirector.main.actSetQueueChain(ChaDirector.main.actAutoChain_XceedKey);
                        inputAttack_ChainApplySerialNumber = ChaDirector.main.actCurrent_SerialNumber;
                    }
                    else if (ChaDirector.main.actAutoChain_AutoKey != string.Empty)
                    {
                        ChaDirector.main.actSetQueueChain(ChaDirector.main.actAutoChain_AutoKey);
                        // Only the plain chain clears the stored presses. An Xceed chain leaves
                        // them, so a press made before it can still feed the chain that follows.
                        inputAttack_PressStock = 0;
                        inputAttack_ChainApplySerialNumber = ChaDirector.main.actCurrent_SerialNumber;
                    }
                }
            }
        }
    }

        // ------------------------

    private enum attackModes
    {
        Attack,
        Overdrive
    }

    private bool inputAttackStart(attackModes mode)
    {
        // An action starts only when the character is idle and not in its post-action delay;
        // otherwise false is returned and the caller treats the press as not started.
        if(ChaDirector.main.isActing == false && ChaDirector.main.actIsInDelayTime(0.00000f) == false)
        {
            if (mode == attackModes.Attack)
            {
                ChaDirector.main.reqActionByID(DataBaseCharacter.getAttackCombos(ChaDirector.main.chaType)[inputAttack_StartPatternIndex]);
                inputAttackChangePattern();
            }
            else
            {
                // A gauge of 3 or more counts the use as Xceed and anything less as overdrive; the
                // count is taken before the action is requested.
                if (DataManager.characterBattleParameter.overdriveGauge >= 3)
                {
                    DataManager.battleProgress.useXceed++;
                }
                else
                {
                    DataManager.battleProgress.useOverdrive++;
                }

                ChaDirector.main.reqActionByID(DataBaseCharacter.getOverdriveCombos(ChaDirector.main.chaType)[inputOverdrive_StartPatternIndex]);
                inputOverdriveChangePattern();
            }

            return true;
        }

        return false;
    }

    private void inputAttackChangePattern()
    {
        // Cycles through the combo list, so with three combos the start index goes 0, 1, 2, 0.
        inputAttack_StartPatternIndex++;
        if (inputAttack_StartPatternIndex >= DataBaseCharacter.getAttackCombos(ChaDirector.main.chaType).Length)
        {
            inputAttack_StartPatternIndex = 0;
        }
    }

        // ----------------------------------------
        // Overdrive

    public void inputOverdrive()
    {
        // An empty gauge shows a notice instead of acting. With gauge left, the same checks as an
        // attack apply, and a refused start does nothing.
        if (DataManager.characterBattleParameter.overdriveGauge > 0)
        {
            if (chkInputAttack() == true)
            {
                inputAttackStart(attackModes.Overdrive);
            }
        }
        else
        {
            noticeOpen("Not enough Overdrive gauge!");
        }
    }

    private void inputOverdriveChangePattern()
    {
        inputOverdrive_StartPatternIndex++;
        if (inputOverdrive_StartPatternIndex >= DataBaseCharacter.getOverdriveCombos(ChaDirector.main.chaType).Length)
        {
            inputOverdrive_StartPatternIndex = 0;
        }
    }

        // ----------------------------------------
        // Overdrive GUI

    private void inputOverdriveUpdate()
    {
        // Editor-only M key empties overdrive points, so the gauge drain can be tested.
        if (Application.isEditor && Input.GetKeyDown(KeyCode.M))
        {
            DataManager.characterBattleParameter.overdrivePointCurrent = 0;
        }

        // The cast to float comes before the division, so whole-number points still give a
        // fraction: 45 of 100 points fill 0.45.
        inputOverdriveGaugeBlend.y = DataManager.characterBattleParameter.overdrivePointCurrent / (float)DataManager.characterBattleParameter.overdrivePointMax;
        inputOverdriveGaugeBlend = MathX.FadeBetweenSmooth(inputOverdriveGaugeBlend, 16.00000f);
        inputOverdriveGaugeImages[0].fillAmount = inputOverdriveGaugeBlend.x;
        inputOverdriveGaugeImages[1].fillAmount = inputOverdriveGaugeBlend.x;

        // The text and effects react only when the whole-gauge count changes, not when the fill
        // changes.
        if (DataManager.characterBattleParameter.overdriveGauge != inputOverdriveGaugeCurrent)
        {
            inputOverdriveGaugeText.text = DataManager.characterBattleParameter.overdriveGauge.ToString();

            // A rise plays Add and a drop plays Remove, each restarted from the beginning of the
            // clip.
            if (DataManager.characterBattleParameter.overdriveGauge > inputOverdriveGaugeCurrent)
            {
                inputOverdriveGaugeEfxAnimator.Play("Add", 0, 0.00000f);
            }
            else if (DataManager.characterBattleParameter.overdriveGauge < inputOverdriveGaugeCurrent)
            {
                inputOverdriveGaugeEfxAnimator.Play("Remove", 0, 0.00000f);
            }

            inputOverdriveGaugeTextFade.x = 1.00000f;

            inputOverdriveGaugeCurrent = DataManager.characterBattleParameter.overdriveGauge;
        }

        // The number's pop starts at 1 and fades down at speed 6.4.
        inputOverdriveGaugeTextFade = MathX.Fade01(inputOverdriveGaugeTextFade, 6.40000f);

        // The base scale is 1.24, with up to 5 more taken from the curve at the pop's x.
        inputOverdriveGaugeTextRect.localScale = Vector3.one * (1.24000f + 5.00000f * inputOverdriveGaugeTextCurve.Evaluate(inputOverdriveGaugeTextFade.x));
    }

        // ----------------------------------------
        // Check

    private bool chkInputAttack()
    {
        // The locks shared by attack, overdrive and auto input; note that an action in progress is
        // not one of them.
        if (locking || pauseGroupControl.enabled || continueGroupEnabled || ChaDirector.main == null || ChaDirector.main.isDodging || ChaDirector.main.isBlocking)
        {
            return false;
        }

        return true;
    }

    // ******************************************
    // Skills Trigger

        // ---------------------------------
        // Initialize

    private void skillInitialize()
    {
        // Both skill slots start with the cooldown overlay and the countdown text hidden;
        // skillUpdate shows them once a cooldown is running.
        for(int index = 0; index < 2; index++)
        {
            skillCooldown_GaugeRenderer[index].SetAlpha(0.00000f);
            skillCooldown_Text[index].color = Color.clear;
        }

        skillMercCooldown_GaugeRenderer.SetAlpha(0.00000f);
        skillMercCooldown_Text.color = Color.clear;
    }

        // ---------------------------------
        // Skill Input

    public void chaSkillInput(int slotIndex)
    {
        // An id of -1 or less marks an empty slot, and the input is ignored without a notice.
        if (DataManager.characterBattleParameter.SkillID[slotIndex] > -1)
        {
            // The cooldown end is an absolute Time.time stamp; pressing before it only shows the
            // not-ready notice.
            if (Time.time > DataManager.characterBattleParameter.SkillCooldownEnd[slotIndex])
            {
                // The cooldown starts and the use is counted only if the action request succeeds,
                // so a refused skill costs nothing.
                if (ChaDirector.main.reqActionSkill(DataManager.characterBattleParameter.SkillID[slotIndex]) == true)
                {
                    DataManager.characterBattleParameter.SkillCooldownEnd[slotIndex] = Time.time + DataManager.characterBattleParameter.SkillCooldown[slotIndex];

                    DataManager.battleProgress.useSkill++;
                }
            }
            else
            {
                noticeOpen("Skill is not ready!");
            }
        }
    }

        // ---------------------------------
        // skill GUI

    private void skillUpdate()
    {
        // Fixed at two slots, matching skillCooldown_State and skillInitialize.
        for (int index = 0; index < 2; index++)
        {
            if (DataManager.characterBattleParameter.SkillID[index] > -1)
            {
                if (DataManager.characterBattleParameter.SkillCooldownEnd[index] > Time.time)
                {
                    skillCooldown_State[index] = 0;

                    skillCooldown_GaugeRenderer[index].SetAlpha(1.00000f);
                    // Fill is the fraction of cooldown left: with a 10 s cooldown and 3.2 s left,
                    // fill is 0.32 and the text reads "4", because it rounds up.
                    skillCooldown_Gauge[index].fillAmount = (DataManager.characterBattleParameter.SkillCooldownEnd[index] - Time.time) / DataManager.characterBattleParameter.SkillCooldown[index];
                    skillCooldown_Text[index].color = Color.white;
                    skillCooldown_Text[index].text = Mathf.CeilToInt(DataManager.characterBattleParameter.SkillCooldownEnd[index] - Time.time).ToString();
                }
                else
                {
                    // State 0 means the slot was cooling down, so Ready plays once as it comes off
                    // cooldown; later frames skip it.
                    if (skillCooldown_State[index] == 0)
                    {
                        skillCooldown_State[index] = 1;

                        skillReadyEfxAnimator[index].Play("Ready", 0, 0.00000f);
                    }

                    skillCooldown_GaugeRenderer[index].SetAlpha(0.00000f);
                    skillCooldown_Text[index].color = Color.clear;
                }
            }
            else
            {
                skillCooldown_GaugeRenderer[index].SetAlpha(0.00000f);
            }
        }

        // The assist skill is drawn only while a mercenary is enabled, using the same countdown
        // scheme as the player's slots.
        if (DataManager.mercenaryEnabled == true)
        {
            if (DataManager.mercenaryBattleParameter.SkillID > -1)
            {
                if (DataManager.mercenaryBattleParameter.SkillCooldownEnd > Time.time)
                {
                    skillMercCooldown_State = 0;

                    skillMercCooldown_GaugeRenderer.SetAlpha(1.00000f);
                    skillMercCooldown_Gauge.fillAmount = (DataManager.mercenaryBattleParameter.SkillCooldownEnd - Time.time) / DataManager.mercenaryBattleParameter.SkillCooldown;
                    skillMercCooldown_Text.color = Color.white;
                    skillMercCooldown_Text.text = Mathf.CeilToInt(DataManager.mercenaryBattleParameter.SkillCooldownEnd - Time.time).ToString();

                    // The assist button greys out during its cooldown and returns to white when it
                    // is ready.
                    skillMercButtonImage.color = Color.gray;
                }
                else
                {
                    if (skillMercCooldown_State == 0)
                    {
                        skillMercCooldown_State = 1;

                        skillMercReadyEfxAnimator.Play("Ready", 0, 0.00000f);
                    }

                    skillMercCooldown_GaugeRenderer.SetAlpha(0.00000f);
                    skillMercCooldown_Text.color = Color.clear;

                    skillMercButtonImage.color = Color.white;
                }
            }
            else
            {
                skillMercCooldown_GaugeRenderer.SetAlpha(0.00000f);
            }
        }
    }

        // ---------------------------------
        // Mercenary

    public void mercenarySkillInput()
    {
        // Mirrors chaSkillInput, but for the mercenary; assist uses are not added to the battle
        // skill count.
        if (DataManager.mercenaryEnabled == true && DataManager.mercenaryBattleParameter.SkillID > -1)
        {
            if (Time.time > DataManager.mercenaryBattleParameter.SkillCooldownEnd)
            {
                if (ChaDirector.mercenary.reqActionSkill(DataManager.mercenaryBattleParameter.SkillID) == true)
                {
                    DataManager.mercenaryBattleParameter.SkillCooldownEnd = Time.time + DataManager.mercenaryBattleParameter.SkillCooldown;
                }
            }
            else
            {
                noticeOpen("Assist skill is not ready!");
            }
        }
    }

    // ******************************************
    // Items Trigger

        // ---------------------------------
        // Initialize

    private void itemInitialize()
    {
        itemCooldown_GaugeRenderer.SetAlpha(0.00000f);
        itemCooldown_Text.color = Color.clear;
    }

        // ---------------------------------
        // Item Input

    public void chaItemInput()
    {
        // An item id of -1 or less means no item is equipped, and the input is ignored silently.
        if (DataManager.characterBattleParameter.ItemID > -1)
        {
            if (Time.time > DataManager.characterBattleParameter.ItemCooldownEnd)
            {
                // ItemStock is the total carried and ItemUsage the number used so far, so a stock
                // of 3 allows three uses in a battle.
                if (DataManager.characterBattleParameter.ItemStock > DataManager.characterBattleParameter.ItemUsage)
                {
                    // Usage is counted before the effects apply; itemRemoveUsageItem later reports
                    // this count to the server.
                    DataManager.characterBattleParameter.ItemUsage++;

                    DataBaseItemUsable data = DataBase.AccessData<DataBaseItemUsable>(DataManager.characterBattleParameter.ItemID);
                    for (int index = 0; index < data.effects.Count; index++)
                    {
                        if (data.effects[index].effectType == DataBaseItemUsable.Effect.Types.HPRecovery)
                        {
                            if (data.effects[index].timeDefine == DataBaseItemUsable.Effect.Times.Once)
                            {
                                // A Point effect heals its value directly. Any other value type is
                                // read as a percent of max HP: HPMax 500 with value 20 heals
                                // floor(500 × 0.2) = 100.
                                if (data.effects[index].valueDefine == DataBaseItemUsable.Effect.Values.Point)
                                {
                                    chaItemHeal = Mathf.FloorToInt(data.effects[index].value);
                                }
                                else
                                {
                                    chaItemHeal = Mathf.FloorToInt(DataManager.characterBattleParameter.HPMax * ((float)data.effects[index].value * 0.01f));
                                }

                                // Healing is capped at HPMax: HP 450 + 100 on a max of 500 gives
                                // 500.
                                if (DataManager.characterBattleParameter.HP + chaItemHeal > DataManager.characterBattleParameter.HPMax)
                                {
                                    DataManager.characterBattleParameter.HP = DataManager.characterBattleParameter.HPMax;
                                }
                                else
                                {
                                    DataManager.characterBattleParameter.HP += chaItemHeal;
                                }

                            }
                            else
                            {
                                // Effects that are not instant hand off to a ClientManager
                                // coroutine for regeneration over time.
                                ClientManager.main.StartCoroutine(ClientManager.main.threadItem_HPRegeneration(data.effects[index]));
                            }

                        }
                        else if (data.effects[index].effectType == DataBaseItemUsable.Effect.Types.ImmuneToDamage)
                        {
                            // Immunity sets an absolute end time for invulnerability frames,
                            // replacing any later or earlier end already set.
                            ChaDirector.main.iframeEndTime = Time.time + data.effects[index].duration;
                        }
                    }

                    // The cooldown starts only after a successful use; the empty-stock and
                    // not-ready paths leave it unchanged.
                    DataManager.characterBattleParameter.ItemCooldownEnd = Time.time + DataManager.characterBattleParameter.ItemCooldown;
                    itemQuantityUpdate();
                }
                else
                {
                    noticeOpen("No more item available!");
                }
            }
            else
            {
                noticeOpen("Item is not ready!");
            }
        }
    }

        // ---------------------------------
        // Item GUI

    private void itemUpdate()
    {
        // Same countdown and single Ready animation as a skill slot, for the equipped item.
        if (DataManager.characterBattleParameter.ItemID > -1)
        {
            if (DataManager.characterBattleParameter.ItemCooldownEnd > Time.time)
            {
                itemCooldown_State = 0;

                itemCooldown_GaugeRenderer.SetAlpha(1.00000f);
                itemCooldown_Gauge.fillAmount = (DataManager.characterBattleParameter.ItemCooldownEnd - Time.time) / DataManager.characterBattleParameter.ItemCooldown;
                itemCooldown_Text.color = Color.white;
                itemCooldown_Text.text = Mathf.CeilToInt(DataManager.characterBattleParameter.ItemCooldownEnd - Time.time).ToString();
            }
            else
            {
                if (itemCooldown_State == 0)
                {
                    itemCooldown_State = 1;

                    itemReadyEfxAnimator.Play("Ready", 0, 0.00000f);
                }

                itemCooldown_GaugeRenderer.SetAlpha(0.00000f);
                itemCooldown_Text.color = Color.clear;
            }
        }
    }

    public void itemQuantityUpdate()
    {
        // Shows what remains: stock 3 with usage 1 reads "x2". A stock of 0 or less always reads
        // "x0".
        if (DataManager.characterBattleParameter.ItemStock > 0)
        {
            itemQuantity.text = "x" + (DataManager.characterBattleParameter.ItemStock - DataManager.characterBattleParameter.ItemUsage);
        }
        else
        {
            itemQuantity.text = "x0";
        }
    }

    public void itemRemoveUsageItem()
    {
        // Reports consumed items only when an item is equipped and at least one was used, sending
        // the id and the used quantity in one request.
        if (DataManager.characterBattleParameter.ItemID != -1 && DataManager.characterBattleParameter.ItemUsage > 0)
        {
            Debug.LogWarning("Request -> itemRemoveUsageItem");
            NetworkManager.main.reqDeleteItemUsableByQuantity(
                DataManager.characterBattleParameter.ItemID,
                DataManager.characterBattleParameter.ItemUsage);
        }
    }

    public void chaBlockInput(int phase)
    {
        if (ChaDirector.main != null)
        {
            // Phase 0 starts a block and phase 2 releases it; any other phase is ignored.
            if (phase == 0)
            {
                ChaDirector.main.recBlock();
            }
            else if (phase == 2)
            {
                ChaDirector.main.recBlockFinish();
            }
        }
    }

    // ******************************************
    // Cut In

    private void cutInUpdate()
    {
        // The cut-in runs on unscaled time, so it keeps animating when an overdrive freezes or
        // slows the game.
        cutInGroupControl.update(cutInGroupControlCurve, cutInGroupControlCurveSpeed, Time.unscaledDeltaTime);

        // The per-frame layout is skipped while the group is fully transparent.
        if (cutInGroupControl.canvasGroup.alpha != 0.00000f)
        {
            // Vertical scale follows the group fade through its own curve, so the banner opens and
            // closes like a shutter.
            cutInGroupScale.y = cutInGroupYScaleCurve.Evaluate(cutInGroupControl.fade.x);
            cutInGroupRect.localScale = cutInGroupScale;

            cutInAvatarMoveFade = MathX.Fade01(cutInAvatarMoveFade, cutInAvatarMoveSpeed, Time.unscaledDeltaTime);
            // The avatar slides from x -100 to 260 as its move fade rises, at speed 0.84.
            cutInAnchorPos.x = MathX.Lerp(-100.00000f, 260.00000f, cutInAvatarMoveCurve.Evaluate(cutInAvatarMoveFade.x));
            cutInAnchorPos.y = 12.00000f;
            cutInAvatarRect.anchoredPosition = cutInAnchorPos;

            cutInBGSplashFade = MathX.Fade01(cutInBGSplashFade, cutInBGSplashSpeed, Time.unscaledDeltaTime);
            // The background splash crosses from x -1940 to 3600 at speed 1.2, so it sweeps past
            // the whole screen.
            cutInAnchorPos.x = MathX.Lerp(-1940.00000f, 3600.00000f, cutInBGSplashMoveCurve.Evaluate(cutInBGSplashFade.x));
            cutInAnchorPos.y = 105.00000f;
            cutInBGSplashRect.anchoredPosition = cutInAnchorPos;

            cutInAvatarScaleFade = MathX.Fade01(cutInAvatarScaleFade, cutInAvatarScaleSpeed, Time.unscaledDeltaTime);
            // The avatar inner image grows from scale 1 up to 2.26, as set by the scale curve.
            cutInAvatarSubRect.localScale = Vector3.one * (1.00000f + 1.26000f * cutInAvatarScaleCurve.Evaluate(cutInAvatarScaleFade.x));

            // The mode label uses the same move fade as the avatar, sliding from x 800 to 1240.
            // The overdrive label sits at y -149 and the Xceed label at y -174.
            cutInAnchorPos.x = MathX.Lerp(800.00000f, 1240.00000f, cutInAvatarMoveCurve.Evaluate(cutInAvatarMoveFade.x));
            if(cutInMode == cutInModes.Overdrive)
            {
                cutInAnchorPos.y = -149f;
                cutInOverdriveLabelRects[0].anchoredPosition = cutInAnchorPos;
            }
            else
            {
                cutInAnchorPos.y = -174f;
                cutInOverdriveLabelRects[1].anchoredPosition = cutInAnchorPos;
            }
        }
    }

    public void cutInOpen(UIPlay.cutInModes mode)
    {
        // A request made while the cut-in is still open is ignored, so the running cut-in is never
        // restarted in the middle.
        if (!cutInGroupControl.enabled)
        {
            cutInMode = mode;
            cutInAvatarMoveFade = Vector2.zero;
            cutInAvatarScaleFade = Vector2.zero;
            cutInBGSplashFade = Vector2.zero;
            cutInOverdriveLabelRects[0].gameObject.SetActive(mode == UIPlay.cutInModes.Overdrive);
            cutInOverdriveLabelRects[1].gameObject.SetActive(mode == UIPlay.cutInModes.Xceed);
            // Both cut-in images get the current class's sprite, using the same class type / 100 -
            // 1 index as the avatar.
            cutInImages[1].sprite = cutInImages[0].sprite = cutInSprites[(int)(DataManager.dataAccount.getCurrentCharacter().classType) / 100 - 1];
            cutInAvatarRect.anchoredPosition = new Vector2(-100.00000f, 12.00000f);
            cutInAvatarSubRect.localScale = Vector3.one;
            // Forces layout once after the resets, so the first visible frame uses the new sprite
            // and positions.
            Canvas.ForceUpdateCanvases();
            StartCoroutine(cutInOpenProgress());
        }
    }

    private IEnumerator cutInOpenProgress()
    {
        // Everything below waits on unscaled time, so the sequence finishes on schedule even when
        // timeScale is 0.
        cutInGroupControl.toggle(true);
        float lastTime = Time.unscaledTime;

        while (true)
        {
            // The first wait is the move delay minus 0.1 s, 0.025 s in all, before the background
            // splash is told to start.
            if (Time.unscaledTime >= lastTime + (cutInAvatarMoveDelay - 0.10000f))
            {
                cutInBGSplashFade.y = 1.00000f;
                lastTime = Time.unscaledTime;
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        while (true)
        {
            // After another 0.1 s the avatar slide and grow start together.
            if (Time.unscaledTime >= lastTime + 0.10000f)
            {
                cutInAvatarMoveFade.y = 1.00000f;
                cutInAvatarScaleFade.y = 1.00000f;
                lastTime = Time.unscaledTime;
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        // The cut-in is held for 0.7 s after the avatar starts.
        while (Time.unscaledTime < lastTime + cutInGroupControlDuration)
        {
            yield return new WaitForEndOfFrame();
        }

        // The avatar is sent back along its path while the group closes, so it slides out as the
        // banner shuts.
        cutInAvatarMoveFade.y = 0.00000f;
        cutInGroupControl.toggle(false);
    }

    // ******************************************
    // Danger

    private void dangerUpdate()
    {
            // ------------------
            // Danger Image

        dangerImageControl.updateIgnoreScaleTime(dangerCurve, 4.80000f);

        // The banner shrinks horizontally from 3 to 1 and stretches vertically from 1 to 2.4 as
        // its fade rises, each through its own curve.
        danger_TempScale.x = MathX.Lerp(3.00000f, 1.00000f, dangerCurve.Evaluate(dangerImageControl.fade.x));
        danger_TempScale.y = MathX.Lerp(1.00000f, 2.40000f, dangerCurveVertical.Evaluate(dangerImageControl.fade.x));

        dangerImage.rectTransform.localScale = danger_TempScale;

        // The red glow's alpha follows the banner fade directly.
        dangerGlow.SetAlpha(dangerImageControl.fade.x);

            // ------------------
            // Enemy Stronger Text

        UIX.groupMissionEnemyStronger.update(buttonActionCurve, 2.00000f);
    }

    public void dangerShow()
    {
        dangerImageControl.toggle(true);
    }

    public void dangerHide()
    {
        dangerImageControl.toggle(false);
    }

        // ------------------------------

    public IEnumerator enemyStrongerProcess()
    {
        // Shows the enemy-stronger text for 1.2 s of scaled time and then fades it out; a pause
        // therefore stretches how long it stays.
        UIX.groupMissionEnemyStronger.toggle(true);
        yield return new WaitForSeconds(1.20000f);
        UIX.groupMissionEnemyStronger.toggle(false);
    }

    // ******************************************
    // Damage Charge

    private void dmgChargeUpdate()
    {
        // The charge panel fades at speed 12, and all work below is skipped once it is fully
        // hidden.
        dmgChargeGroupControl.update(dmgChargeGroupCurve, 12.00000f);

        if (dmgChargeGroupControl.fade.x > 0.00000f)
        {
            // Root shake: dmgChargeRootRectFade.x is set to 0 on each impact and eases back to 1,
            // moving the root by up to 6 px in x and 2 px in y through its curve.
            dmgChargeRootRectFade = MathX.Fade01(dmgChargeRootRectFade, 21.00000f);
            dmgChargeRectPositionTemp.x = 6.00000f * dmgChargeRootRectCurve.Evaluate(dmgChargeRootRectFade.x);
            dmgChargeRectPositionTemp.y = 26.00000f + 2.00000f * dmgChargeRootRectCurve.Evaluate(dmgChargeRootRectFade.x);

            dmgChargeRootRect.anchoredPosition = dmgChargeRectPositionTemp;

            dmgChargeTextFade = MathX.Fade01(dmgChargeTextFade, 6.40000f);
            // The percent text reuses the overdrive pop curve at a base scale of 1.36, with up to
            // 2 more. Its colour blends from white toward orange as the pop fades.
            dmgChargeTextRect.localScale = Vector3.one * (1.36000f + 2.00000f * inputOverdriveGaugeTextCurve.Evaluate(dmgChargeTextFade.x));
            dmgChargeText.color = ColorX.LerpRGB(dmgChargeTextColors[0], dmgChargeTextColors[1], dmgChargeTextFade.x);

            dmgChargeEfxGroupFade = MathX.Fade01(dmgChargeEfxGroupFade, 4.80000f);
            dmgChargeEfxGroup.alpha = dmgChargeGroupCurve.Evaluate(dmgChargeEfxGroupFade.x);
            dmgChargeRectPositionTemp.y = 0.00000f;
            // The impact flash sits over the newest stack: x -174 minus 25 px per stack, so 4
            // stacks place it at -274.
            dmgChargeRectPositionTemp.x = -174.00000f - (25.00000f * DataManager.characterBattleParameter.damageChargeStack);
            dmgChargeEfxRect.anchoredPosition = dmgChargeRectPositionTemp;
            // The flash shrinks from 3× to 1× as its fade runs.
            dmgChargeEfxRect.localScale = VectorX.LerpV3(Vector3.one, Vector3.one * 3.00000f, 1.00000f - dmgChargeEfxGroupFade.x);

            // Segments beyond the window's max stack are cleared. Within it, the newest filled
            // segment is drawn light and older ones red, while unfilled ones are cleared and told
            // to slide back out.
            for (int index = 0; index < dmgChargeGauge.Length; index++)
            {
                if (index < dmgChargeMaxStack)
                {
                    if (index < DataManager.characterBattleParameter.damageChargeStack)
                    {
                        // Only the segment for the latest stack (stack - 1) gets the light colour,
                        // so the colour of the newest one changes with each added stack.
                        if (index == DataManager.characterBattleParameter.damageChargeStack - 1)
                        {
                            dmgChargeGaugeCurrentColor = dmgChargeGaugeColors[1];
                        }
                        else
                        {
                            dmgChargeGaugeCurrentColor = dmgChargeGaugeColors[0];
                        }

                        dmgChargeGaugeFade[index].y = 1.00000f;
                    }
                    else
                    {
                        dmgChargeGaugeCurrentColor = Color.clear;
                        dmgChargeGaugeFade[index].y = 0.00000f;
                    }

                    dmgChargeGauge[index].color = dmgChargeGaugeCurrentColor;

                    // The segment that just gained a stack is tracked separately, so the frame its
                    // slide-in completes can fire the impact effects.
                    if (dmgChargeImpactEfxStack > 0 && dmgChargeImpactEfxStack == index + 1)
                    {
                        float lastTime = dmgChargeGaugeFade[index].x;

                        dmgChargeGaugeFade[index] = MathX.Fade01(dmgChargeGaugeFade[index], 12.00000f);

                        // Fires once: only on the frame x actually moves and reaches 1. It then
                        // triggers the root shake, text pop and flash, and resets the tracker to
                        // -1.
                        if(lastTime != dmgChargeGaugeFade[index].x && dmgChargeGaugeFade[index].x >= 1.00000f)
                        {
                            dmgChargeImpactEfxStack = -1;
                            dmgChargeRootRectFade.x = 0.00000f;
                            dmgChargeTextFade.x = 1.00000f;
                            dmgChargeEfxGroupFade.x = 1.00000f;
                            // The percentage is stacks times percent per stack, so 4 stacks at 5%
                            // read "20%".
                            dmgChargeText.text = (DataManager.characterBattleParameter.damageChargeStack * DataManager.characterBattleParameter.damageChargePerStack) + "%";
                        }
                    }
                    else
                    {
                        dmgChargeGaugeFade[index] = MathX.Fade01(dmgChargeGaugeFade[index], 12.00000f);
                    }

                    dmgChargeRectPositionTemp.y = 0.00000f;
                    // Each segment slides 25 px into place, from -25 × index + 25 to -25 × index;
                    // segment 2 moves from -25 to -50.
                    dmgChargeRectPositionTemp.x = MathX.Lerp((index * -25.00000f) + 25.00000f, (index * -25.00000f), dmgChargeGaugePositionCurve.Evaluate(dmgChargeGaugeFade[index].x));
                    dmgChargeGauge[index].rectTransform.anchoredPosition = dmgChargeRectPositionTemp;
                }
                else
                {
                    dmgChargeGauge[index].color = Color.clear;
                }
            }

            // The summary phase starts from x 0. dmgChargeCloseDelay sets its text goal to 1,
            // which slides the percent text from x 358 to 82 and the label from -260 to -460.
            dmgChargeSummaryTextFade = MathX.Fade01(dmgChargeSummaryTextFade, 4.80000f);
            dmgChargeRectPositionTemp.y = -7.00000f;
            dmgChargeRectPositionTemp.x = MathX.Lerp(358.00000f, 82.00000f, dmgChargeSummaryFadeCurve.Evaluate(dmgChargeSummaryTextFade.x));
            dmgChargeTextRect.anchoredPosition = dmgChargeRectPositionTemp;

            dmgChargeRectPositionTemp.y = 46.00000f;
            dmgChargeRectPositionTemp.x = MathX.Lerp(-260.00000f, -460.00000f, dmgChargeSummaryFadeCurve.Evaluate(dmgChargeSummaryTextFade.x));
            dmgChargeLabelRect.anchoredPosition = dmgChargeRectPositionTemp;

            // dmgChargeCloseDelay sets the gauge summary goal to 0, which fades the background and
            // the segments out quickly at speed 16.
            dmgChargeSummaryGaugeFade = MathX.Fade01(dmgChargeSummaryGaugeFade, 16.00000f);
            dmgChargeBGRenderer.SetAlpha(dmgChargeSummaryGaugeFade.x);
            dmgChargeGaugeGroup.alpha = dmgChargeSummaryGaugeFade.x;

            // Time elapsed as a fraction of the 1.8 s window. It passes 1 after the window ends,
            // since nothing clamps it.
            dmgChargeTimeGaugeRate = (Time.time - dmgChargeTime.x) / dmgChargeTimeDuration;

            // The window stays open while ceil(max × time left) is still above the stacks earned.
            // At 12 stacks and half the time gone, the cap is 6, so 6 stacks end the window at
            // once.
            if(Mathf.CeilToInt(dmgChargeMaxStack * (1.00000f - dmgChargeTimeGaugeRate)) > DataManager.characterBattleParameter.damageChargeStack)
            {
                dmgChargeRectPositionTemp.y = 0.00000f;
                dmgChargeRectPositionTemp.x = MathX.Lerp(dmgChargeTimeGaugePositionMinMax.x, dmgChargeTimeGaugePositionMinMax.y, dmgChargeTimeGaugeRate);
                dmgChargeTimeGaugeRect.anchoredPosition = dmgChargeRectPositionTemp;
            }
            else
            {
                // When the cap meets the stacks, the close sequence starts once; the flag keeps
                // later frames from starting it again.
                if(dmgChargeGroupControl.enabled == true && dmgChargeClosing == false)
                {
                    StartCoroutine(dmgChargeCloseDelay());
                }
            }
        }
    }

    public void dmgChargeOpen(int maxStack, int damagePerStack)
    {
        // Opening a window resets the shared stack count and sets the percent per stack; the stack
        // count therefore always restarts from 0.
        dmgChargeMaxStack = maxStack;
        // Written to the shared battle parameters, so the value this window earns is visible to
        // code outside the UI.
        DataManager.characterBattleParameter.damageChargeStack = 0;
        DataManager.characterBattleParameter.damageChargePerStack = damagePerStack;

        for (int index = 0; index < dmgChargeGauge.Length; index++)
        {
            dmgChargeGauge[index].color = Color.clear;

            dmgChargeGaugeFade[index] = Vector2.zero;
        }

        // The root shake is left finished and the text and flash are left at rest, so no impact
        // plays until the first added stack.
        dmgChargeRootRectFade.x = 1.00000f;

        dmgChargeTextFade.x = 0.00000f;

        dmgChargeEfxGroupFade.x = 0.00000f;

        dmgChargeText.text = "0%";

        // Stores the open and close times of the 1.8 s window from the current Time.time.
        dmgChargeTime.x = Time.time;
        dmgChargeTime.y = Time.time + dmgChargeTimeDuration;

        dmgChargeClosing = false;

        dmgChargeTimeGaugeRate = 0.00000f;
        // The time marker starts at the left end of the last segment: for 12 stacks at x -310,
        // moving to -10 over the window.
        dmgChargeTimeGaugePositionMinMax.x = -10.00000f + maxStack * -25.00000f;
        dmgChargeTimeGaugePositionMinMax.y = -10.00000f;
        dmgChargeTimeGaugeRect.anchoredPosition = new Vector2(dmgChargeTimeGaugePositionMinMax.x, 0.00000f);

        // The summary starts hidden and the gauge fully visible, with the text and label placed at
        // their pre-slide positions.
        dmgChargeSummaryTextFade = Vector2.zero;
        dmgChargeTextRect.anchoredPosition = new Vector2(358.00000f, -7.00000f);
        dmgChargeLabelRect.anchoredPosition = new Vector2(-260.00000f, 46.00000f);
        dmgChargeSummaryGaugeFade = Vector2.one;
        dmgChargeBGRenderer.SetAlpha(1.00000f);
        dmgChargeGaugeGroup.alpha = 1.00000f;

        StopCoroutine(dmgChargeCloseDelay());

        // The panel is toggled open last, after all state is reset, so its first visible frame is
        // already clean.
        dmgChargeGroupControl.toggle(true);
    }

    public void dmgChargeClose()
    {
        dmgChargeGroupControl.toggle(false);
    }

    private IEnumerator dmgChargeCloseDelay()
    {
        // Marked at once, before the first wait, so dmgChargeUpdate stops starting more close
        // sequences.
        dmgChargeClosing = true;
        yield return new WaitForSeconds(0.12500f);
        // After 0.125 s the summary text slides in and the gauge fades; 0.84 s later the panel
        // closes.
        dmgChargeSummaryTextFade.y = 1.00000f;
        dmgChargeSummaryGaugeFade.y = 0.00000f;
        yield return new WaitForSeconds(0.84000f);
        dmgChargeClose();
    }

    private void dmgChargeAdd()
    {
        // Presses after the window's end time are ignored.
        if (Time.time <= dmgChargeTime.y)
        {
            // mod is the fraction of the window still left; 0.9 s into 1.8 s gives 0.5.
            float mod = 1.00000f - ((Time.time - dmgChargeTime.x) / dmgChargeTimeDuration); 

            // The stack cap shrinks over time: with 12 max and half the window left, stacks can
            // grow only while below floor(12 × 0.5) = 6.
            if (DataManager.characterBattleParameter.damageChargeStack < Mathf.FloorToInt(dmgChargeMaxStack * mod))
            {
                DataManager.characterBattleParameter.damageChargeStack++;
                // Records which segment must play its slide-in and, when it lands, the impact
                // effects.
                dmgChargeImpactEfxStack = DataManager.characterBattleParameter.damageChargeStack;
            }
        }
    }

    // ******************************************
    // Damage Effects

    public void dmgEfxHardTrigger()
    {
        // Hard hits closer than 0.125 s apart are ignored, including their frame freeze.
        if (Time.time - damageEfxLastTime[0] > 0.12500f)
        {
            // Each hit tilts the overlay by a random angle between -5 and 5 degrees.
            groupDamageEfx_Rect[0].localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-5.00000f, 5.00000f));
            // The control is forced fully open with alpha 1 and then toggled off, so the overlay
            // shows at once and dmgEfxUpdate fades it out.
            UIX.groupMissionDamageEfxHard.enabled = true;
            UIX.groupMissionDamageEfxHard.fade = Vector2.one;
            UIX.groupMissionDamageEfxHard.canvasGroup.alpha = 1.00000f;
            UIX.groupMissionDamageEfxHard.canvasGroup.gameObject.SetActive(true);
            UIX.groupMissionDamageEfxHard.toggle(false);

            damageEfxLastTime[0] = Time.time;

            // Every accepted hard hit asks for a freeze; the processing flag inside the coroutine
            // drops requests while a freeze is running.
            StartCoroutine(dmgEfxHardFrameFreeze());
        }
    }

    private IEnumerator dmgEfxHardFrameFreeze()
    {
        // The flag is set before the first wait and cleared only after timeScale returns to 1, so
        // two hits cannot nest freezes.
        if (dmgEfxHardFrameFreezeProcessing == false)
        {
            dmgEfxHardFrameFreezeProcessing = true;
            yield return new WaitForSeconds(0.12500f);
            // The freeze starts 0.125 s of scaled time after the hit and lasts 0.12 s measured in
            // real time, because scaled time stands still while timeScale is 0.
            float LastTime = Time.realtimeSinceStartup;
            Time.timeScale = 0.00000f;

            // Ends by setting timeScale to 1, which also overrides any other slow-down that was
            // active when the freeze began.
            while (Time.realtimeSinceStartup - LastTime < 0.12000f)
            {
                yield return new WaitForEndOfFrame();
            }

            Time.timeScale = 1.00000f;
            dmgEfxHardFrameFreezeProcessing = false;
        }
    }

    public void dmgEfxSoftTrigger()
    {
        // Same scheme as the hard hit, with a full random spin of 0 to 360 degrees and no freeze.
        if (Time.time - damageEfxLastTime[1] > 0.12500f)
        {
            groupDamageEfx_Rect[1].localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0.00000f, 360.00000f));
            UIX.groupMissionDamageEfxSoft.enabled = true;
            UIX.groupMissionDamageEfxSoft.fade = Vector2.one;
            UIX.groupMissionDamageEfxSoft.canvasGroup.alpha = 1.00000f;
            UIX.groupMissionDamageEfxSoft.canvasGroup.gameObject.SetActive(true);
            UIX.groupMissionDamageEfxSoft.toggle(false);

            damageEfxLastTime[1] = Time.time;
        }
    }

    public IEnumerator dmgEfxDeadTrigger()
    {
        // The dead overlay opens at full alpha, shakes the camera, and after one frame halves
        // timeScale and starts fading out.
        UIX.groupMissionDamageEfxDead.enabled = true;
        UIX.groupMissionDamageEfxDead.fade = Vector2.one;
        UIX.groupMissionDamageEfxDead.canvasGroup.alpha = 1.00000f;
        UIX.groupMissionDamageEfxDead.canvasGroup.gameObject.SetActive(true);
        // Camera shake values are passed straight to CameraControl.
        CameraControl.main.shakeEfxStart(0.03200f, 0.50000f);

        // Waiting for the end of the frame lets the full-alpha overlay render once before the
        // fade-out begins.
        yield return new WaitForEndOfFrame();
        Time.timeScale = 0.50000f;
        UIX.groupMissionDamageEfxDead.toggle(false);
    }

    public void dmgEfxUpdate()
    {
        // The hard and soft overlays fade at 6.2 and grow from 0.75 to full size as they vanish;
        // buttonActionCurve is read at 1 - fade.
        UIX.groupMissionDamageEfxHard.update(groupDamageEfxCurve, 6.20000f);
        if (UIX.groupMissionDamageEfxHard.fade.x > 0.00000f)
        {
            groupDamageEfx_Rect[0].localScale = VectorX.LerpV3(Vector3.one * 0.75f, Vector3.one, buttonActionCurve.Evaluate(1.00000f - UIX.groupMissionDamageEfxHard.fade.x));
        }

        UIX.groupMissionDamageEfxSoft.update(groupDamageEfxCurve, 6.20000f);
        if (UIX.groupMissionDamageEfxSoft.fade.x > 0.00000f)
        {
            groupDamageEfx_Rect[1].localScale = VectorX.LerpV3(Vector3.one * 0.75f, Vector3.one, buttonActionCurve.Evaluate(1.00000f - UIX.groupMissionDamageEfxSoft.fade.x));
        }

        // The dead overlay fades slowly (0.6) and grows from 0.75× to 3× as it vanishes; the
        // victory overlay fades at 3.2 and grows to 2×.
        UIX.groupMissionDamageEfxDead.update(gameoverFadeCurve, 0.60000f);
        if (UIX.groupMissionDamageEfxDead.fade.x > 0.00000f)
        {
            groupDamageEfx_Rect[2].localScale = VectorX.LerpV3(Vector3.one * 0.75f, Vector3.one * 3.00000f, 1.00000f - UIX.groupMissionDamageEfxDead.fade.x);
        }

        UIX.groupMissionDamageEfxVictory.update(gameoverFadeCurve, 3.20000f);
        if (UIX.groupMissionDamageEfxVictory.fade.x > 0.00000f)
        {
            groupDamageEfx_Rect[3].localScale = VectorX.LerpV3(Vector3.one * 0.75f, Vector3.one * 2.00000f, 1.00000f - UIX.groupMissionDamageEfxVictory.fade.x);
        }
    }

    public IEnumerator dmgEfxVictoryTrigger()
    {
        // Shown at full alpha for one frame, then set to fade while the game is frozen and eased
        // back to speed.
        UIX.groupMissionDamageEfxVictory.enabled = true;
        UIX.groupMissionDamageEfxVictory.fade = Vector2.one;
        UIX.groupMissionDamageEfxVictory.canvasGroup.alpha = 1.00000f;
        UIX.groupMissionDamageEfxVictory.canvasGroup.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        UIX.groupMissionDamageEfxVictory.toggle(false);
        // Real time is used here because Time.time stops while timeScale is 0.
        float LastTime = Time.realtimeSinceStartup;
        Time.timeScale = 0.00000f;

        // For 2 real seconds timeScale follows the victory curve, read at elapsed × 0.5 so it runs
        // from 0 to 1; afterwards it is set back to 1.
        while (Time.realtimeSinceStartup - LastTime <= 2.00000f)
        {
            yield return new WaitForEndOfFrame();
            Time.timeScale = groupVictoryEfxCurve.Evaluate((Time.realtimeSinceStartup - LastTime) * 0.50000f);
        }

        Time.timeScale = 1.00000f;
    }

    // ******************************************
    // Mission Event

    private void missionEventUpdate()
    {
        // Each mission and battle banner fades at 0.6 and is skipped while fully hidden.
        UIX.groupMissionEventStart.update(eventMissionFadeCurve, 0.60000f);
        if (UIX.groupMissionEventStart.fade.x > 0.00000f)
        {
            // The banner crosses from x -1280 to 1280 through the move curve, keeping its own y.
            missionEvent_TempPos.x = Mathf.Lerp(-1280.00000f, 1280.00000f, eventMissionMoveCurve.Evaluate(UIX.groupMissionEventStart.fade.x));
            missionEvent_TempPos.y = UIX.groupMissionEventStart.canvasRect.anchoredPosition.y;
            UIX.groupMissionEventStart.canvasRect.anchoredPosition = missionEvent_TempPos;
        }

        UIX.groupMissionEventComplete.update(eventMissionFadeCurve, 0.60000f);
        if (UIX.groupMissionEventComplete.fade.x > 0.00000f)
        {
            missionEvent_TempPos.x = Mathf.Lerp(-1280.00000f, 1280.00000f, eventMissionMoveCurve.Evaluate(UIX.groupMissionEventComplete.fade.x));
            missionEvent_TempPos.y = UIX.groupMissionEventComplete.canvasRect.anchoredPosition.y;
            UIX.groupMissionEventComplete.canvasRect.anchoredPosition = missionEvent_TempPos;
        }

            // ------------------------------

        UIX.groupBattleEventStart.update(eventMissionFadeCurve, 0.60000f);
        if (UIX.groupBattleEventStart.fade.x > 0.00000f)
        {
            missionEvent_TempPos.x = Mathf.Lerp(-1280.00000f, 1280.00000f, eventMissionMoveCurve.Evaluate(UIX.groupBattleEventStart.fade.x));
            missionEvent_TempPos.y = UIX.groupBattleEventStart.canvasRect.anchoredPosition.y;
            UIX.groupBattleEventStart.canvasRect.anchoredPosition = missionEvent_TempPos;
        }

        UIX.groupBattleEventEnd.update(eventMissionFadeCurve, 0.60000f);
        if (UIX.groupBattleEventEnd.fade.x > 0.00000f)
        {
            missionEvent_TempPos.x = Mathf.Lerp(-1280.00000f, 1280.00000f, eventMissionMoveCurve.Evaluate(UIX.groupBattleEventEnd.fade.x));
            missionEvent_TempPos.y = UIX.groupBattleEventEnd.canvasRect.anchoredPosition.y;
            UIX.groupBattleEventEnd.canvasRect.anchoredPosition = missionEvent_TempPos;
        }

        // The event background's height shrinks from 360 to 120 through its scale curve as it
        // fades in.
        UIX.groupStageEventBG.update(eventMissionBGFadeCurve, 0.60000f);
        if (UIX.groupStageEventBG.fade.x > 0.00000f)
        {
            eventMissionBGImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, MathX.Lerp(360.00000f, 120.00000f, eventMissionBGScaleCurve.Evaluate(UIX.groupStageEventBG.fade.x)));
        }
    }

    // ******************************************
    // Story

    public void storyStart(int storyId)
    {
        // All dialogue text is resolved up front into per-step arrays, so stepping later only
        // copies strings.
        storyData = DataBase.AccessData<DataBaseStory>(storyId);

        storyStep_Title = new string[storyData.dialogueData.Count];
        storyStep_Content = new string[storyData.dialogueData.Count];
        storyStep_Flags = new bool[storyData.dialogueData.Count];

        LocalizeManager localize = ClientManager.loadLocalize("Story");

        string result = string.Empty;
        string[] resultArray;

        // Used to fill the [Name] placeholder in both title and content.
        string characterName = DataManager.dataAccount.getCurrentCharacter().Name;

        // Each step's text key is the story id, ">" and the two-digit step index: story 12, step 3
        // uses "12>03".
        for (int index = 0; index < storyData.dialogueData.Count; index++)
        {
            result = localize.getContent(storyId + ">" + string.Format("{0:00}", index)).text;

            // A step whose text lookup returns "N/A" keeps an empty title and content but still
            // counts as a step.
            if (result == "N/A")
            {
                storyStep_Title[index] = string.Empty;
                storyStep_Content[index] = string.Empty;
            }
            else
            {
                // Text is split on '#': the first part is the title and the second the content,
                // with [Name] replaced in both.
                resultArray = result.Split('#');

                storyStep_Title[index] = resultArray[0].Replace("[Name]", characterName);
                storyStep_Content[index] = resultArray[1].Replace("[Name]", characterName);
            }

            storyStep_Flags[index] = false;
        }

        // Every visual is reset to empty or transparent, so leftovers from an earlier story never
        // show.
        storySpriteRoot.anchoredPosition = Vector2.zero;
        storyShakeFade = Vector2.one;
        storyTitle_Text.text = string.Empty;
        storyContent_Text.text = string.Empty;
        storyNextIcon.color = storyContent_Text.color = storyTitle_Text.color = storyContentColorFade[0];
        storySpriteFade = Vector2.zero;
        storySprite.color = storyContentColorFade[0];
        storyLastSpriteId = -1;
        storyContent_Panel.rectTransform.localScale = Vector3.one;
        storyAlertFade = Vector2.one;
        storyBGColor[0] = storyBGColor[1] = Color.clear;
        storyBGFade = Vector2.one;
        storyBGImage.color = Color.clear;
        // -1 marks "before the first step": taps are ignored until storyStepProgress has shown
        // step 0.
        storyStep_Current = -1;

        UIX.groupStory.toggle(true);

        // Opens the panel first, then starts the step coroutine, which waits 0.5 s before showing
        // step 0.
        StartCoroutine(storyStepProgress());
    }

    public void storyInputNext()
    {
        // A step can be tapped past only once; the flag blocks a second tap on the same step from
        // advancing twice.
        if (storyStep_Current > -1 && storyStep_Flags[storyStep_Current] == false)
        {
            storyStep_Flags[storyStep_Current] = true;

            // Any step but the last advances to the next one; tapping past the last step closes
            // the story.
            if (storyStep_Current < storyStep_Flags.Length - 1)
            {
                StartCoroutine(storyStepProgress());
            }
            else
            {
                storyEnd();
            }
        }
    }

    public void storyInputSkip()
    {
        // Skip works only after the first step is shown, matching storyInputNext.
        if (storyStep_Current > -1)
        {
            storyEnd();
        }
    }

    private void storyEnd()
    {
        UIX.groupStory.toggle(false);
    }

    private IEnumerator storyStepProgress()
    {
        // Only the first step waits, 0.5 s, letting the panel slide in. Later steps run to the end
        // at once when started.
        if (storyStep_Current == -1)
        {
            yield return new WaitForSeconds(0.50000f);
        }

        // The index is advanced before reading, so from -1 the first shown step is 0.
        storyStep_Current++;

        storyTitle_Text.text = storyStep_Title[storyStep_Current];
        storyContent_Text.text = storyStep_Content[storyStep_Current];
        storyContentFade.x = 0.00000f;

        storyNextIcon.color = storyContent_Text.color = storyTitle_Text.color = storyContentColorFade[0];

        // Flag 3 shows a sprite. The same sprite id as the previous step keeps the one already
        // shown without reloading or fading it again.
        if (storyData.dialogueData[storyStep_Current].getFlagValue(3) == true)
        {
            int spriteId = storyData.dialogueData[storyStep_Current].spriteID;

            if (spriteId != storyLastSpriteId)
            {
                // The bundle name, asset name and path are all built from the sprite id padded to
                // five digits.
                storySprite.sprite = DataManager.assetLoad<Sprite>(
                    string.Format("asb_npcspr{0:00000}.unity3d", spriteId),
                    string.Format("texSprite_{0:00000}", spriteId),
                    string.Format("Assets/Bundles/Sprites/npcSpr{0:00000}/texSprite_{0:00000}.tga", spriteId));

                // The sprite is drawn at 1.333× its pixel size in both directions.
                storySprite.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, storySprite.sprite.rect.width * 1.33300f);
                storySprite.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, storySprite.sprite.rect.height * 1.33300f);
                // Placement uses the sprite pivot, so a pivot at the sprite centre gives x 0, and
                // y is 130 minus the scaled pivot height.
                storySprite.rectTransform.anchoredPosition = new Vector2(storySprite.sprite.rect.width * 1.33300f * 0.50000f - storySprite.sprite.pivot.x * 1.33300f, 130.00000f - storySprite.sprite.pivot.y * 1.33300f);

                storySpriteFade.x = 0.00000f;
                storySpriteFade.y = 1.00000f;

                storyLastSpriteId = spriteId;
            }
        }
        else
        {
            // A step without a sprite fades the sprite out and forgets its id, so the same sprite
            // on a later step fades in again.
            storySpriteFade.y = 0.00000f;

            storyLastSpriteId = -1;
        }

        // Flag 0 plays the alert pulse on the panel; without it the pulse is ended and the panel
        // scale reset.
        if (storyData.dialogueData[storyStep_Current].getFlagValue(0) == true)
        {
            storyAlertFade.x = 0.00000f;
        }
        else
        {
            storyAlertFade.x = 1.00000f;
            storyContent_Panel.rectTransform.localScale = Vector3.one;
        }

        // Flag 1 shakes the sprite; without it the shake is ended and the sprite returned to its
        // origin.
        if (storyData.dialogueData[storyStep_Current].getFlagValue(1) == true)
        {
            storyShakeFade.x = 0.00000f;
        }
        else
        {
            storyShakeFade.x = 1.00000f;
            storySpriteRoot.anchoredPosition = Vector2.zero;
        }

        // The background always restarts its blend: from the previous step's colour to this step's
        // colour (flag 2) or to clear.
        storyBGFade.x = 0.00000f;

        if (storyData.dialogueData[storyStep_Current].getFlagValue(2) == true)
        {
            storyBGColor[0] = storyBGColor[1];
            storyBGColor[1] = storyData.dialogueData[storyStep_Current].bgColor;
        }
        else
        {
            storyBGColor[0] = storyBGColor[1];
            storyBGColor[1] = Color.clear;
        }

        yield break;
    }

    private void storyUpdate()
    {
        // The story group fades on its own curve at the default speed, and per-frame effects run
        // only while it is visible.
        UIX.groupStory.update(storyGroupCurve);

        if (UIX.groupStory.fade.x > 0.00000f)
        {
            // Title, content and next icon fade in together at 2.4 after each step change.
            storyContentFade = MathX.Fade01(storyContentFade, 2.40000f);
            storyNextIcon.color = storyContent_Text.color = storyTitle_Text.color = ColorX.Lerp(storyContentColorFade[0], storyContentColorFade[1], storyContentFade.x);
            // The next icon is kept hidden during the opening wait and follows the text colour
            // once a step is showing.
            if (storyStep_Current > -1)
            {
                storyNextIcon.color = storyTitle_Text.color;
            }
            else
            {
                storyNextIcon.color = storyContentColorFade[0];
            }

            storyPanel_TempPos.x = storyContent_Panel.rectTransform.anchoredPosition.x;
            // The panel rises from y -299 to -4 as the group fades in, keeping its x.
            storyPanel_TempPos.y = MathX.Lerp(-299.00000f, -4.00000f, storyGroupCurve.Evaluate(UIX.groupStory.fade.x));
            storyContent_Panel.rectTransform.anchoredPosition = storyPanel_TempPos;

            storyPanel_TempPos.x = storyNextIcon.rectTransform.anchoredPosition.x;
            // The next icon bobs between y -3 and 3 in a sine at 12 rad/s.
            storyPanel_TempPos.y = MathX.Lerp(-3.00000f, 3.00000f, (Mathf.Sin(Time.time * 12.00000f) + 1.00000f) * 0.50000f);
            storyNextIcon.rectTransform.anchoredPosition = storyPanel_TempPos;

            storySpriteFade = MathX.Fade01(storySpriteFade, 3.60000f);
            storySprite.color = ColorX.Lerp(storyContentColorFade[0], storyContentColorFade[1], storySpriteFade.x);

            storyAlertFade = MathX.Fade01(storyAlertFade, 3.00000f);
            storyContent_Panel.rectTransform.localScale = VectorX.LerpV3(Vector3.one, Vector3.one * 1.08f, storyAlertCurve.Evaluate(storyAlertFade.x));

            storyShakeFade = MathX.Fade01(storyShakeFade, 2.40000f);
            // The shake picks a new random offset of up to 12 px each frame, scaled by the curve
            // as storyShakeFade.x rises from 0.
            storySpriteRoot.anchoredPosition = VectorX.LerpV2(Vector2.zero, new Vector2(UnityEngine.Random.Range(-12.00000f, 12.00000f), UnityEngine.Random.Range(-12.00000f, 12.00000f)), storyShakeCurve.Evaluate(storyShakeFade.x));

            // The background colour blends from the previous step's colour to the current one at
            // speed 6.4.
            storyBGFade = MathX.Fade01(storyBGFade, 6.40000f);
            storyBGImage.color = ColorX.Lerp(storyBGColor[0], storyBGColor[1], storyBGFade.x);
        }
    }

    // ******************************************
    // Pause and Continue

    public void pauseTrigger(bool state)
    {
        // The panel toggles first. Its fade uses unscaled time in pauseUpdate, so it still
        // animates after timeScale drops to 0.
        pauseGroupControl.toggle(state);

        if (state == true)
        {
            pauseTexts[0].text = DataManager.battleProgress.clearGroupTotal.ToString();

            // The usage time is scaled by 0.001 before the same split as infoTimeContent: 125370
            // becomes 125.37, shown as "02:05:37".
            float totalTime = DataManager.battleProgress.getTotalUsageTime() * 0.001f;
            int totalTimeInt = Mathf.FloorToInt(totalTime);
            int timeResultSeconds = totalTimeInt % 60;
            int TimeResultMinutes = ((totalTimeInt % 3600) - timeResultSeconds) / 60;
            pauseTexts[1].text = string.Format("{0:00}:{1:00}:{2:00}", TimeResultMinutes, timeResultSeconds, Mathf.FloorToInt(totalTime * 100.00000f) % 100);

            pauseTexts[2].text = DataManager.battleProgress.getTotalScore().ToString();

            pauseTexts[3].text = DataManager.battleProgress.getTotalReward().ToString();

            // Resuming always sets timeScale to 1, which also ends any slow-down that was running
            // before the pause.
            Time.timeScale = 0.00000f;
        }
        else
        {
            Time.timeScale = 1.00000f;
        }
    }

    private void pauseUpdate()
    {
        // Unscaled delta keeps the pause fade moving while the game is frozen.
        pauseGroupControl.update(globalPanelFadeCurve, 6.40000f, Time.unscaledDeltaTime);
    }

    public void pauseShopOpen()
    {
        shopOpen();
    }

    public IEnumerator continueTrigger(bool state)
    {
        // Showing the screen writes the token and credit counts and the cost, then stops every
        // monster and turns off global AI thinking.
        if (state == true)
        {
            // Set before the waits, so a continue chosen during them clears it and keeps the
            // freeze further down from happening.
            continueScreenProcessing = true;
            continueValue[0].text = "x" + DataManager.dataAccount.token;
            continueValue[1].text = "x" + DataManager.characterBattleParameter.continueCredit;
            continueValue[2].text = "USE " + ConfigBattle.GetData().continueCost + " TOKENS";

            DataStateCharacter currClassID = DataManager.dataAccount.getCurrentCharacter();
            continueImages[0].sprite = infoAvatarSprite[(int)(currClassID.classType) / 100 - 1];

            // Null entries in the monster table are skipped.
            foreach (KeyValuePair<int, MonDirector> mon in ClientManager.monsters)
            {
                if (mon.Value != null)
                {
                    mon.Value.monAI.reqStopMove("UI Continue Menu");
                }
            }
            // Global AI thinking stays off until the continue path turns it back on 1.44 s after
            // resuming.
            MonAI.GlobalAIThink = false;

            continueGroupEnabled = true;
            // Game over fades in first, and the continue buttons appear 1.2 s later.
            gameoverGroupControl.toggle(true);

            // These waits use scaled time, so they run on whatever timeScale is active when the
            // continue screen opens.
            yield return new WaitForSeconds(1.20000f);

            continueGroupControl.toggle(true);

            yield return new WaitForSeconds(0.84000f);

            // Freezes the game only if the screen has not been closed during the waits.
            if (continueScreenProcessing == true)
            {
                Time.timeScale = 0.00000f;
            }

            yield break;
        }
        // The hide path refreshes the counts (the token count may have changed on the server),
        // restores time and input, and closes both panels.
        continueValue[0].text = "x" + DataManager.dataAccount.token;
        continueValue[1].text = "x" + DataManager.characterBattleParameter.continueCredit;
        continueScreenProcessing = false;

        // timeScale is restored before the waits below, so they run in normal scaled time.
        Time.timeScale = 1.00000f;
        continueGroupEnabled = false;
        continueGroupControl.toggle(false);
        gameoverGroupControl.toggle(false);
        UIX.groupPlayController.toggle(true);

        // The character revives 0.8 s after the panels start closing, and monsters resume thinking
        // 0.64 s after that.
        yield return new WaitForSeconds(0.80000f);
        ProcessManager.characterContinue();

        yield return new WaitForSeconds(0.64000f);
        MonAI.GlobalAIThink = true;
    }

    public void continueAction(int method)
    {
        // Ignored while a continue is already in progress, so repeated taps send one request.
        if (continueProcessing == false)
        {
            // Method 0 pays with tokens through a server request; its result arrives through
            // ContinueSuccess or ContinueFail. Any other method uses a local continue credit and
            // succeeds at once.
            if (method == 0)
            {
                if (DataManager.dataAccount.token >= ConfigBattle.GetData().continueCost)
                {
                    continueProcessing = true;
                    // Only the token balance is checked here; the token count shown is refreshed
                    // when the continue screen closes.
                    NetworkManager.main.reqBattleContinue();
                }
            }
            else
            {
                // The credit is removed locally before resuming.
                if (DataManager.characterBattleParameter.continueCredit >= 1)
                {
                    continueProcessing = true;
                    DataManager.characterBattleParameter.continueCredit--;
                    ContinueSuccess();
                }
            }
        }
    }

    public void ContinueFail()
    {
        // Clears the in-progress flag so the player can try again; the continue screen stays open.
        continueProcessing = false;
    }

    public void ContinueSuccess()
    {
        // Starts the resume sequence and allows new continue actions.
        StartCoroutine(continueTrigger(false));
        continueProcessing = false;
    }

    // ******************************************
    // Shop

    public void shopTab(int index)
    {
        // Stores the tab, so a later shopOpen reopens the same tab.
        shopTabIndex = index;
        UIShop.main.shopTabInitialize(shopTabIndex);
        shopTabControl.ToggleTab(shopTabIndex);
    }

    private void shopOpen()
    {
        // Balances are refreshed before the panel opens, and the last used tab is restored last.
        shopInfoUpdate();
        UIShop.main.shopEnter();
        shopTabControl.tabMenuGroup_Control.toggle(true);
        shopTabControl.shareContentGroup_Control.toggle(true);
        shopMenuGroupControl.toggle(true);

        // shopTab both builds the tab content and switches the tab menu.
        shopTab(shopTabIndex);
    }

    public void shopClose()
    {
        // The tab menu is closed and its content cleared before the outer menu fades out and
        // UIShop is told it has exited.
        shopTabControl.tabMenuGroup_Control.toggle(false);

        shopTabControl.ClearContent();

        shopMenuGroupControl.toggle(false);

        UIShop.main.shopExit();
    }

    private void shopUpdate()
    {
        shopTabControl.Update(tabGroup_FadeCurve);

        // The menu fades with unscaled time, so it animates while the pause has frozen the game.
        shopMenuGroupControl.update(globalPanelFadeCurve, 3.20000f, Time.unscaledDeltaTime);
    }

    public void shopInfoUpdate()
    {
        shopMenuText[0].text = DataManager.dataAccount.beru.ToString();
        shopMenuText[1].text = DataManager.dataAccount.token.ToString();
    }

    // ******************************************
    // Warning Boss

    public void warnOpen(MonDirector boss)
    {
        // Freezes the game for the whole warning, so all timing below is taken from
        // realtimeSinceStartup.
        Time.timeScale = 0.00000f;
        warnUpdateLastTime = Time.realtimeSinceStartup;
        warnStartTime = Time.realtimeSinceStartup;

        // Resets the warning text scale and scroll position, so a second warning starts from the
        // same look.
        warnTextRect[0].localScale = Vector3.one * 1.20000f;
        warnTextRect[1].anchoredPosition = new Vector2(0.00000f, warnTextRect[1].anchoredPosition.y);
        StartCoroutine(warningProcess(boss));
    }

    private IEnumerator warningProcess(MonDirector boss)
    {
        UIX.groupMissionWarn.toggle(true);
        // The boss's opening act returns its duration, which sets how long the warning stays up
        // and how long the camera cutscene runs.
        float duration = boss.playOpenAct();

        // The camera cutscene runs on CameraControl's own coroutine, alongside this loop.
        CameraControl.main.StartCoroutine(CameraControl.main.startBossCutscene(boss, duration));

        float rotateStock = 0.00000f;

        while (true)
        {
            // Real elapsed time since the last loop is passed as the delta, since scaled delta is
            // zero during the freeze.
            UIX.groupMissionWarn.update(warnCurve, 3.20000f, Time.realtimeSinceStartup - warnUpdateLastTime);
            // The text is squashed from 8.4 to 1.2 in height. Reading the curve at fade × 2 makes
            // the squash finish in the first half of the fade.
            warnTextRect[0].localScale = new Vector3(1.20000f, MathX.Lerp(8.40000f, 1.20000f, warnCurve.Evaluate(UIX.groupMissionWarn.fade.x * 2.00000f)), 1.20000f);

            // The band scrolls left 360 units per real second and wraps every 1280, so it loops
            // seamlessly at that width.
            rotateStock += (Time.realtimeSinceStartup - warnUpdateLastTime) * 360.00000f;
            warnTextRect[1].anchoredPosition = new Vector2(-Mathf.Repeat(rotateStock, 1280.00000f), warnTextRect[1].anchoredPosition.y);

            warnUpdateLastTime = Time.realtimeSinceStartup;
            yield return new WaitForEndOfFrame();

            // Once the boss act's duration has passed in real time, the warning is toggled off
            // only once.
            if (Time.realtimeSinceStartup - warnStartTime > duration)
            {
                if (UIX.groupMissionWarn.enabled == true)
                {
                    UIX.groupMissionWarn.toggle(false);
                }
            }

            // The game resumes only after the warning has fully faded out, then the loop ends.
            if (UIX.groupMissionWarn.fade.x <= 0f && UIX.groupMissionWarn.enabled == false)
            {
                Time.timeScale = 1.00000f;
                break;
            }
        }
    }

    // ******************************************
    // Wave Report

    public IEnumerator waveReportOpenProcess(bool battleFail)
    {
        // ----------
        // Trigger Setup Group

        if (battleFail)
        {
            // On a failed battle the HUD is hidden and both spawning and the countdown stop before
            // the report opens.
            hudPlayToggle(false);

            DataManager.battleProgress.spawnMonsterEnabled = false;
            DataManager.battleProgress.timeCountdownEnabled = false;
        }

        // Cleared groups, total time, score and reward are written the same way as on the pause
        // panel.
        waveReportTexts[0].text = DataManager.battleProgress.clearGroupTotal.ToString();

        float totalTime = DataManager.battleProgress.getTotalUsageTime() * 0.001f;
        int totalTimeInt = Mathf.FloorToInt(totalTime);
        int timeResultSeconds = totalTimeInt % 60;
        int TimeResultMinutes = ((totalTimeInt % 3600) - timeResultSeconds) / 60;
        waveReportTexts[1].text = string.Format("{0:00}:{1:00}:{2:00}", TimeResultMinutes, timeResultSeconds, Mathf.FloorToInt(totalTime * 100.00000f) % 100);

        waveReportTexts[2].text = DataManager.battleProgress.getTotalScore().ToString();

        waveReportTexts[3].text = DataManager.battleProgress.getTotalReward().ToString();

        // The three labels show a block of three group numbers, and the marker sits on the current
        // one. Total 4 gives 4, 5, 6 with the marker at x -180; total 5 at 0; total 6 at 180.
        // Total 0 shows 1, 2, 3 at 180.
        int image1_group = DataManager.battleProgress.clearGroupTotal % 3;
        if (image1_group == 2)
        {
            image1_group = DataManager.battleProgress.clearGroupTotal - 1;
            waveReportRects[0].anchoredPosition = waveReportRects[1].anchoredPosition = waveReportRects[2].anchoredPosition = new Vector2(0.00000f, 0.00000f);
        }
        else if (image1_group == 1)
        {
            image1_group = DataManager.battleProgress.clearGroupTotal;
            waveReportRects[0].anchoredPosition = waveReportRects[1].anchoredPosition = waveReportRects[2].anchoredPosition = new Vector2(-180.00000f, 0.00000f);
        }
        else
        {
            image1_group = Mathf.Max(DataManager.battleProgress.clearGroupTotal - 2, 1);
            waveReportRects[0].anchoredPosition = waveReportRects[1].anchoredPosition = waveReportRects[2].anchoredPosition = new Vector2(180.00000f, 0.00000f);
        }

        // Shows the first group number of the block and the two after it.
        waveReportTexts[4].text = image1_group.ToString();
        waveReportTexts[5].text = (image1_group + 1).ToString();
        waveReportTexts[6].text = (image1_group + 2).ToString();

        // Every third cleared group, or a failure, shows the full report, which stays open for the
        // player's choice; other groups get a short report that closes itself.
        if ((DataManager.battleProgress.clearGroupTotal != 0 && DataManager.battleProgress.clearGroupTotal % 3 == 0) || battleFail == true)
        {
            waveReportObjects[0].SetActive(true);

            if (battleFail == true)
            {
                waveReportObjects[1].SetActive(false);
                waveReportObjects[2].SetActive(false);
            }
            else
            {
                waveReportObjects[1].SetActive(true);
                waveReportObjects[2].SetActive(true);
            }

            yield return new WaitForSeconds(0.80000f);

            // The monster pool is cleared and rebuilt while the report is still hidden, with short
            // waits between the steps.
            yield return ClientManager.main.StartCoroutine(ClientManager.main.battleClearMonsterPool());
            yield return new WaitForSeconds(0.10000f);
            yield return ClientManager.main.StartCoroutine(ClientManager.main.battleCreateMonsterPool());
            yield return new WaitForSeconds(0.24000f);

            waveReportGroupControl.toggle(true);
        }
        else
        {
            // Short report: the extra objects are hidden, it opens after 0.24 s, stays for 3 s,
            // and then runs the same close sequence as the continue button.
            waveReportObjects[0].SetActive(false);
            waveReportObjects[1].SetActive(false);
            waveReportObjects[2].SetActive(false);
            yield return new WaitForSeconds(0.24000f);

            waveReportGroupControl.toggle(true);
            // This wait uses scaled time, so a pause during it extends how long the short report
            // stays up.
            yield return new WaitForSeconds(3.00000f);

            StartCoroutine(waveReportCloseProcess());
        }
    }

    public IEnumerator waveReportCloseProcess()
    {
        // Closes the report, shows the enemy-stronger text 0.125 s later, and waits a further 0.64
        // s before the next group's timer starts.
        waveReportGroupControl.toggle(false);

        yield return new WaitForSeconds(0.12500f);
        StartCoroutine(enemyStrongerProcess());

        yield return new WaitForSeconds(0.64000f);

        // The time stock is reset for the next group and drawn on progress gauge 2 at 300 px × the
        // clamped rate; both eased-width fields take the same value so no trail shows.
        DataManager.battleProgress.resetTimeForNextGroup();
        // Clamp01 keeps the width within 0 to 300 px even if the stock is above the cap.
        battleBossHP_Rate = Mathf.Clamp01(DataManager.battleProgress.timeStock / DataManager.BattleProgress.timeStockCap);
        battleBossHP_GaugeWidth.x = battleBossHP_GaugeWidth.y = 300.00000f * battleBossHP_Rate;
        infoProgress_Gauge[2].rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, battleBossHP_GaugeWidth.x);

        // The HUD returns before the battle phase starts, so the player sees the panels come back
        // as fighting resumes.
        hudPlayToggle(true);
        DataManager.battleProgress.startBattlePhase();
    }

    public void waveReportAction(int action)
    {
        // Action 0 leaves with the reward, 1 goes on to the next group, and 2 saves through a
        // rewarded ad.
        if (action == 0)
        {
            rewardOpen();
        }
        else if (action == 1)
        {
            StartCoroutine(waveReportCloseProcess());
        }
        else if (action == 2)
        {
            saveGame();
        }
    }

    private void waveReportUpdate()
    {
        waveReportGroupControl.update(globalPanelFadeCurve);

        if (waveReportGroupControl.fade.x != 0.00000f)
        {
            // A sawtooth from 0 up to 1 that repeats about every 0.75 s, starting a quarter of the
            // way in. It grows the first icon from 0.1 to 0.6 and fades it out through the curve
            // as it grows.
            float reward_Image_Transition = (Mathf.Repeat(Time.time * 8.40000f + 1.5707964f, 6.2831855f) / 6.2831855f);
            waveReportRects[0].localScale = Vector3.one * MathX.Lerp(0.10000f, 0.60000f, reward_Image_Transition);
            waveReportRenderers[0].SetAlpha(globalPanelFadeCurve.Evaluate(1.00000f - reward_Image_Transition));

            // The continue hint bobs between y 16 and 40 in a sine at 8.4 rad/s.
            float waveReport_Continue_Transition = (Mathf.Sin(Time.time * 8.40000f) + 1.00000f) * 0.50000f;
            waveReportTempPosition.x = waveReportRects[2].anchoredPosition.x;
            waveReportTempPosition.y = MathX.Lerp(16.00000f, 40.00000f, waveReport_Continue_Transition);
            waveReportRects[2].anchoredPosition = waveReportTempPosition;
        }
    }

    public void rewardOpen()
    {
        // With no reward earned, the player is only asked to confirm leaving: "No" sends false and
        // "Yes" sends true to leaveBattleResult.
        if (DataManager.battleProgress.getTotalReward() <= 0)
        {
            // The first button is hidden; the callback names and arguments line up by index with
            // the button flags and labels.
            UINotice.Open(mainCanvas, "LEAVE BATTLE", "Are you sure you want to leave a battle ?", this, new bool[] { false, true, true }, new string[] { string.Empty, "No", "Yes" }, new string[] { "leaveBattleResult", "leaveBattleResult", "leaveBattleResult" }, new object[] { null, false, true });
        }
        else
        {
            rewardEfxClear();

            // The game freezes while the reward panel is open; rewardUpdate animates it on
            // unscaled time.
            Time.timeScale = 0.00000f;

            rewardText[2].text = rewardText[0].text = DataManager.battleProgress.getTotalReward().ToString();
            // Each pair of texts shows the plain reward and double that amount, for the normal and
            // ad choices.
            rewardText[3].text = rewardText[1].text = (DataManager.battleProgress.getTotalReward() * 2).ToString();

            // Layout is forced before the panel opens, so the new numbers are measured on the
            // first frame.
            Canvas.ForceUpdateCanvases();
            rewardGroupControl.toggle(true);
        }
    }

    public void rewardAction(int action)
    {
        // 0 claims the normal reward, 1 plays a rewarded ad for double, and 2 closes the panel.
        if(action == 0)
        {
            rewardProcess(0);
        }
        else if(action == 1)
        {
            // The connecting overlay uses task 1 while the ad loads; each ad callback ends task 1.
            connectStart(1);

                AdsManager.main.unityAds_Show(
                    "rewardedVideo",
                    this,
                    "reward_ADSComplete",
                    "reward_ADSSkip",
                    "reward_ADSFail");
        }
        else if(action == 2)
        {
            rewardClose();
        }
    }

    private void rewardClose()
    {
        rewardGroupControl.toggle(false);
    }

    private void reward_ADSComplete()
    {
        // A finished ad claims the doubled reward.
        connectEnd(1);

        Debug.Log("waveReward_ADSComplete");
        rewardProcess(1);
    }

    private void reward_ADSSkip()
    {
        connectEnd(1);

        Debug.Log("waveReward_ADSSkip");

        // A skipped ad shows a notice whose OK button claims the normal reward (status 2).
        UINotice.Open(mainCanvas, "NOTICE", "You skipped ADS, returning to lobby.", this,
            new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty },
            new string[] { "rewardProcess", "rewardProcess", "rewardProcess" }, new object[] { 2, null, null });
    }

    private void reward_ADSFail()
    {
        connectEnd(1);

        Debug.Log("waveReward_ADSFail");

        // A failed ad passes status 3, which rewardProcess ignores, so the reward panel stays
        // usable for another try.
        UINotice.Open(mainCanvas, "NOTICE", "Unable to retrieve ADS. Please retry at a later time.", this,
            new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty },
            new string[] { "rewardProcess", "rewardProcess", "rewardProcess" }, new object[] { 3, null, null });
    }

    public void rewardProcess(int watchADSStatus)
    {
        // The buttons are disabled after the first request is sent, so only one claim is sent;
        // rewardProcessResult enables them again on failure.
        if (rewardButtonEnabled == false) { return; }

        // Status 0 and 2 send the claim with the double flag at 0, and status 1 sends it at 1. All
        // three send the save data and whether booster 100 is active, as 1 or 0.
        if (watchADSStatus == 0)
        {
            NetworkManager.main.reqBattleReward(
                DataManager.dataAccount.chaPlayingSlot,
                JsonUtility.ToJson(DataManager.battleGetSaveData()),
                0,
                (DataManager.characterBattleParameter.ChkBooster(100) == true ? 1 : 0));

            rewardButtonEnabled = false;
        }
        else if (watchADSStatus == 1)
        {
            NetworkManager.main.reqBattleReward(
                DataManager.dataAccount.chaPlayingSlot,
                JsonUtility.ToJson(DataManager.battleGetSaveData()),
                1,
                (DataManager.characterBattleParameter.ChkBooster(100) == true ? 1 : 0));

            rewardButtonEnabled = false;
        }
        else if (watchADSStatus == 2)
        {
            NetworkManager.main.reqBattleReward(
                DataManager.dataAccount.chaPlayingSlot,
                JsonUtility.ToJson(DataManager.battleGetSaveData()),
                0,
                (DataManager.characterBattleParameter.ChkBooster(100) == true ? 1 : 0));

            rewardButtonEnabled = false;
        }
        else if (watchADSStatus == 3)
        {
            // Status 3 sends nothing and leaves the buttons enabled.
            return;
        }
    }

    public void rewardProcessResult(int doubleReward, bool success)
    {
        // On success the reward effect plays; doubleReward picks effect 0 or 1.
        if (success == true)
        {
            StartCoroutine(rewardEfxStart(doubleReward));
        }
        else
        {
            // On failure the buttons are enabled again, and the notice's OK returns to the lobby.
            rewardButtonEnabled = true;

            UINotice.Open(mainCanvas, "NOTICE", "Can't connect to server.", this,
                new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty },
                new string[] { "returnToLobby", "returnToLobby", "returnToLobby" }, new object[] { null, null, null });
        }
    }

    public void rewardUpdate()
    {
        // Both the fade and the shader's time value use real time, so they keep moving while the
        // reward panel has the game frozen.
        rewardGroupControl.update(globalPanelFadeCurve, 3.20000f, Time.unscaledDeltaTime);

        // Drives a time parameter on both reward image materials at 0.05 × real seconds since
        // startup.
        rewardImages[0].material.SetFloat(GameManager.shaPropId_Sec, Time.realtimeSinceStartup * 0.05f);
        rewardImages[1].material.SetFloat(GameManager.shaPropId_Sec, Time.realtimeSinceStartup * 0.05f);
    }

    public void leaveBattleResult(bool result)
    {
        // Only a "Yes" (true) leaves; "No" leaves the battle as it is.
        if (result == true)
        {
            returnToLobby();
        }
    }

    private IEnumerator rewardEfxStart(int mode)
    {
        // Music and sound play before the panel contents change.
        BGMControl.main.playBGM(BGMControl.Tracks.Track40, 1.00000f);
        UISound.Play(UISound.Clips.RewardBeru);

        rewardObjects[0].SetActive(false);
        rewardObjects[1].SetActive(false);
        rewardObjects[2].SetActive(false);

        // Mode 0 or 1 picks which reward animation plays; the plain choice buttons are hidden
        // first.
        rewardEfxAnimator[mode].gameObject.SetActive(true);
        rewardEfxAnimator[mode].Play("Reward", 0, 0.00000f);
        yield return new WaitForEndOfFrame();

        // Waits 2 real seconds, since the game is frozen, before showing the final object.
        float collectTime = Time.realtimeSinceStartup + 2.00000f;

        while (true)
        {
            if (Time.realtimeSinceStartup >= collectTime) { break; }
            yield return new WaitForEndOfFrame();
        }

        rewardObjects[3].SetActive(true);
    }

    private void rewardEfxClear()
    {
        // Restores the three choice objects and hides both animations and the final object, so a
        // reopened panel starts at the choice step.
        rewardObjects[0].SetActive(true);

        rewardObjects[1].SetActive(true);

        rewardObjects[2].SetActive(true);

        rewardEfxAnimator[0].gameObject.SetActive(false);
        rewardEfxAnimator[1].gameObject.SetActive(false);

        rewardObjects[3].SetActive(false);
    }

    public void rewardEnd()
    {
        returnToLobby();
    }

    private void saveGame()
    {
        // The save needs a rewarded ad; only the completed-ad path goes on to send it.
        AdsManager.main.unityAds_Show(
                        "rewardedVideo",
                        this,
                        "saveGame_ADSComplete",
                        "saveGame_ADSSkip",
                        "saveGame_ADSFail");
    }

    private void saveGame_ADSComplete()
    {
        Debug.Log("saveGame_ADSComplete");
        // The notice's OK sends the save request.
        UINotice.Open(mainCanvas, "NOTICE", "Save complete, now returning to lobby.", this,
            new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty },
            new string[] { "saveGameProcess", "saveGameProcess", "saveGameProcess" }, new object[] { null, null, null });
    }

    private void saveGame_ADSSkip()
    {
        Debug.Log("saveGame_ADSSkip");

        // Skipped or failed ads show a notice whose OK names no callback, so the player stays on
        // the report.
        UINotice.Open(mainCanvas, "NOTICE", "Save incomplete, try again.", this,
            new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty },
            new string[] { string.Empty, string.Empty, string.Empty }, new object[] { null, null, null });
    }

    private void saveGame_ADSFail()
    {
        Debug.Log("saveGame_ADSFail");

        UINotice.Open(mainCanvas, "NOTICE", "Unable to retrieve ADS. Please retry at a later time.", this,
            new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty },
            new string[] { string.Empty, string.Empty, string.Empty }, new object[] { null, null, null });
    }

    public void saveGameProcess()
    {
        // Sends the current battle state for the playing slot; saveGameProcessResult handles the
        // reply.
        NetworkManager.main.reqBattleSaveData(
                DataManager.dataAccount.chaPlayingSlot,
                JsonUtility.ToJson(DataManager.battleGetSaveData()));
    }

    public void saveGameProcessResult(bool success)
    {
        // Either way the player ends in the lobby, directly on success or through the notice's OK
        // on failure.
        if (success == true)
        {
            returnToLobby();
        }
        else
        {
            UINotice.Open(mainCanvas, "NOTICE", "Can't connect to server.", this,
                new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty },
                new string[] { "returnToLobby", "returnToLobby", "returnToLobby" }, new object[] { null, null, null });
        }
    }

    public void shareToSocialMedia(int shareMethodId)
    {
        // Whatever method id is passed, the same notice opens, with an OK button that names no
        // callback.
        ShareMethods shareMethod = (ShareMethods)shareMethodId;

        UINotice.Open(mainCanvas, "Notice", "This feature isn't available right now.", this,
            new bool[] { true, false, false }, new string[] { "OK", string.Empty, string.Empty },
            new string[] { string.Empty, string.Empty, string.Empty }, new object[] { null, null, null });
    }

    // ******************************************
    // Notice

    private void noticeOpen(string message)
    {
        // A new notice replaces any open one and restarts its 1 s timer.
        noticeText.text = message;
        noticeStartTime = Time.time;
        noticeCanvasGroupControl.toggle(true);
        UISound.Play(UISound.Clips.Notice);
    }

    private void noticeUpdate()
    {
        noticeCanvasGroupControl.update(noticeCanvasGroupCurve, 6.40000f);

        if (noticeCanvasGroupControl.enabled == true)
        {
            // Closes the notice 1 s after it opened. The timer uses scaled time, so during a
            // freeze it waits until time moves again.
            if (Time.time - noticeStartTime > 1.00000f && noticeCanvasGroupControl.enabled == true)
            {
                noticeCanvasGroupControl.toggle(false);
            }
        }
    }

    // ******************************************
    // Return To Lobby

    public void returnToLobby()
    {
        // Order matters: consumed items, the ad boost and the quest counters are reported before
        // leaving, and timeScale returns to 1 before the lobby loads.
        itemRemoveUsageItem();
        NetworkManager.main.reqADSBoost(DataManager.dataAccount.chaPlayingSlot, 0);
        NetworkManager.main.reqQuestBattleUpdate(DataManager.dataAccount.chaPlayingSlot, DataManager.battleProgress.useSkill, DataManager.battleProgress.useOverdrive, DataManager.battleProgress.useXceed, DataManager.battleProgress.useBooster);
        // Restored here, because reward, pause or continue may have left the game frozen.
        Time.timeScale = 1.00000f;
        ClientManager.main.lobbyEnter(UILobby.Modes.Battle);
    }

    public void connectStart(int taskID)
    {
        // The input blocker goes up at once; the spinner appears only if the task runs longer than
        // 1.2 s.
        hudConnectingTaskID = taskID;
        // The spinner control is reset, so a previous fade-out does not carry into this task.
        hudConnectingControl.reset();
        hudConnectingStartTime = Time.time;
        hudConnectingEnabled = true;
        hudConnectingBlock.SetActive(true);
    }

    public void connectEnd()
    {
        // Ends whatever task is running; a specific id is needed to end only its own task.
        connectEnd(-1);
    }

    public void connectEnd(int taskID)
    {
        // -1 always closes the overlay; any other id closes it only if it matches the running
        // task, so a late callback from an older task cannot hide a newer one.
        if (taskID == -1)
        {
            hudConnectingTaskID = -1;
            hudConnectingEnabled = false;
            hudConnectingControl.toggle(false);
            hudConnectingBlock.SetActive(false);
        }
        else if(hudConnectingTaskID == taskID)
        {
            hudConnectingTaskID = -1;
            hudConnectingEnabled = false;
            hudConnectingControl.toggle(false);
            hudConnectingBlock.SetActive(false);
        }
    }

    private void connectUpdate()
    {
        if (hudConnectingEnabled == true)
        {
            // The spinner toggles on once, after 1.2 s of a running task.
            if (Time.time > hudConnectingStartTime + 1.20000f && !hudConnectingControl.enabled)
            {
                hudConnectingControl.toggle(true);
            }

            // After 12 s the overlay is closed regardless of which task opened it.
            if (Time.time > hudConnectingStartTime + hudConnectingTimeout)
            {
                connectEnd(-1);
            }
        }

        // Runs every frame, so the spinner can finish fading out after the task ends.
        hudConnectingControl.update(globalPanelFadeCurve, 6.40000f);
    }
}
