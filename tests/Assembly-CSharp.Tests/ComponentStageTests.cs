/*
 * Runs the stage's scene components inside a fresh game for each test and checks them frame by
 * frame: weather, wind, lights, cameras, music and sound effects, path nodes and waypoints, level
 * triggers, AI areas, force fields and prop damage. The constructor resets the game, the shared
 * static user config and the lobby flag, and gives spawned effects a root transform. Dispose
 * removes written game files and resets the config again, so no settings carry into the next test.
 * Small helpers build the player, straight-line curves, silent clips and trigger bodies. Each test
 * sets public fields, advances Game.Frames and asserts positions, volumes, states and lifetimes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // A receiver for the force field's messages, which no unit of the game takes yet.
    class FieldWatcher : MonoBehaviour
    {
        /// <summary>
        /// Records the messages in the order they arrive, so a test can compare the whole sequence,
        /// such as enter followed by exit.
        /// </summary>
        public List<string> heard = new List<string>();

        /// <summary>
        /// Takes the force field's message by its name; the field argument is ignored and only the
        /// event is recorded.
        /// </summary>
        void forceFieldEnter(ForceField field) => heard.Add("enter");

        void forceFieldExit(ForceField field) => heard.Add("exit");
    }

    // The stage's designer parts: weather, lights, camera, sound, paths, triggers and
    // fields, as a scene would carry them; the test sets what their fields point at and runs the frames.
    public class ComponentStageTests : IDisposable
    {
        /// <summary>
        /// Holds game files a test writes, such as the Thai voice file; Dispose removes them so
        /// they do not reach other tests.
        /// </summary>
        readonly GameFiles files = new GameFiles();

        /// <summary>
        /// Each test starts from a fresh game and a default user config. EffectRoot gets a new
        /// transform so the parent of spawned gusts and splinters can be compared against it.
        /// </summary>
        public ComponentStageTests()
        {
            Game.Fresh();
            Config.userConfig = new Config.UserConfig();
            ClientManager.stayInLobby = false;
            ClientManager.EffectRoot = new GameObject("EffectRoot").transform;
        }

        /// <summary>
        /// The config is reset here as well as in the constructor because tests change sfxVolume
        /// and sfxEnabled on the shared static instance.
        /// </summary>
        public void Dispose()
        {
            files.Dispose();
            Config.userConfig = new Config.UserConfig();
        }

        /// <summary>
        /// Makes an inactive player director the main one and points its cached thisTransform at
        /// its own transform, so that moving the returned transform moves the same object that
        /// thisTransform refers to.
        /// </summary>
        static Transform Player(float x, float y, float z)
        {
            ChaDirector.main = Game.Inactive<ChaDirector>("player");
            ChaDirector.main.thisTransform = ChaDirector.main.transform;
            ChaDirector.main.transform.position = new Vector3(x, y, z);
            return ChaDirector.main.transform;
        }

        /// <summary>
        /// A straight line from (0,0) to (time,value) with both tangents equal to the slope, so it
        /// does not bend; for example, Linear(0.5f, 1f) has slope 2 and reads 0.5 at 0.25 s.
        /// </summary>
        static AnimationCurve Linear(float time, float value) =>
            new AnimationCurve(new Keyframe(0f, 0f, value / time, value / time), new Keyframe(time, value, value / time, value / time));

        /// <summary>
        /// A silent mono clip at 44100 Hz, so its length in seconds is the length asked for: 1 s
        /// gives 44100 samples. The lifetime checks depend on this.
        /// </summary>
        static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

        /// <summary>
        /// Compares vectors within a distance, 0.001 by default, for results of rotations and
        /// easing that are not exact; on failure the message shows both values.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float within = 0.001f) =>
            Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", got " + actual);

        // A body that enters triggers: a unit's collider on a rigidbody.
        static GameObject Body(string name, string tag, float x)
        {
            GameObject go = new GameObject(name);
            go.tag = tag;
            go.transform.position = new Vector3(x, 0f, 0f);
            go.AddComponent<BoxCollider>();
            // The rigidbody, without gravity, lets the body raise trigger events while it stays
            // where the test puts it.
            go.AddComponent<Rigidbody>().useGravity = false;
            return go;
        }

        /// <summary>
        /// Adds the component on a new object with a trigger box collider, so bodies moved into it
        /// raise enter and exit events without being pushed.
        /// </summary>
        static T Trigger<T>(string name) where T : Component
        {
            T part = Game.Add<T>(name);
            part.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            return part;
        }

        // Weather, lights, camera.

        [Fact]
        public void SnowStaysEightMetresAboveThePlayerUntilTheWeatherClears()
        {
            Transform player = Player(4f, 1f, 2f);
            OnScreenWeather weather = Game.Add<OnScreenWeather>("weather");
            // One frame lets the weather component start before setWeather is called.
            Game.Frames(1);
            weather.setWeather(OnScreenWeather.Types.Snow);
            GameObject snow = Assert.Single(Game.Live("objEnvWea_Snow(Clone)"));
            Game.Frames(1);
            // The snow keeps the player's x and z and sits 8 m above: y 1 + 8 = 9.
            Assert.Equal(new Vector3(4f, 9f, 2f), snow.transform.position);
            player.position = new Vector3(-6f, 3f, 0f);
            Game.Frames(1);
            // After the player moves, the snow follows within one frame: 3 + 8 = 11.
            Assert.Equal(new Vector3(-6f, 11f, 0f), snow.transform.position);
            weather.setWeather(OnScreenWeather.Types.None);
            Game.Frames(1);
            // Clearing the weather removes the snow clone within a frame.
            Assert.Empty(Game.Live("objEnvWea_Snow(Clone)"));
        }

        [Fact]
        public void WindBlowsItsSplinesInFrontOfTheCameraAtThePlayersHeight()
        {
            Player(0f, 10f, 0f);
            Camera camera = Game.At("Main Camera", 0f, 10f, -20f).gameObject.AddComponent<Camera>();
            camera.tag = "MainCamera";
            // Kept inactive until its splines and frequency are set, so it is enabled with these
            // values in place.
            Wind wind = Game.Inactive<Wind>("wind");
            wind.windSplineObjs = new[] { new GameObject("gust") };
            // Minimum and maximum are equal, so a gust is due every 0.2 s. At 14 frames one gust
            // exists, and 12 frames later a second has joined it.
            wind.windFrequencyTime = new Vector2(0.2f, 0.2f);
            wind.gameObject.SetActive(true);
            Game.Frames(14);
            GameObject gust = Assert.Single(Game.Live("gust(Clone)"));
            Assert.Equal(ClientManager.EffectRoot, gust.transform.parent);
            Assert.InRange(gust.transform.position.y, 11f, 14f); // windHeight 1-4 above the player
            Assert.InRange(gust.transform.position.z, -5f, 10f); // 15-30 m in front of the camera
            // Each gust's forward is world left.
            Near(Vector3.left, gust.transform.forward);
            Game.Frames(12);
            Assert.Equal(2, Game.Live("gust(Clone)").Length);
        }

        [Fact]
        public void LightStaticsSwitchNightGlowAndLanternsAndTheSunBlendsItsShadow()
        {
            MeshRenderer glow = Game.Add<MeshRenderer>("glow");
            glow.sharedMaterial = Resources.Load<Material>("matGlow");
            // Each control reads its class's static enable and power, so the test sets them
            // directly on the classes.
            glow.gameObject.AddComponent<LightNightControl>();
            MeshRenderer aura = Game.Add<MeshRenderer>("aura");
            aura.sharedMaterial = Resources.Load<Material>("matAura");
            aura.gameObject.AddComponent<LightAuraControl>();
            Light lamp = Game.Add<Light>("lamp");
            lamp.intensity = 2f;
            lamp.gameObject.AddComponent<LightLanternControl>().lightSource = lamp;
            LightNightControl.enable = LightAuraControl.enable = LightLanternControl.enable = true; // as the day/night driver would
            LightNightControl.power = 0.25f;
            LightAuraControl.power = 0.75f;
            LightLanternControl.power = 0.5f;
            Game.Frames(2);
            Assert.True(glow.enabled);
            Assert.Equal(0.25f, glow.material.GetFloat("_Alpha"));
            Assert.Equal(0.75f, aura.material.GetFloat("_Alpha"));
            Assert.True(lamp.enabled);
            // The lamp was set to intensity 2 and reads 1 at lantern power 0.5.
            Assert.Equal(1f, lamp.intensity);
            LightNightControl.enable = LightAuraControl.enable = LightLanternControl.enable = false;
            Game.Frames(1);
            // Turning the statics off disables the renderers and the light themselves, not just
            // their alpha.
            Assert.False(glow.enabled || aura.enabled);
            Assert.False(lamp.enabled);

            LightDirectControl sun = Game.Add<Light>("sun").gameObject.AddComponent<LightDirectControl>();
            // Blends shadow strength from 1 to 0.2. Half way, that is 1 − 0.8 × 0.5 = 0.6, and
            // after 20 more frames the blend has finished at 0.2.
            sun.StartCoroutine(sun.blendShadow(1f, 0.2f, 2f, Linear(1f, 1f)));
            Game.Frames(16);
            Assert.InRange(sun.myLight.shadowStrength, 0.55f, 0.65f); // half way at 2/s
            Game.Frames(20);
            Assert.Equal(0.2f, sun.myLight.shadowStrength, 4);
        }

        [Fact]
        public void PixelDensityFitsTheOrthographicCameraToTheTargetWidth()
        {
            Camera camera = Game.Add<Camera>("camera");
            camera.gameObject.AddComponent<CameraPixelDensity>().targetWidth = 640;
            Game.Frames(1);
            Assert.Equal(1.8f, camera.orthographicSize, 4); // 640/1280*720 = 360 px, 100 px a unit, half
        }

        [Fact]
        public void CameraShakesForItsTimeSlidesItsOffsetByStageModeAndTellsWhatItSees()
        {
            Transform rig = Game.At("_01_Camera", 0f, 0f, 0f);
            Transform node = Game.At("Main Camera", 0f, 0f, 0f);
            node.SetParent(rig);
            node.gameObject.AddComponent<Camera>();
            CameraControl control = node.gameObject.AddComponent<CameraControl>();
            // 120 frames let the control settle before its offsets are compared.
            Game.Frames(120);

            // The offset does not jump on a mode change. Battle keeps 1.8 at first and slides to 1
            // over 75 frames, and Move slides it back to 1.8.
            control.changeStageParameter(CameraControl.DisplayStageModes.Battle);
            Assert.Equal(1.8f, control.getCurrentTargetOffset().x);
            Game.Frames(75);
            Assert.Equal(1f, control.getCurrentTargetOffset().x);
            control.changeStageParameter(CameraControl.DisplayStageModes.Move);
            Assert.Equal(1f, control.getCurrentTargetOffset().x);
            Game.Frames(75);
            Assert.Equal(1.8f, control.getCurrentTargetOffset().x);

            float rest = node.position.y;
            // The largest vertical displacement over the next 15 frames must reach 0.45, close to
            // the 0.5 passed first. After 120 more frames the node is back at rest, to two
            // decimals.
            control.shakeEfxStart(0.5f, 0.25f);
            float most = 0f;
            for (int i = 0; i < 15; i++)
            {
                Game.Frames(1);
                most = Mathf.Max(most, Mathf.Abs(node.position.y - rest));
            }
            Assert.True(most >= 0.45f, "shook " + most);
            Game.Frames(120);
            Assert.Equal(rest, node.position.y, 2);

            // A point 20 m straight ahead is inside the viewport and within the 0 to 30 m depth
            // bounds. Moved 20 m sideways, it falls outside the viewport.
            Vector3 ahead = node.position + node.forward * 20f;
            Assert.True(CameraControl.visibleInViewport(ahead, Vector2.zero));
            Assert.False(CameraControl.visibleInViewport(ahead + node.right * 20f, Vector2.zero));
            Assert.True(CameraControl.visibleOnCamera(control.thisCamera, 0f, 30f, ahead));
            Assert.False(CameraControl.visibleOnCamera(control.thisCamera, 0f, 10f, ahead)); // deeper than 10 m
        }

        [Fact]
        public void ShakeFieldShakesByItsCurveAndLeavesWhenTheCurveEnds()
        {
            // CameraControl.main is given an instance before the field is added; it is left
            // inactive.
            CameraControl.main = Game.Inactive<CameraControl>("camera");
            ShakeField field = Game.Add<ShakeField>("quake");
            field.shakeCurve = Linear(0.5f, 1f);
            field.shakePower = 0.2f;
            Game.Frames(16);
            // At about 0.25 s the curve reads 0.5, and 0.5 times shakePower 0.2 gives 0.1.
            Assert.Equal(0.1f, field.getShakePower(), 2);
            Game.Frames(16);
            Assert.True(field == null); // at the curve's last key, 0.5 s
        }

        // Sound.

        [Fact]
        public void MusicCrossfadesFromOneTrackToTheNext()
        {
            // The source list and active index are static and outlive a test, so they are cleared
            // before the first track is played.
            BGMControl.sourceControl = new AudioSource[0];
            BGMControl.activeSourceControl = -1;
            BGMControl music = Game.Add<BGMControl>("BGM");
            music.playBGM(BGMControl.Tracks.Track01, 0.5f);
            BGMControl.sourceControl[0].clip = Clip("bgmTrack01_Login", 60f); // the track's sound, which the placeholder lacks
            Game.Frames(60);
            music.playBGM(BGMControl.Tracks.Track40, 1f);
            // The second track fades over 1 s. Thirty frames in, the first track still plays at a
            // volume between 0.1 and 0.9; by 45 frames later it has stopped.
            Game.Frames(30);
            Assert.True(BGMControl.sourceControl[0].isPlaying); // the login track fading out
            Assert.InRange(BGMControl.sourceControlVolume[0], 0.1f, 0.9f);
            Game.Frames(45);
            Assert.False(BGMControl.sourceControl[0].isPlaying); // faded out
            BGMControl.sourceControl = new AudioSource[0]; // as at launch, for a game played later in this process
            BGMControl.activeSourceControl = -1;
        }

        [Fact]
        public void LaunchedSfxPlaysWithALinearRolloffForItsLengthAndNotWhenSfxIsOff()
        {
            // The source volume is the passed 0.8 times sfxVolume 0.5, which is 0.4.
            Config.userConfig.sfxVolume = 0.5f;
            GameObject sfx = AudioSFXLaunch.launchSFX(new Vector3(1f, 2f, 3f), Clip("hit", 1f), 0.8f, true);
            AudioSource source = sfx.GetComponent<AudioSource>();
            Assert.Equal(new Vector3(1f, 2f, 3f), sfx.transform.position);
            Assert.Equal(AudioRolloffMode.Linear, source.rolloffMode);
            // Linear rolloff with a minimum distance of 1.5 and a maximum of 5.
            Assert.Equal(new Vector2(1.5f, 5f), new Vector2(source.minDistance, source.maxDistance));
            Assert.Equal(0.4f, source.volume, 4);
            Assert.True(source.isPlaying);
            // The voice's clip is 2 s, so it outlasts the 1 s hit. After 68 frames a single object
            // named sfx remains.
            AudioSFXLaunch.launchVoice(Vector3.zero, Clip("voice", 2f), 1f, true);
            Game.Frames(68);
            Assert.True(sfx == null); // 1 s + 0.1
            Assert.Single(Game.Live("sfx"));

            Config.userConfig.sfxEnabled = false;
            // With sound effects switched off, launchSFX returns null.
            Assert.Null(AudioSFXLaunch.launchSFX(Vector3.zero, Clip("hit", 1f), 1f, true));
        }

        [Fact]
        public void FadeOutMessageFadesSfxAndVoiceAtFourPerSecondThenDestroysThem()
        {
            AudioSource sfx = Game.Add<AudioSource>("sfx");
            sfx.gameObject.AddComponent<AudioSFXFadeOut>();
            AudioSource voice = Game.Add<AudioSource>("voice");
            voice.gameObject.AddComponent<AudioVoiceFadeOut>();
            // Two frames in, before any message, both sources are still at full volume.
            Game.Frames(2);
            Assert.Equal(1f, sfx.volume);
            sfx.SendMessage("fadeOut");
            voice.SendMessage("fadeOut");
            Game.Frames(9);
            // Fading at 4 per second, 9 frames of about 0.15 s take 1 down to about 0.4. Ten more
            // frames reach 0, and both objects are gone 2 s after the message.
            Assert.Equal(0.4f, sfx.volume, 1);
            Assert.Equal(0.4f, voice.volume, 1);
            Game.Frames(10);
            Assert.Equal(0f, sfx.volume);
            Game.Frames(102);
            Assert.True(sfx == null && voice == null); // 2 s
        }

        [Fact]
        public void AmbientSoundPlaysOnceThenGoesAndFadesOutWhenAsked()
        {
            Config.userConfig.sfxVolume = 0.5f;
            // Rain loops and the bird plays once. Within a few frames each source takes the user
            // sfxVolume of 0.5.
            AudioSource rain = EnvironmentSoundControl.createAmbient("rain", Clip("rain", 5f), true);
            AudioSource bird = EnvironmentSoundControl.createAmbient("bird", Clip("bird", 0.5f), false);
            Assert.True(rain.isPlaying && rain.loop);
            Game.Frames(3);
            Assert.Equal(0.5f, rain.volume);
            // The Vector2 carries the wait before fading and the fade rate.
            rain.SendMessage("fadeOut", new Vector2(0.1f, 4f));
            Game.Frames(24);
            Assert.Equal(0.25f, rain.volume, 1); // 0.1 s wait, then 4/s
            Game.Frames(20);
            Assert.Equal(0f, rain.volume);
            // The non-looping bird, a 0.5 s clip, is destroyed by now, its length plus 0.2 s.
            Assert.True(bird == null); // 0.5 s + 0.2
        }

        [Fact]
        public void EffectAndVoiceSoundsStartAfterTheirDelayTheVoiceInThePlayersLanguage()
        {
            files.Write(GameFiles.Asset("Sounds/Voice/Thai/voiCha0100_Atk@Thai.ogg"), ""); // no English voice: the Thai one
            AudioSource efx = Game.Inactive<AudioSource>("efx");
            efx.clip = Clip("swish", 1f);
            EffectSoundControl efxSound = efx.gameObject.AddComponent<EffectSoundControl>();
            // The effect waits 0.2 s before playing and fades in along Linear(1,1). At 6 frames
            // its volume already reads 0.1 although it is not yet playing; 8 frames later it
            // plays.
            efxSound.delay = 0.2f;
            efxSound.fadeIn = true;
            efxSound.fadeInCurve = Linear(1f, 1f);
            AudioSource voice = Game.Inactive<AudioSource>("voice");
            voice.clip = Clip("voiCha0100_Atk@English", 1f);
            // This clip carries the @English suffix; the assertion below shows it swapped for the
            // Thai file written above, since no English file exists.
            voice.gameObject.AddComponent<VoiceSoundControl>().delay = 0.2f;
            AudioSource voiceNow = Game.Inactive<AudioSource>("voice now");
            voiceNow.clip = Clip("voiCha0100_Hurt", 1f);
            voiceNow.gameObject.AddComponent<VoiceSoundControl>();
            efx.gameObject.SetActive(true);
            voice.gameObject.SetActive(true);
            voiceNow.gameObject.SetActive(true);
            Game.Frames(6);
            Assert.True(voiceNow.isPlaying); // no delay: at its first enable
            Assert.False(efx.isPlaying);
            Assert.Equal(0.1f, efx.volume, 1);
            Assert.Equal("voiCha0100_Atk@Thai", voice.clip.name);
            Game.Frames(8);
            Assert.True(efx.isPlaying);
        }

        // Paths, triggers, fields.

        [Fact]
        public void PathNodesAndWaypointsGiveTheWayAlongThePath()
        {
            // Both nodes are put under the finder before getPathData, which lists them in child
            // order, a then b.
            aiPathFinder finder = Game.Add<aiPathFinder>("paths");
            aiPathNode a = Game.At("a", 0f, 0f, 0f).gameObject.AddComponent<aiPathNode>();
            aiPathNode b = Game.At("b", 5f, 2f, 0f).gameObject.AddComponent<aiPathNode>();
            a.transform.SetParent(finder.transform);
            b.transform.SetParent(finder.transform);
            // The link to b carries -1. Asking a for direction 1 gives Vector3.left, dropping b's
            // 2 m rise, and asking for -1 gives nothing.
            a.connectNode.Add(new aiPathConnect.Nodes(b, -1));
            finder.getPathData();
            Assert.Equal(new[] { a, b }, finder.Node);
            Assert.Equal(new[] { Vector3.left }, a.getDir(1)); // along the level from b to a
            Assert.Empty(a.getDir(-1));
            aiPathEdge edge = Game.Add<aiPathEdge>("edge");
            a.connectEdge.Add(new aiPathConnect.Edges(edge, 1));
            // removeEdgeData drops every connection whose edge is in the given list, leaving a
            // with no edges.
            a.connectEdge.removeEdgeData(new List<aiPathEdge> { edge });
            Assert.Empty(a.connectEdge);

            Waypoint first = Game.At("w0", 0f, 0f, 0f).gameObject.AddComponent<Waypoint>();
            Waypoint corner = Game.At("w1", 10f, 0f, 0f).gameObject.AddComponent<Waypoint>();
            Waypoint last = Game.At("w2", 10f, 0f, 10f).gameObject.AddComponent<Waypoint>();
            corner.prevWaypoint = new[] { first };
            corner.nextWaypoint = new[] { last };
            // After initialize, nextDistance[0] holds the 10 m from the corner to the last
            // waypoint.
            corner.initialize();
            Assert.Equal(10f, corner.nextDistance[0]);
            // A point at x 6, before the corner, lies on the previous leg, and one at z 4, past
            // it, lies on the next. snapWay keeps y and moves the point onto its leg: (6,3,1)
            // becomes (6,3,0), and (11,3,4) becomes (10,3,4).
            Assert.Equal(Waypoint.pathDirections.Previous, Waypoint.getPathDirection(new Vector3(6f, 0f, 1f), corner));
            Assert.Equal(Waypoint.pathDirections.Next, Waypoint.getPathDirection(new Vector3(11f, 0f, 4f), corner));
            Assert.Equal(new Vector3(6f, 3f, 0f), Waypoint.snapWay(new Vector3(6f, 3f, 1f), corner));
            Assert.Equal(new Vector3(10f, 3f, 4f), Waypoint.snapWay(new Vector3(11f, 3f, 4f), corner));
        }

        [Fact]
        public void LevelPartsShowByLevelRideTheirPlatformAndLetBigMonstersThroughFloatLands()
        {
            ShowByLevelType town = Game.Add<ShowByLevelType>("town sign");
            ShowByLevelType story = Game.Add<ShowByLevelType>("story sign");
            story.levelType = Level.types.StoryField;
            DialougePoint talk = Trigger<DialougePoint>("talk");
            talk.activeByObjectiveType = Level.types.Town; // the level, Town, objective 0
            talk.transform.position = new Vector3(10f, 0f, 0f);
            PlatformAnimation lift = Game.Add<PlatformAnimation>("lift");
            lift.localOffsetPositionB = new Vector3(0f, 2f, 0f);
            // The blend curve holds 1 for 100 s, so the lift eases fully to offset B, (0,2,0),
            // which Near checks within 0.05.
            lift.blendCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(100f, 1f));
            MonIgnorCollider hull = Body("hull", "Monster", -10f).AddComponent<MonIgnorCollider>();
            // The hull's own collider is a trigger, so it overlaps the land and the wall instead
            // of pushing them.
            hull.GetComponent<Collider>().isTrigger = true;
            hull.monDirector = Game.Inactive<MonDirector>("monster");
            hull.monAnimation = Game.Inactive<MonAnimation>("monster model");
            hull.monAnimation.monDirector = hull.monDirector;
            LandControl floating = Trigger<LandControl>("float");
            floating.isFloat = true;
            Trigger<LandControl>("ground").transform.position = new Vector3(0f, -0.8f, 0f);
            Blocker wall = Trigger<Blocker>("wall");
            wall.flyThrough = true;
            wall.transform.position = new Vector3(0.8f, 0f, 0f);
            Game.Frames(2);
            Assert.True(town.gameObject.activeSelf);
            Assert.False(story.gameObject.activeSelf);
            Assert.True(talk.gameObject.activeSelf);
            // The player body is placed at x 10, on the talk point, which then hides itself.
            Body("player", "Player", 10f);
            hull.transform.position = Vector3.zero;
            Game.Frames(2);
            Assert.False(talk.gameObject.activeSelf); // the player reached it
            // At the origin the hull overlaps the floating land and the flyThrough wall and lists
            // both to ignore; the plain ground at -0.8 is not listed. Once the hull moves away,
            // the list empties.
            Assert.Equal(new Collider[] { floating.GetComponent<Collider>(), wall.GetComponent<Collider>() }, hull.IgnorCollider);
            hull.transform.position = new Vector3(-10f, 0f, 0f);
            Game.Frames(180);
            Assert.Empty(hull.IgnorCollider);
            Near(new Vector3(0f, 2f, 0f), lift.transform.localPosition, 0.05f); // eased to offset B
        }

        [Fact]
        public void AiTriggerAndOffsetAreaReachTheMonstersAi()
        {
            GameObject monster = Body("monster", "Monster", -5f);
            // Kept inactive while its stats, director and AI are added, so all three are present
            // before it is enabled; EnableThink is turned off first.
            monster.SetActive(false);
            monster.AddComponent<MonStats>();
            MonDirector director = monster.AddComponent<MonDirector>();
            director.moveWorldDirection = Vector3.right;
            MonAI ai = monster.AddComponent<MonAI>();
            ai.EnableThink = false;
            monster.SetActive(true);
            AITrigger trigger = Trigger<AITrigger>("trigger");
            trigger.isStruckTrigger = true;
            trigger.RandomMove = true; // with no moves listed
            trigger.TrigWhen.Add(ai.State);
            AIOffsetArea area = Trigger<AIOffsetArea>("area");
            area.EnterType = AIOffsetArea.EnterTypes.FromLeftOnly;
            area.OffsetRange = 3f;
            area.transform.position = new Vector3(-2f, 0f, 0f);
            Game.Frames(2);

            // Entering the area at -2 from the left marks the AI outside the area, with
            // OffsetRange 3 and OffsetDir 1 copied in.
            monster.transform.position = new Vector3(-2.5f, 0f, 0f); // coming from the left
            Game.Frames(2);
            Assert.True(ai.isOutSideArea);
            Assert.Equal(3f, ai.OffsetData.OffsetRange);
            Assert.Equal(1, ai.OffsetData.OffsetDir);
            monster.transform.position = Vector3.zero;
            Game.Frames(2);
            // At the origin the struck trigger sets StuckTrigger. RandomMove with no moves listed
            // leaves MoveType at None, and leaving to x 5 clears the flag.
            Assert.True(ai.StuckTrigger);
            Assert.Equal(AITrigger.MoveTypes.None, trigger.MoveType);
            monster.transform.position = new Vector3(5f, 0f, 0f);
            Game.Frames(2);
            Assert.False(ai.StuckTrigger);
        }

        [Fact]
        public void ForceFieldFallsOffOverItsRadiusAndTellsWhoEntersAndLeaves()
        {
            ForceField field = Trigger<ForceField>("field");
            field.forceRadius = 2f;
            field.forceData = Linear(1f, 1f);
            field.forceOnGround = 10f;
            field.forceOnAirVertical = 6f;
            // With a linear curve and radius 2, the force reads as the full force times one minus
            // distance over radius. At distance 1, 10 × (1 − 0.5) = 5; for the air lift at 0.05, 6
            // × (1 − 0.025) = 5.85.
            Assert.Equal(5f, field.getForceGround(1f));
            Assert.Equal(0f, field.getForceGround(0.05f)); // a push has no way out of the centre
            Assert.Equal(5.85f, field.getForceAirVertical(0.05f), 4); // a lift has
            FieldWatcher player = Body("player", "Player", 5f).AddComponent<FieldWatcher>();
            Game.Frames(2);
            player.transform.position = Vector3.zero;
            Game.Frames(2);
            player.transform.position = new Vector3(5f, 0f, 0f);
            Game.Frames(2);
            // The player moves in from x 5 and out again and hears exactly one enter followed by
            // one exit.
            Assert.Equal(new[] { "enter", "exit" }, player.heard);
        }

        [Fact]
        public void HitPropShowsItsDamageEffectFacingTheAttackerForItsLifeTime()
        {
            PropDamageControl prop = Game.Add<PropDamageControl>("barrel");
            prop.damageEffect = new GameObject("splinters");
            // The template stays inactive; the hit spawns an active clone of it.
            prop.damageEffect.SetActive(false);
            prop.damageLifeTime = 0.5f;
            Transform weapon = Game.At("weapon", 3f, 1f, 0f);
            // The weapon, at x 3, is passed as the attacker in the reaction info.
            prop.SendMessage("recReaction_Prop", new Action.ReactionInfo(1, weapon, weapon, prop.transform, true, false));
            GameObject effect = Assert.Single(Game.Live("splinters(Clone)"));
            Assert.True(effect.activeSelf);
            // The clone appears at (0,1,0), faces the weapon along +x, is placed under EffectRoot,
            // and is destroyed after damageLifeTime 0.5 s.
            Assert.Equal(new Vector3(0f, 1f, 0f), effect.transform.position);
            Near(Vector3.right, effect.transform.forward);
            Assert.Equal(ClientManager.EffectRoot, effect.transform.parent);
            Game.Frames(32);
            Assert.True(effect == null);
        }
    }
}
