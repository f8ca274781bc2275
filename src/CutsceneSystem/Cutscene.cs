/*
 * Plays a data-driven cutscene. A static Create builds a controller object, and startCutscene
 * loads and clones the cutscene asset, places the stage, binds every actor timeline to a
 * TimelineActorControl and sets the shared started flag. While started, FixedUpdate compares
 * elapsed time with each track's timeIn, fires due actor, subtitle, voice and BGM tracks once, and
 * then removes the fired tracks from their lists. OnGUI draws the subtitle band and the text that
 * fired subtitle tracks left behind. When elapsed time reaches timelineEnd, endCutscene releases
 * the actors and destroys the controller, while TrackBGMControl fades each spawned music source
 * along its curve until its own timeout.
 */
using System.Collections;
using UnityEngine;

public class Cutscene : MonoBehaviour
{
	/// <summary>
	/// Set by Create to the newest controller; TimelineActorControl.setAlignToOrigin reads its
	/// transform as the stage origin.
	/// </summary>
	public static Cutscene main;
	/// <summary>
	/// Holds a clone made by Instantiate, so marking tracks executed and removing them changes the
	/// clone and not the loaded asset.
	/// </summary>
	public dbCutsceneData data;
	/// <summary>
	/// Static, so one value gates FixedUpdate and OnGUI for every Cutscene instance at once;
	/// endCutscene clearing it stops them all.
	/// </summary>
	public static bool started;
	private float startTime;
	/// <summary>
	/// Seconds since startCutscene, recomputed each fixed step and also read by OnGUI for the
	/// fade-out and the subtitle timeout.
	/// </summary>
	private float currentTime;
	private Color currentGUIWhiteAlpha = Color.white;
	/// <summary>
	/// Nested tables: the outer key is a content id padded to ten digits, the inner key a sub id
	/// padded to two digits, and the value is the subtitle text.
	/// </summary>
	private Hashtable subtitleData = new Hashtable();
	private string subtitleContent = string.Empty;
	private Color subtitleColor = Color.white;
	/// <summary>
	/// Starts at -1, below any elapsed time, so no subtitle text is drawn until a subtitle track
	/// fires.
	/// </summary>
	private float subtitleTimeOut = -1f;
	private Texture2D subtitleBGTexture;
	
	private void FixedUpdate ()
	{
		if(!started) return;
		
		// Elapsed time comes from Time.time rather than a count of steps, so a late step still
		// fires every track whose timeIn has already passed.
		currentTime = Time.time - startTime;
		
		#region Manage Track Actor
		
		for(int i=0; i<data.timelineActors.Count; i++) {
			dbCutsceneData.TimelineActor rTimeline = data.timelineActors[i];
			bool isRemove = false;
			// The execute flag keeps a track from firing twice. Fired tracks are removed only
			// after this loop ends, so index j stays valid while the list is walked. For example,
			// a track with timeIn 1.5 fires on the first step where currentTime is at least 1.5.
			for(int j=0; j<data.timelineActors[i].tracks.Count; j++) {
				dbCutsceneData.TrackActor rTrack = data.timelineActors[i].tracks[j];
				if(!rTrack.execute && rTrack.timeIn <= currentTime) {
					isRemove = true;
					rTrack.execute = true;
					
					if(rTrack.animationEnabled) {
						// CrossFade looks the clip up by name, so the clip must be registered
						// under that name on the actor's Animation; setting currentAnimation also
						// sends actorPlayAnimation.
						rTimeline.target.actorAnimation.CrossFade(rTrack.animationClip.name,
						                                          rTrack.animationBlendTime,
						                                          rTrack.animationPlayMode);
						rTimeline.target.currentAnimation = rTrack.animationClip.name;
					}
					
					if(rTrack.loadObjectEnabled) {
						GameObject objSrc = Instantiate(rTrack.loadObjectSource) as GameObject;
						if(rTrack.loadObjectSpace == dbCutsceneData.TrackActor.TrackActorSpaces.World) {
							objSrc.transform.position = rTrack.loadObjectPosition;
							objSrc.transform.rotation = Quaternion.Euler(rTrack.loadObjectRotation);
						}
						else if(rTrack.loadObjectSpace == dbCutsceneData.TrackActor.TrackActorSpaces.RelativeToStage) {
							// Parenting to the stage first makes the local position and rotation
							// count in stage space, and detaching afterwards keeps the resulting
							// world pose.
							objSrc.transform.parent = transform;
							objSrc.transform.localPosition = rTrack.loadObjectPosition;
							objSrc.transform.localRotation = Quaternion.Euler(rTrack.loadObjectRotation);
							objSrc.transform.parent = null;
						}
						else if(rTrack.loadObjectSpace == dbCutsceneData.TrackActor.TrackActorSpaces.RelativeToTimelineObject) {
							// Same trick as the stage case, but the offsets are taken relative to
							// the actor's transform.
							objSrc.transform.parent = rTimeline.target.transform;
							objSrc.transform.localPosition = rTrack.loadObjectPosition;
							objSrc.transform.localRotation = Quaternion.Euler(rTrack.loadObjectRotation);
							objSrc.transform.parent = null;
						}
						else if(rTrack.loadObjectSpace == dbCutsceneData.TrackActor.TrackActorSpaces.RelativeToUnitBone &&
						        rTimeline.target.GetComponent<UnitDirector>()) {
							UnitDirector unitDirector = rTimeline.target.GetComponent<UnitDirector>();
							// unitBonesHash maps a bone name to its index in unitBones. The object
							// stays parented to that bone, and the child-of switch below is
							// skipped for this space.
							objSrc.transform.parent = unitDirector.unitBones[unitDirector.unitBonesHash[rTrack.loadObjectSpaceBoneName]];
							objSrc.transform.localPosition = rTrack.loadObjectPosition;
							objSrc.transform.localRotation = Quaternion.Euler(rTrack.loadObjectRotation);
						}
						// Scale is set after parenting, so in the bone case it is relative to the
						// bone.
						objSrc.transform.localScale = rTrack.loadObjectScale;
						
						// Reparenting here keeps the pose already placed, because assigning
						// transform.parent preserves world position and rotation.
						if(rTrack.loadObjectSpace != dbCutsceneData.TrackActor.TrackActorSpaces.RelativeToUnitBone) {
							switch(rTrack.loadObjectIsChildOf)
							{
							case dbCutsceneData.TrackParents.World:
								objSrc.transform.parent = null;
								break;
							case dbCutsceneData.TrackParents.Stage:
								objSrc.transform.parent = transform;
								break;
							case dbCutsceneData.TrackParents.TimelineObject:
								objSrc.transform.parent = rTimeline.target.transform;
								break;
							}
						}
					}
					
					if(rTrack.sendMessageEnabled) {
						// DontRequireReceiver means a message name with no matching method on the
						// target is ignored instead of logging an error.
						switch(rTrack.sendMessageObjectType)
						{
						case dbCutsceneData.TrackMessageObjectTypes.Null:
							rTimeline.target.gameObject.SendMessage(rTrack.sendMessageText,
							                                        null,
							                                        SendMessageOptions.DontRequireReceiver);
							break;
						case dbCutsceneData.TrackMessageObjectTypes.Integer:
							rTimeline.target.gameObject.SendMessage(rTrack.sendMessageText,
							                                        rTrack.sendMessageObjectInteger,
							                                        SendMessageOptions.DontRequireReceiver);
							break;
						case dbCutsceneData.TrackMessageObjectTypes.Boolean:
							rTimeline.target.gameObject.SendMessage(rTrack.sendMessageText,
							                                        rTrack.sendMessageObjectBoolean,
							                                        SendMessageOptions.DontRequireReceiver);
							break;
						case dbCutsceneData.TrackMessageObjectTypes.Float:
							rTimeline.target.gameObject.SendMessage(rTrack.sendMessageText,
							                                        rTrack.sendMessageObjectFloat,
							                                        SendMessageOptions.DontRequireReceiver);
							break;
						case dbCutsceneData.TrackMessageObjectTypes.String:
							rTimeline.target.gameObject.SendMessage(rTrack.sendMessageText,
							                                        rTrack.sendMessageObjectString,
							                                        SendMessageOptions.DontRequireReceiver);
							break;
						case dbCutsceneData.TrackMessageObjectTypes.Color:
							rTimeline.target.gameObject.SendMessage(rTrack.sendMessageText,
							                                        rTrack.sendMessageObjectColor,
							                                        SendMessageOptions.DontRequireReceiver);
							break;
						case dbCutsceneData.TrackMessageObjectTypes.Vector2:
							rTimeline.target.gameObject.SendMessage(rTrack.sendMessageText,
							                                        rTrack.sendMessageObjectVector2,
							                                        SendMessageOptions.DontRequireReceiver);
							break;
						case dbCutsceneData.TrackMessageObjectTypes.Vector3:
							rTimeline.target.gameObject.SendMessage(rTrack.sendMessageText,
							                                        rTrack.sendMessageObjectVector3,
							                                        SendMessageOptions.DontRequireReceiver);
							break;
						case dbCutsceneData.TrackMessageObjectTypes.Vector4:
							rTimeline.target.gameObject.SendMessage(rTrack.sendMessageText,
							                                        rTrack.sendMessageObjectVector4,
							                                        SendMessageOptions.DontRequireReceiver);
							break;
						case dbCutsceneData.TrackMessageObjectTypes.AnimationCurve:
							rTimeline.target.gameObject.SendMessage(rTrack.sendMessageText,
							                                        rTrack.sendMessageObjectCurve,
							                                        SendMessageOptions.DontRequireReceiver);
							break;
						}
					}
				}
			}
			if(isRemove) data.timelineActors[i].tracks.RemoveAll(element => element.execute);
		}
		
		#endregion
		
		#region Manage Track Subtitle
		
		for(int i=0; i<data.timelineSubtitles.Count; i++) {
			dbCutsceneData.TimelineSubtitle rTimeline = data.timelineSubtitles[i];
			bool isRemove = false;
			for(int j=0; j<data.timelineSubtitles[i].tracks.Count; j++) {
				dbCutsceneData.TrackSubtitle rTrack = data.timelineSubtitles[i].tracks[j];
				if(!rTrack.execute && rTrack.timeIn <= currentTime) {
					isRemove = true;
					rTrack.execute = true;
					// Both keys must exist for this line to work: Hashtable returns null for a
					// missing key, so the cast or ToString would throw. For example, contentId 123
					// and contentIdSub 4 look up "0000000123" and then "04".
					subtitleContent = (subtitleData[string.Format("{0:0000000000}", rTrack.contentId)] as Hashtable)[string.Format("{0:00}", rTrack.contentIdSub)].ToString();
					subtitleColor = rTrack.color;
					// A later subtitle overwrites the current one. timeOut is a timeline time that
					// OnGUI compares against currentTime.
					subtitleTimeOut = rTrack.timeOut;
				}
			}
			if(isRemove) data.timelineSubtitles[i].tracks.RemoveAll(element => element.execute);
		}
		
		#endregion
		
		#region Manage Track Voice
		
		for(int i=0; i<data.timelineVoices.Count; i++) {
			dbCutsceneData.TimelineVoice rTimeline = data.timelineVoices[i];
			if(!rTimeline.isSFX || rTimeline.isSFX) {
				bool isRemove = false;
				for(int j=0; j<data.timelineVoices[i].tracks.Count; j++) {
					dbCutsceneData.TrackVoice rTrack = data.timelineVoices[i].tracks[j];
					if(!rTrack.execute && rTrack.timeIn <= currentTime) {
						isRemove = true;
						rTrack.execute = true;
						if(rTimeline.isSFX == false) {
							AudioClip clip = rTrack.clip;
							// Clip names containing '@' are localized: the part before '@' is
							// reloaded from the current language's folder. With language L,
							// "line01@X" loads "Sounds/Voice/L/line01@L". If that fails and L
							// isn't Thai, the Thai copy is tried, and if both fail nothing plays.
							if(rTrack.clip.name.Contains("@")) {
								clip = Resources.Load("Sounds/Voice/" + Client.language.ToString() + "/" + rTrack.clip.name.Split('@')[0] + "@" + Client.language.ToString()) as AudioClip;
								if(clip == null && Client.language != Client.Languages.Thai) {
									clip = Resources.Load("Sounds/Voice/Thai" + "/" + rTrack.clip.name.Split('@')[0] + "@Thai") as AudioClip;
								}
							}
							if(clip != null) {
								GameObject objSrc = new GameObject("Voice " + clip.name);
								objSrc.transform.parent = transform;
								AudioSource audioSrc = objSrc.AddComponent<AudioSource>();
								audioSrc.clip = clip;
								// A spatialBlend of 0 plays the voice fully 2D, so the object's
								// position has no effect.
								audioSrc.spatialBlend = 0f;
								audioSrc.volume = 1f;
								audioSrc.Play();
								// The extra 0.2 s keeps the object alive until the clip has fully
								// finished before it is destroyed.
								Destroy(objSrc, (clip.length+0.2f));
							}
						}
						else {
							// SFX clips play as authored, with no language lookup and the default
							// spatialBlend.
							AudioClip clip = rTrack.clip;
							if(clip != null) {
								GameObject objSrc = new GameObject("SFX " + clip.name);
								objSrc.transform.parent = transform;
								AudioSource audioSrc = objSrc.AddComponent<AudioSource>();
								audioSrc.clip = clip;
								audioSrc.volume = 1f;
								audioSrc.Play();
								Destroy(objSrc, (clip.length+0.2f));
							}
						}
					}
				}
				if(isRemove) data.timelineVoices[i].tracks.RemoveAll(element => element.execute);
			}
		}

		#endregion
		
		#region Manage Track BGM
		
		for(int i=0; i<data.timelineBGMs.Count; i++) {
			dbCutsceneData.TimelineBGM rTimeline = data.timelineBGMs[i];
			// Only timelines with controlMainBGM off spawn sources here; the tracks of the other
			// timelines are left in place.
			if(!rTimeline.controlMainBGM) {
				bool isRemove = false;
				for(int j=0; j<data.timelineBGMs[i].tracks.Count; j++) {
					dbCutsceneData.TrackBGM rTrack = data.timelineBGMs[i].tracks[j];
					if(!rTrack.execute && rTrack.timeIn <= currentTime) {
						isRemove = true;
						rTrack.execute = true;
						GameObject objSrc = new GameObject("BGM " + rTrack.clip.name);
						objSrc.transform.parent = transform;
						AudioSource audioSrc = objSrc.AddComponent<AudioSource>();
						audioSrc.clip = rTrack.clip;
						// Looping keeps the music running past the clip's length until
						// TrackBGMControl destroys the object at its timeout.
						audioSrc.loop = true;
						TrackBGMControl trackControl = objSrc.AddComponent<TrackBGMControl>();
						trackControl.volumeCurve = rTrack.volumeCurve;
						trackControl.startTime = Time.time;
						// The timeout is the track's duration counted from the moment it fires.
						// For example, timeIn 2 and timeOut 10 keep the source alive for 8
						// seconds.
						trackControl.timeout = Time.time + (rTrack.timeOut-rTrack.timeIn);
						audioSrc.Play();
					}
				}
				if(isRemove) data.timelineBGMs[i].tracks.RemoveAll(element => element.execute);
			}
		}
		
		#endregion
		
		// The end check runs after all tracks, so tracks whose timeIn is at or before timelineEnd
		// still fire in the final step.
		if(currentTime >= data.timelineEnd) {
			endCutscene();
		}
	}
	
	private void OnGUI ()
	{
		if(!started) return;
		
		if(data.subtitleBGEnabled) {
			// Fades the band in over the first half second; at 0.25 s the alpha is 0.25 × 2 = 0.5.
			if(Time.time-startTime < 0.5f) {
				currentGUIWhiteAlpha.a = Mathf.Clamp((Time.time-startTime), 0f, 0.5f) * 2f;
				GUI.color = currentGUIWhiteAlpha;
			}
			else if((data.timelineEnd-currentTime) < 0.5f) {
				currentGUIWhiteAlpha.a = Mathf.Clamp((data.timelineEnd-currentTime), 0f, 0.5f) * 2f;
				GUI.color = currentGUIWhiteAlpha;
			}
			else {
				GUI.color = Color.white;
			}
			// The band fills the bottom 20% of the screen height; its width comes from
			// Client.ScreenSize.x.
			GUI.DrawTexture (new Rect(0f, Screen.height-Screen.height*0.2f, Client.ScreenSize.x, Screen.height*0.2f), subtitleBGTexture);
		}
		
		// Text stays visible until currentTime passes the timeline time stored from the last
		// subtitle track.
		if(subtitleTimeOut >= currentTime) {
			GUI.color = Color.white;
			
			Rect rect = new Rect(0f, Screen.height-Screen.height*0.2f, Client.ScreenSize.x, Screen.height*0.2f);
			// Builds an outline by drawing faint black copies offset 2 px in the four diagonal and
			// then the four axis directions; the coloured text is drawn last so it sits on top.
			GUI.contentColor = new Color(0f,0f,0f,0.1f);
			GUI.Label(new Rect(rect.x+2f, rect.y+2f, rect.width, rect.height), subtitleContent,  "Subtitle");
			GUI.Label(new Rect(rect.x-2f, rect.y-2f, rect.width, rect.height), subtitleContent,  "Subtitle");
			GUI.Label(new Rect(rect.x+2f, rect.y-2f, rect.width, rect.height), subtitleContent,  "Subtitle");
			GUI.Label(new Rect(rect.x-2f, rect.y+2f, rect.width, rect.height), subtitleContent,  "Subtitle");
			GUI.contentColor = new Color(0f,0f,0f,0.2f);
			GUI.Label(new Rect(rect.x+2f, rect.y, rect.width, rect.height), subtitleContent,  "Subtitle");
			GUI.Label(new Rect(rect.x-2f, rect.y, rect.width, rect.height), subtitleContent,  "Subtitle");
			GUI.Label(new Rect(rect.x, rect.y+2f, rect.width, rect.height), subtitleContent,  "Subtitle");
			GUI.Label(new Rect(rect.x, rect.y-2f, rect.width, rect.height), subtitleContent,  "Subtitle");
			GUI.contentColor = new Color(0f,0f,0f,0.1f);
			GUI.contentColor = subtitleColor;
			GUI.Label(rect, subtitleContent,  "Subtitle");
		}
	}
	
	public void startCutscene (int cutsceneId, bool overrideStageOrigin, Vector3 stageOrigin)
	{
		// Ids below 1000000000 (up to nine digits) load from Cutscenes, and ten-digit ids load
		// from its Monster subfolder. For example, id 42 loads "csn0000000042".
		if(cutsceneId < 1000000000) {
			data = Instantiate(Resources.Load("LocalData/Cutscenes/csn" + string.Format("{0:0000000000}", cutsceneId))) as dbCutsceneData;
		}
		else {
			data = Instantiate(Resources.Load("LocalData/Cutscenes/Monster/csn" + string.Format("{0:0000000000}", cutsceneId))) as dbCutsceneData;
		}
		
		// On a failed load started stays false, so FixedUpdate and OnGUI do nothing for this
		// controller.
		if(data == null) {
			Debug.LogError("Notfound Cutscene Data.");
			return;
		}
		
		// The caller's origin is used only when it asks for an override and the asset doesn't
		// request its own origin; the rotation always comes from the asset.
		if(overrideStageOrigin && !data.useCustomOrigin) {
			transform.position = stageOrigin;
		}
		else {
			transform.position = data.originPoint;
		}
		transform.rotation = Quaternion.Euler(data.originRotation);
		
		for(int i=0; i<data.timelineActors.Count; i++) {
			if(data.timelineActors[i].actorSource == dbCutsceneData.TimelineSources.Tag) {
				// Tag-sourced actors must already be registered in Unit.timelineActors under
				// sourceTag.
				data.timelineActors[i].target = Unit.timelineActors[data.timelineActors[i].sourceTag];
			}
			else {
				GameObject objSrc = Instantiate(data.timelineActors[i].sourceGameObject) as GameObject;
				if(data.timelineActors[i].sourceGameObjectSpace == dbCutsceneData.TimelineSpaces.World) {
					objSrc.transform.position = data.timelineActors[i].sourceGameObjectPosition;
					objSrc.transform.rotation = Quaternion.Euler(data.timelineActors[i].sourceGameObjectRotation);
				}
				else if(data.timelineActors[i].sourceGameObjectSpace == dbCutsceneData.TimelineSpaces.RelativeToStage) {
					objSrc.transform.parent = transform;
					objSrc.transform.localPosition = data.timelineActors[i].sourceGameObjectPosition;
					objSrc.transform.localRotation = Quaternion.Euler(data.timelineActors[i].sourceGameObjectRotation);
					objSrc.transform.parent = null;
				}
				objSrc.transform.localScale = data.timelineActors[i].sourceGameObjectScale;
				
				// Only World and Stage are handled; for any other value the clone keeps whatever
				// parent the placement above left.
				switch(data.timelineActors[i].sourceGameObjectIsChildOf)
				{
				case dbCutsceneData.TimelineParents.World:
					objSrc.transform.parent = null;
					break;
				case dbCutsceneData.TimelineParents.Stage:
					objSrc.transform.parent = transform;
					break;
				}
				// An existing TimelineActorControl is reused. Otherwise one is added and bound to
				// the first Animation found on the object or its children.
				if(objSrc.GetComponent<TimelineActorControl>()) {
					data.timelineActors[i].target = objSrc.GetComponent<TimelineActorControl>();
				}
				else {
					data.timelineActors[i].target = objSrc.AddComponent<TimelineActorControl>();
					data.timelineActors[i].target.actorAnimation = objSrc.GetComponentInChildren<Animation>();
				}
				if(data.timelineActors[i].sourceGameObjectTag != string.Empty) {
					// Registers the spawned actor under its tag so that later Tag-sourced
					// timelines can find it.
					Unit.timelineActors.Add(data.timelineActors[i].sourceGameObjectTag, data.timelineActors[i].target);
				}
			}
			// The isActive setter also sends TimelineActorChange to the actor's object.
			data.timelineActors[i].target.isActive = true;
		}
		
		subtitleData = Client.getLocalizeSubtitle();
		
		if(data.subtitleBGEnabled) {
			subtitleBGTexture = Resources.Load("GUI/Textures/HUDDialog/texHUDDialog_SubtitleBG") as Texture2D;
		}
		
		if(data.lockMonsterAI) {
		}
		
		// The clock starts only after loading and spawning, so setup time isn't counted against
		// track times.
		startTime = Time.time;
		currentTime = 0f;
		
		started = true;
	}
	
	private void endCutscene ()
	{
		// Clearing the flag first stops any further track processing or drawing during teardown.
		started = false;
		
		for(int i=0; i<data.timelineActors.Count; i++) {
			data.timelineActors[i].target.isActive = false;
			if(data.timelineActors[i].destroyOnEnding) Destroy(data.timelineActors[i].target.gameObject);
		}
		
		if(data.lockMonsterAI) {
		}

		// Destroying the controller also destroys the voice, SFX and BGM objects that were
		// parented to it.
		Destroy(gameObject);
	}
	
	public static void Create(int cutsceneId)
	{
		// Uses the asset's own origin point.
		Create(cutsceneId, false, Vector3.zero);
	}
	
	public static void Create(int cutsceneId, Vector3 stageOrigin)
	{
		// Passes the override flag, so the given origin replaces the asset's unless the asset
		// insists on its custom origin.
		Create(cutsceneId, true, stageOrigin);
	}
	
	public static void Create(int cutsceneId, bool overrideStageOrigin, Vector3 stageOrigin)
	{
		GameObject objSrc = new GameObject("Cutscene Control");
		Cutscene controlSrc = objSrc.AddComponent<Cutscene>();
		// main is assigned before startCutscene runs, so actors can read Cutscene.main during
		// setup.
		main = controlSrc;
		main.startCutscene(cutsceneId, overrideStageOrigin, stageOrigin);
	}
}

/// <summary>
/// Wraps an actor so that changes to its state are broadcast as messages.
/// </summary>
public class TimelineActorControl : MonoBehaviour
{
	public bool isActive_;
	public Animation actorAnimation;
	public string currentAnimation_ = string.Empty;
	
	public bool isActive {
		get { return isActive_; }
		// SendMessage reaches only the components on this actor's own GameObject.
		set { isActive_ = value; gameObject.SendMessage("TimelineActorChange", value, SendMessageOptions.DontRequireReceiver); }
	}
	
	public string currentAnimation {
		get { return currentAnimation_; }
		// The message goes to the Animation's GameObject, which may be a child of this actor, and
		// requires actorAnimation to be set.
		set { currentAnimation_ = value; actorAnimation.gameObject.SendMessage("actorPlayAnimation", value, SendMessageOptions.DontRequireReceiver); }
	}
	
	public void setRadialBlurCenter ()
	{
		setRadialBlurCenter("n/a");
	}
	
	/// <summary>
	/// A value starting with "Bone" resolves the bone named after '@' through UnitDirector, so
	/// "Bone@Head" gives "Head". Without a UnitDirector the method returns, and any other value
	/// uses the actor's own transform.
	/// </summary>
	public void setRadialBlurCenter (string data)
	{
		Transform targetTransform = null;
		if(data.StartsWith("Bone")) {
			if(transform.GetComponent<UnitDirector>()) {
				UnitDirector unitDirector = transform.GetComponent<UnitDirector>();
				string boneName = data.Split('@')[1];
				targetTransform = unitDirector.unitBones[unitDirector.unitBonesHash[boneName]];
			}
			else {
				return;
			}
		}
		else {
			targetTransform = transform;
		}
	}
	
	public void setAlignToOrigin()
	{
		// Snaps the animated object to the stage origin, which requires Cutscene.main to still
		// exist.
		actorAnimation.transform.position = Cutscene.main.transform.position;
		actorAnimation.transform.rotation = Cutscene.main.transform.rotation;
	}
	
	public void resetAlignToOrigin()
	{
		// Puts the animated object back at its parent's local origin.
		actorAnimation.transform.localPosition = Vector3.zero;
		actorAnimation.transform.localRotation = Quaternion.identity;
	}
}

public class TrackBGMControl : MonoBehaviour
{
	public AnimationCurve	volumeCurve;
	public float			startTime;
	public float			timeout;
	private AudioSource		myAudio;
	
	private void Start ()
	{
		// Picks up the AudioSource that Cutscene added before adding this component.
		myAudio = GetComponent<AudioSource>();
	}
	
	private void Update ()
	{
		if(myAudio) {
			// The curve is evaluated on seconds since the track fired. For example, a curve rising
			// from 0 to 1 over its first 2 seconds fades the music in.
			myAudio.volume = volumeCurve.Evaluate(Time.time-startTime);
		}
		// Destroying the object at the timeout also stops its looping source.
		if(Time.time >= timeout) {
			Destroy(gameObject);
		}
	}
}
