/*
 * Holds a whole cutscene as a Unity ScriptableObject asset, as data only: the root object keeps
 * scene-wide flags and one list per kind of timeline (camera, actor, subtitle, voice, BGM). Each
 * timeline object owns a list of tracks, and each track is one timed entry placed at its timeIn.
 * There is no logic beyond constructors, which give every string, list and curve a non-null
 * starting value. Values stored in a serialized asset replace these defaults when Unity
 * deserializes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deriving from ScriptableObject lets the data live as a project asset. The nested classes are
/// marked Serializable so Unity stores them inline inside the lists below.
/// </summary>
[Serializable()]
public class dbCutsceneData : ScriptableObject
{
	public enum TransformSpaces
	{
		World,
		Local,
    }

    public enum TrackTypes
    {
        None,
        Camera,
        Actor,
        Subtitle,
        Voice,
        BGM,
    }

    /// <summary>
    /// Used by TimelineActor.actorSource, TimelineCamera.cameraSource and TimelineCamera.cmtSource
    /// to choose between finding an object by tag and instantiating the referenced GameObject.
    /// </summary>
    public enum TimelineSources
    {
        Tag,
        Instantiate,
    }

    /// <summary>
    /// Every value except Null has one matching sendMessageObject field of the same kind in
    /// TrackCamera and TrackActor. For example, Vector3 pairs with sendMessageObjectVector3.
    /// </summary>
    public enum TrackMessageObjectTypes
    {
        Null,
        Integer,
        Boolean,
        Float,
        String,
        Color,
        Vector2,
        Vector3,
        Vector4,
        AnimationCurve,
    }

    public enum TimelineSpaces
    {
        World,
        RelativeToStage,
    }

    public enum TimelineParents
    {
        World,
        Stage,
    }

    public enum TrackSpaces
    {
        World,
        RelativeToStage,
        RelativeToTimelineObject,
    }

    /// <summary>
    /// TrackActor.loadObjectIsChildOf uses this type. Its space counterpart is TrackActor's own
    /// TrackActorSpaces, not TrackSpaces.
    /// </summary>
    public enum TrackParents
    {
        World,
        Stage,
        TimelineObject,
    }

    /// <summary>
    /// One actor lane. The source fields say where its object comes from and how it is placed and
    /// parented, and tracks holds its timed entries.
    /// </summary>
    [Serializable()]
    public class TimelineActor
    {
        public string						label;
        public TimelineActorControl			target;
        public TimelineSources				actorSource;
        public string						sourceTag;
        public GameObject					sourceGameObject;
        public string						sourceGameObjectTag;
        public TimelineSpaces				sourceGameObjectSpace;
        public Vector3						sourceGameObjectPosition;
        public Vector3						sourceGameObjectRotation;
        public Vector3						sourceGameObjectScale;
        public TimelineParents				sourceGameObjectIsChildOf;
        public bool							destroyOnEnding;
        public List<TrackActor>				tracks;

        /// <summary>
        /// Strings start empty rather than null and the list starts empty, so callers can read or
        /// add without null checks. Scale starts at one on each axis, while position and rotation
        /// start at zero.
        /// </summary>
        public TimelineActor()
        {
            label                       = "untitle";
            sourceTag                   = string.Empty;
            sourceGameObjectTag         = string.Empty;
            sourceGameObjectPosition    = Vector3.zero;
            sourceGameObjectRotation    = Vector3.zero;
            sourceGameObjectScale       = Vector3.one;
            tracks                      = new List<TrackActor>();
        }
    }

    /// <summary>
    /// Holds two groups with the same shape, source and cmt. Each has a source choice, tag,
    /// GameObject, space, position, rotation, scale, parent and destroy flag. The cmt group also
    /// has a Transform, an enable flag, an offset and a clamp flag.
    /// </summary>
    [Serializable()]
    public class TimelineCamera
    {
        /// <summary>
        /// Adds RelativeToActor to the world and stage choices. The string fields ending in
        /// _ActorTag sit beside each CameraSpaces and CameraParents field and pair with the Actor
        /// options.
        /// </summary>
        public enum CameraSpaces
        {
            World,
            RelativeToStage,
            RelativeToActor,
        }

        public enum CameraParents
        {
            World,
            Stage,
            Actor,
        }

        public string					label;
        public TimelineSources			cameraSource;
        public string					sourceTag;
        public GameObject				sourceGameObject;
        public CameraSpaces				sourceGameObjectSpace;
        public string					sourceGameObjectSpace_ActorTag;
        public Vector3					sourceGameObjectPosition;
        public Vector3					sourceGameObjectRotation;
        public Vector3					sourceGameObjectScale;
        public CameraParents			sourceGameObjectIsChildOf;
        public string					sourceGameObjectIsChildOf_ActorTag;
        public bool						destroyOnEnding;
        public Transform				cmtTarget;
        public bool						cmtEnabled;
        public TimelineSources			cmtSource;
        public string					cmtTag;
        public GameObject				cmtGameObject;
        public CameraSpaces				cmtGameObjectSpace;
        public string					cmtGameObjectSpace_ActorTag;
        public Vector3					cmtGameObjectPosition;
        public Vector3					cmtGameObjectRotation;
        public Vector3					cmtGameObjectScale;
        public CameraParents			cmtGameObjectIsChildOf;
        public string					cmtGameObjectIsChildOf_ActorTag;
        public bool						cmtDestroyOnEnding;
        public Vector3					cmtTargetOffset;
        public bool						cmtTargetClampX;
        public List<TrackCamera>		tracks;

        /// <summary>
        /// Every string, including each _ActorTag field, starts as an empty string. Both scales
        /// start at one, and positions, rotations and the cmt offset start at zero.
        /// </summary>
        public TimelineCamera()
        {
            label                               = "untitle";
            sourceTag                           = string.Empty;
            sourceGameObjectSpace_ActorTag      = string.Empty;
            sourceGameObjectPosition            = Vector3.zero;
            sourceGameObjectRotation            = Vector3.zero;
            sourceGameObjectScale               = Vector3.one;
            sourceGameObjectIsChildOf_ActorTag  = string.Empty;
            cmtTag                              = string.Empty;
            cmtGameObjectSpace_ActorTag         = string.Empty;
            cmtGameObjectPosition               = Vector3.zero;
            cmtGameObjectRotation               = Vector3.zero;
            cmtGameObjectScale                  = Vector3.one;
            cmtGameObjectIsChildOf_ActorTag     = string.Empty;
            cmtTargetOffset                     = Vector3.zero;
            tracks                              = new List<TrackCamera>();
        }
    }

    [Serializable()]
    public class TimelineSubtitle
    {
        public string				label;
        public List<TrackSubtitle>	tracks;

        public TimelineSubtitle()
        {
            label   = "untitle";
            tracks  = new List<TrackSubtitle>();
        }
    }

    [Serializable()]
    public class TimelineVoice
    {
        public string				label;
        public bool					isSFX;
        public List<TrackVoice>		tracks;

        public TimelineVoice()
        {
            label   = "untitle";
            tracks  = new List<TrackVoice>();
        }
    }

    /// <summary>
    /// controlMainBGM is a flag paired with its own volume curve. That curve is created here with
    /// no keys.
    /// </summary>
    [Serializable()]
    public class TimelineBGM
    {
        public string				label;
        public bool					controlMainBGM;
        public AnimationCurve		controlMainBGMVolume;
        public List<TrackBGM>		tracks;

        public TimelineBGM()
        {
            label                   = "untitle";
            controlMainBGMVolume    = new AnimationCurve();
            tracks                  = new List<TrackBGM>();
        }
    }

    /// <summary>
    /// One timed camera entry at timeIn with three optional parts, each gated by its own bool:
    /// animation, depth and send-message. When the message part is set, sendMessageObjectType
    /// selects which of the typed object fields goes with it.
    /// </summary>
    [Serializable()]
    public class TrackCamera
    {
        public bool							locked;
        public bool							execute;
        public string						label;
        public float						timeIn;
        public bool							animationEnabled;       
        public AnimationClip				animationClip;
        public float						animationBlendTime;
        public PlayMode						animationPlayMode;
        public bool							depthEnabled;
        public Int32						depthValue;
        public bool							sendMessageEnabled;
        public string						sendMessageText;
        public TrackMessageObjectTypes		sendMessageObjectType;
        public Int32						sendMessageObjectInteger;
        public bool							sendMessageObjectBoolean;
        public float						sendMessageObjectFloat;
        public string						sendMessageObjectString;
        public Color						sendMessageObjectColor;
        public Vector2						sendMessageObjectVector2;
        public Vector3						sendMessageObjectVector3;
        public Vector4						sendMessageObjectVector4;
		public AnimationCurve				sendMessageObjectCurve;

        public TrackCamera()
        {
            label						= "untitle";
            // StopAll is the Unity Animation play mode that stops other animations on the same
            // component when the clip starts.
            animationPlayMode			= PlayMode.StopAll;
            sendMessageText				= string.Empty;
            sendMessageObjectString		= string.Empty;
            sendMessageObjectColor		= Color.white;
            sendMessageObjectVector2	= Vector2.zero;
            sendMessageObjectVector3	= Vector3.zero;
            sendMessageObjectVector4	= Vector4.zero;
            // The curve is non-null but has zero keys until it is edited. The colour defaults to
            // white and the vectors to zero.
            sendMessageObjectCurve		= new AnimationCurve();
        }
    }

    [Serializable()]
    public class TrackActor
    {
        /// <summary>
        /// Repeats the three TrackSpaces values and adds RelativeToUnitBone. That option pairs with
        /// loadObjectSpaceBoneName below.
        /// </summary>
        public enum TrackActorSpaces
        {
            World,
            RelativeToStage,
            RelativeToTimelineObject,
            RelativeToUnitBone,
        }

        public bool							locked;
        public bool							execute;
        public string						label;
        public float						timeIn;
        public bool							animationEnabled;
        public AnimationClip				animationClip;
        public float						animationBlendTime;
        public PlayMode						animationPlayMode;
        /// <summary>
        /// The loadObject fields describe an extra object to create for this entry: its prefab,
        /// space, placement and parent choice.
        /// </summary>
        public bool							loadObjectEnabled;
        public GameObject					loadObjectSource;
        public TrackActorSpaces				loadObjectSpace;
        public string						loadObjectSpaceBoneName;
		public Vector3						loadObjectPosition;
		public Vector3						loadObjectRotation;
		public Vector3						loadObjectScale;
        public TrackParents					loadObjectIsChildOf;
        public bool							sendMessageEnabled;
        public string						sendMessageText;
        public TrackMessageObjectTypes		sendMessageObjectType;
        public Int32						sendMessageObjectInteger;
        public bool							sendMessageObjectBoolean;
        public float						sendMessageObjectFloat;
        public string						sendMessageObjectString;
        public Color						sendMessageObjectColor;
        public Vector2						sendMessageObjectVector2;
        public Vector3						sendMessageObjectVector3;
        public Vector4						sendMessageObjectVector4;
        public AnimationCurve				sendMessageObjectCurve;

        /// <summary>
        /// Load placement follows the same defaults as the timeline source objects: zero position
        /// and rotation, with scale one.
        /// </summary>
        public TrackActor()
        {
            label						= "untitle";
            animationPlayMode			= PlayMode.StopAll;
            loadObjectSpaceBoneName		= string.Empty;
            loadObjectPosition			= Vector3.zero;
            loadObjectRotation			= Vector3.zero;
            loadObjectScale				= Vector3.one;
            sendMessageText				= string.Empty;
            sendMessageObjectString		= string.Empty;
            sendMessageObjectColor		= Color.white;
            sendMessageObjectVector2	= Vector2.zero;
            sendMessageObjectVector3	= Vector3.zero;
            sendMessageObjectVector4	= Vector4.zero;
            sendMessageObjectCurve		= new AnimationCurve();
        }
    }

    /// <summary>
    /// Unlike camera and actor tracks, a subtitle has both timeIn and timeOut. With the defaults
    /// timeIn 0 and timeOut 1.0, a new entry spans from 0 to 1.0.
    /// </summary>
    [Serializable()]
    public class TrackSubtitle
    {
        public bool		locked;
        public bool		execute;
        public string	label;
        public float	timeIn;
        public float	timeOut;
        public int		contentId;
        public int		contentIdSub;
        public string	contentPreview;
        public Color	color;

        public TrackSubtitle()
        {
            label			= "untitle";
            timeOut			= 1.0f;
            // Both content ids start at -1, and contentPreview starts as "n/a" until content is
            // assigned.
            contentId		= -1;
            contentIdSub	= -1;
            contentPreview  = "n/a";
            color           = Color.white;
        }
    }

    /// <summary>
    /// The smallest track: a start time and an AudioClip, with no end time or volume data.
    /// </summary>
    [Serializable()]
    public class TrackVoice
    {
        public bool			locked;
        public bool			execute;
        public string		label;
        public float		timeIn;
        public AudioClip	clip;

        public TrackVoice()
        {
            label    = "untitle";
        }
    }

    /// <summary>
    /// Uses the same default window as subtitles, 0 to 1.0. Its volume curve starts with no keys.
    /// </summary>
    [Serializable()]
    public class TrackBGM
    {
        public bool			locked;
        public bool			execute;
        public string		label;
        public float		timeIn;
        public float		timeOut;
        public AudioClip	clip;
        public AnimationCurve	volumeCurve;

        public TrackBGM()
        {
            label       = "untitle";
            timeOut     = 1.0f;
            volumeCurve = new AnimationCurve();
        }
    }

    /// <summary>
    /// editorLocked and editorScrollPosition are stored in the asset alongside the cutscene data,
    /// so they are saved with it.
    /// </summary>
    public bool							editorLocked;
    public Vector2						editorScrollPosition = new Vector2(0.0f, 0.0f);
	public string						label;
    public Vector3						originPoint;
	/// <summary>
	/// useCustomOrigin is a flag stored beside originPoint and originRotation, which both default
	/// to zero.
	/// </summary>
	public bool							useCustomOrigin;
	public Vector3						originRotation;
	public bool							subtitleBGEnabled;
	public bool							lockPlayerCharacter;
	public bool							lockPlayerInput;
	public bool							lockMonsterAI;
	public bool							hideGUI;
    /// <summary>
    /// The defaults differ: timelineEnd is 1.0 and timelineLenght is 10.0.
    /// </summary>
    public float						timelineEnd;
    public float						timelineLenght;

    /// <summary>
    /// Each timeline list has a _Toggle bool stored beside it.
    /// </summary>
    public bool							timelineCameras_Toggle;
    public List<TimelineCamera>			timelineCameras;

    public bool							timelineActors_Toggle;
    public List<TimelineActor>			timelineActors;

    public bool							timelineSubtitles_Toggle;
    public List<TimelineSubtitle>		timelineSubtitles;

    public bool							timelineVoices_Toggle;
    public List<TimelineVoice>			timelineVoices;

    public bool							timelineBGMs_Toggle;
    public List<TimelineBGM>			timelineBGMs;

    /// <summary>
    /// Creating all five lists here means a fresh asset has empty lists instead of null ones.
    /// </summary>
    public dbCutsceneData()
    {
        editorLocked					= true;
        label							= "untitle";
        originPoint						= Vector3.zero;
        originRotation					= Vector3.zero;
        timelineEnd						= 1.0f;
        timelineLenght                  = 10.0f;
        timelineCameras					= new List<TimelineCamera>();
        timelineActors					= new List<TimelineActor>();
        timelineSubtitles				= new List<TimelineSubtitle>();
        timelineVoices					= new List<TimelineVoice>();
        timelineBGMs					= new List<TimelineBGM>();
    }
}
