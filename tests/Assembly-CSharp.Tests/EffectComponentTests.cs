/*
 * Drives each effect component the way the game's prefabs use it. A test builds a GameObject, sets
 * its public fields, steps whole frames with Game.Frames and checks the transform, renderer or
 * material that results. Game.Fresh in the constructor clears the previous test's scene. The
 * helpers give renderers the blank effect material, create objects inactive so their fields are
 * set before start-up, place transforms, tag a main camera, build straight curves, find live
 * objects by name and compare vectors within a tolerance. The frame counts assume about 60 frames
 * a second.
 */
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The rest of the effect components, as a prefab carries them, stepped frame by frame.
    public class EffectComponentTests
    {
        const string Mat = "Efx/Shared/Materials/matEfx";

        public EffectComponentTests()
        {
            Game.Fresh();
        }

        // The renderer, with the game's blank effect material.
        static T Painted<T>(T renderer) where T : Renderer
        {
            renderer.sharedMaterial = Resources.Load<Material>(Mat);
            return renderer;
        }

        /// <summary>
        /// The component goes on the same object as the painted renderer, so when it starts it
        /// already finds a renderer with the effect material.
        /// </summary>
        static T OnPainted<T>(string name) where T : Component => Painted(Game.Add<MeshRenderer>(name)).gameObject.AddComponent<T>();

        // A component on an object not active yet: its fields are set before Awake and OnEnable.
        static T Inactive<T>(string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go.AddComponent<T>();
        }

        static Transform At(string name, float x, float y, float z, Transform parent = null)
        {
            Transform t = new GameObject(name).transform;
            // A null parent leaves the object at the root. The world position is set after
            // parenting, so it holds whatever the parent is.
            t.SetParent(parent);
            t.position = new Vector3(x, y, z);
            return t;
        }

        static Camera MainCamera(float x, float y, float z)
        {
            Camera camera = At("Main Camera", x, y, z).gameObject.AddComponent<Camera>();
            // Tagged so that Camera.main finds it.
            camera.tag = "MainCamera";
            return camera;
        }

        // A straight curve from (0, 0) to (time, value).
        static AnimationCurve Linear(float time, float value) =>
            new AnimationCurve(new Keyframe(0f, 0f, value / time, value / time), new Keyframe(time, value, value / time, value / time));

        /// <summary>
        /// Instantiate adds the suffix (Clone) to a copy's name, and the spawn test counts copies
        /// by that name.
        /// </summary>
        static GameObject[] Live(string name) => System.Array.FindAll(PlayerLoop.LiveObjects(), go => go.name == name);

        /// <summary>
        /// Compares by distance, so float error under the tolerance passes, and a failing assert
        /// prints both vectors.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float within = 0.001f) =>
            Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", got " + actual);

        // The shader property ids that Client.initialize and GameManager.Initialize take at the start.
        static void ShaderIds()
        {
            Client.shaPropId_Move = Shader.PropertyToID("_Move");
            Client.shaPropId_Scale = Shader.PropertyToID("_Scale");
            // Listed from 6 down to 1, so index 0 holds _NumFactor6. The DelayInfo test reads the
            // digits in this order.
            Client.shaPropId_NumFactorDamage = System.Array.ConvertAll(new[] { 6, 5, 4, 3, 2, 1 }, n => Shader.PropertyToID("_NumFactor" + n));
            GameManager.shaPropId_TintColor = Shader.PropertyToID("_TintColor");
        }

        [Fact]
        public void GenerateThunderLineZigzagsFromStartToEndForItsLifeTime()
        {
            // Created inactive, so StartTran, EndTran and the other fields are in place before it
            // builds its line.
            EffectGenerateThunderLine thunder = Inactive<EffectGenerateThunderLine>("thunder");
            LineRenderer line = Painted(thunder.GetComponent<LineRenderer>());
            thunder.StartTran = At("from", 0f, 0f, 0f);
            thunder.EndTran = At("to", 0f, 0f, 10f);
            thunder.SectorCount = 4;
            thunder.offSet = 0.5f;
            thunder.LifeTime = 1f;
            thunder.gameObject.SetActive(true);
            Game.Frames(10);
            // SectorCount 4 gives five points, 0 to 4, and the last one sits on EndTran.
            Assert.Equal(new Vector3(0f, 0f, 10f), line.GetPosition(4));
            Assert.Equal(0.5f, ((Vector2)line.GetPosition(2)).magnitude, 3); // offSet aside of the straight line
            Game.Frames(60);
            // 70 frames, about 1.17 s, outlast the 1 s LifeTime, so the line is switched off.
            Assert.False(line.enabled);
        }

        [Fact]
        public void LookAtTrTurnsTowardItsTargetEachFrame()
        {
            EffectLookAtTr look = Game.Add<EffectLookAtTr>("look");
            look.trLookAt = At("target", 5f, 0f, 0f);
            Game.Frames(1);
            Near(Vector3.right, look.transform.forward);
            // The moved target is followed on the next frame, so the aim is taken every frame and
            // not only at start.
            look.trLookAt.position = new Vector3(0f, 0f, -5f);
            Game.Frames(1);
            Near(Vector3.back, look.transform.forward);
        }

        [Fact]
        public void MonsterDefeatLiftsTheCrystalByItsCurveThenTrailsItToThePlayer()
        {
            // Left inactive so its own start-up does not run. The effect needs only main and its
            // thisTransform, the point the trail ends near.
            ChaDirector.main = Inactive<ChaDirector>("player");
            ChaDirector.main.thisTransform = At("player node", 10f, 0f, 0f);
            EffectMonsterDefeat defeat = Game.Add<EffectMonsterDefeat>("defeat");
            defeat.crystalNode = new GameObject("crystal");
            defeat.trailNode = Inactive<Transform>("trail").gameObject;
            defeat.crystalBounce = new[] { Linear(1f, 1f), Linear(1f, 1f) };
            defeat.StartEffect(10, 5f, new Vector3(3f, 2f, 1f));
            // Steps until the trail switches on, which ends the lift. The 120-frame cap keeps the
            // loop from running on if that never happens.
            for (int i = 0; i < 120 && !defeat.trailNode.activeSelf; i++)
            {
                Game.Frames(1);
            }
            Assert.InRange(defeat.transform.position.y, 0.94f, 1.36f); // risen from 0.15 by 0.8 to 1.2
            // The crystal is hidden by the time the trail appears.
            Assert.False(defeat.crystalNode.activeSelf);
            Game.Frames(18);
            Near(new Vector3(10f, 0.6f, 0f), defeat.transform.position, 0.3f); // nearly there, above the player
        }

        [Fact]
        public void ParentToGlobalLeavesItsParentAfterTheDelayWhereItStands()
        {
            EffectParentToGlobal fx = Game.Add<EffectParentToGlobal>("fx");
            fx.transform.SetParent(At("parent", 0f, 2f, 0f), false);
            fx.delay = 0.5f;
            // 20 frames, about 0.33 s, fall short of the 0.5 s delay, while 40 frames pass it.
            Game.Frames(20);
            Assert.NotNull(fx.transform.parent);
            Game.Frames(20);
            Assert.Null(fx.transform.parent);
            // The local position was zero under a parent at y 2, and the world position is
            // unchanged after detaching.
            Near(new Vector3(0f, 2f, 0f), fx.transform.position);
        }

        [Fact]
        public void RenderQueueSetsItsMaterialsQueueOnStart()
        {
            EffectRenderQueue queue = OnPainted<EffectRenderQueue>("queue");
            queue.renderQueueOrder = 3100;
            Game.Frames(1);
            // The material property gives the renderer's own instance, and that instance carries
            // the queue.
            Assert.Equal(3100, queue.GetComponent<Renderer>().material.renderQueue);
        }

        [Fact]
        public void ScaleAxisGrowsFromItsMinToItsMaxEachFixedStep()
        {
            EffectScaleAxis scale = Game.Add<EffectScaleAxis>("scale");
            scale.scaleSpeed = new Vector3(0.1f, 0f, 0f);
            Game.Frames(10);
            // Ten steps of 0.1 on x from a scale of 1 give 2. The y and z axes have no speed and
            // stay at 1.
            Near(new Vector3(2f, 1f, 1f), scale.transform.localScale);
            Game.Frames(30);
            // Forty steps would reach 5, but x stops at 3, its maximum.
            Near(new Vector3(3f, 1f, 1f), scale.transform.localScale);
        }

        [Fact]
        public void SpinEulerTurnsByItsAnglesAboutItsOwnAxesEachFixedStep()
        {
            EffectSpinEuler spin = Game.Add<EffectSpinEuler>("spin");
            spin.spinDirection = new Vector3(0f, 0f, 4f);
            spin.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            Game.Frames(10);
            // Ten steps of 4 degrees about the local z give 40, on top of the 90 about y set
            // before.
            Near(new Vector3(0f, 90f, 40f), spin.transform.localEulerAngles, 0.01f);
        }

        [Fact]
        public void SurfaceLoaderGivesTheEffectOfEachSurface()
        {
            EffectSurfaceLoader loader = Game.Add<EffectSurfaceLoader>("loader");
            GameObject[] efx = { loader.efxGround = new GameObject("ground"), loader.efxStone = new GameObject("stone"),
                loader.efxWater = new GameObject("water"), loader.efxSnow = new GameObject("snow"), loader.efxSolid = new GameObject("solid") };
            // Surface values 0 to 4 map in order to ground, stone, water, snow and solid.
            for (int i = 0; i < efx.Length; i++)
            {
                // Same, not Equal: getObject hands back the assigned object itself.
                Assert.Same(efx[i], loader.getObject((LandControl.surfaceTypes)i));
            }
        }

        [Fact]
        public void SwapShaderIsOpaqueAtFullAlphaElseTransparent()
        {
            EffectSwapShader swap = OnPainted<EffectSwapShader>("swap");
            // Kept from here on, because the shader swap must show on this material instance.
            Material material = swap.GetComponent<Renderer>().material;
            material.SetFloat("_Alpha", 1f);
            swap.shaderOpaque = Resources.Load<Shader>("Efx/Shaders/Opaque");
            swap.shaderTransparent = Resources.Load<Shader>("Efx/Shaders/Transparent");
            Game.Frames(1);
            Assert.Same(swap.shaderOpaque, material.shader);
            // An alpha below 1, here 0.5, brings the transparent shader on the next frame.
            material.SetFloat("_Alpha", 0.5f);
            Game.Frames(1);
            Assert.Same(swap.shaderTransparent, material.shader);
        }

        [Fact]
        public void ParticleUnscaledTimeRunsItsSystemOnWhileTimeStands()
        {
            ParticleSystem particles = Game.Add<ParticleSystem>("particles");
            particles.loop = false; // plays 5 s
            particles.gameObject.AddComponent<ParticleUnscaledTime>().target = particles;
            particles.Play();
            // With timeScale at 0 the system advances only through ParticleUnscaledTime.
            Time.timeScale = 0f;
            Game.Frames(240);
            // Restored before the last frames, so they run at normal scale.
            Time.timeScale = 1f;
            particles.Play();
            Game.Frames(70); // 4 s run on while time stood, then 1.17 s
            Assert.False(particles.isPlaying);
        }

        [Fact]
        public void AbnormalStateFollowsItsNodeShowsItsPartsAndEndsWithTheUnit()
        {
            EffectAbnormalState state = Game.Add<EffectAbnormalState>("abn");
            Transform part = At("part", 0f, 0f, 0f, state.transform), head = At("head", 0f, 0f, 0f);
            // Apply sets the node to follow, and the next frame moves the effect onto it.
            state.Apply(head);
            head.position = new Vector3(1f, 2f, 3f);
            Game.Frames(1);
            Near(head.position, state.transform.position);
            state.setEfxActive(false);
            // setEfxActive acts at once on the child parts, without stepping a frame.
            Assert.False(part.gameObject.activeSelf);
            Object.Destroy(head.gameObject);
            Game.Frames(2);
            // A destroyed Unity object compares equal to null. This checks that losing its node
            // made the effect remove itself within two frames.
            Assert.True(state == null);
        }

        [Fact]
        public void BillboardFacesItsCustomCameraRatherThanTheMainOne()
        {
            MainCamera(0f, 0f, 10f);
            EffectBillboard billboard = Game.Add<EffectBillboard>("billboard");
            Camera preview = At("preview", 0f, 0f, -10f).gameObject.AddComponent<Camera>();
            // The preview camera is behind the origin and the main camera in front, so facing back
            // shows that the custom camera wins.
            billboard.setCustomCamera(preview);
            Game.Frames(1);
            Near(Vector3.back, billboard.transform.forward);
        }

        [Fact]
        public void BillboardLateUpdateFacesTheMainCameraWhereverItsParentIs()
        {
            MainCamera(0f, 0f, -10f);
            EffectBillboardLateUpdate billboard = Game.Add<EffectBillboardLateUpdate>("billboard");
            billboard.transform.SetParent(At("unit", 10f, 0f, 0f), false);
            billboard.transform.parent.rotation = Quaternion.Euler(0f, 30f, 0f);
            Game.Frames(1);
            // From (10, 0, 0) the main camera lies along (-10, 0, -10). The parent's 30 degree
            // turn leaves that facing unchanged.
            Near(new Vector3(-1f, 0f, -1f).normalized, billboard.transform.forward);
        }

        [Fact]
        public void CubemapRenderGivesItsMaterialACubemapFromACameraThatFollowsIt()
        {
            EffectCubemapRender cubemap = OnPainted<EffectCubemapRender>("orb");
            // The first frame creates the render texture and assigns it to _Cube.
            Game.Frames(1);
            RenderTexture cube = (RenderTexture)cubemap.GetComponent<Renderer>().material.GetTexture("_Cube");
            Assert.True(cube.isCubemap);
            cubemap.transform.position = new Vector3(1f, 2f, 3f);
            Game.Frames(1);
            // Exactly one such camera is live, and after the move it sits on the orb's new
            // position.
            Camera camera = Assert.Single(Live("CubemapCamera")).GetComponent<Camera>();
            Assert.Equal(cubemap.transform.position, camera.transform.position);
            cubemap.enabled = false;
            // Disabling the component removes both the texture and the camera at once, without
            // stepping a frame.
            Assert.True(cube == null && camera == null);
        }

        [Fact]
        public void CubicHermitesplineDrawsASmoothLineThroughItsChildren()
        {
            EffectCubicHermitespline spline = Game.Add<EffectCubicHermitespline>("spline");
            // Children a and b. The root at the origin is the first point of the spline.
            Transform a = At("a", 2f, 0f, 0f, spline.transform), b = At("b", 4f, 2f, 0f, spline.transform);
            spline.Sampler = 4;
            // Collects the child transforms as the spline's points.
            spline.getTrFromChild();
            Game.Frames(1);
            LineRenderer line = spline.GetComponent<LineRenderer>();
            Assert.Equal(9, line.positionCount); // 4 a segment, through the root, a and b
            // Each segment takes Sampler steps, so point 4 ends the first segment at a and point 8
            // ends the second at b.
            Assert.Equal(a.position, line.GetPosition(4));
            b.position = new Vector3(4f, 3f, 0f);
            Game.Frames(1);
            // The last point follows b on the next frame after b moves.
            Assert.Equal(b.position, line.GetPosition(8));
        }

        [Fact]
        public void DamageControlGoesUnderTheEffectRootAndEndsAfterItsLifeTime()
        {
            ClientManager.EffectRoot = At("EffectRoot", 0f, 0f, 0f);
            EffectDamageControl hit = Inactive<EffectDamageControl>("hit");
            hit.lifeTime = 0.5f;
            hit.gameObject.SetActive(true);
            // The reparenting happens on enable, before any frame.
            Assert.Same(ClientManager.EffectRoot, hit.transform.parent);
            // 25 frames, about 0.42 s, are inside the 0.5 s lifeTime, and 35 frames, about 0.58 s,
            // are past it.
            Game.Frames(25);
            Assert.True(hit != null);
            Game.Frames(10);
            Assert.True(hit == null);
        }

        [Fact]
        public void DelayInfoShowsTheSecondsLeftDigitByDigitThenGoes()
        {
            ShaderIds();
            EffectDelayInfo delay = OnPainted<EffectDelayInfo>("delay");
            delay.StartInfo(12);
            Game.Frames(1);
            Material material = delay.GetComponent<Renderer>().material;
            Vector4[] digits = System.Array.ConvertAll(Client.shaPropId_NumFactorDamage, id => material.GetVector(id));
            // For 12 seconds, _NumFactor6 takes the units digit over ten, 0.2, and _NumFactor5
            // takes the tens digit, 0.1.
            Assert.Equal(new Vector4(0.2f, Effect.damagePointOffset[2], 1f, 0f), digits[0]);
            Assert.Equal(new Vector4(0.1f, Effect.damagePointOffset[1], 1f, 0f), digits[1]);
            Game.Frames(300);
            // After 300 frames, 5 s, 12 - 5 leaves 7, shown as 0.7.
            Assert.Equal(0.7f, material.GetVector(Client.shaPropId_NumFactorDamage[0]).x, 4);
            Game.Frames(480);
            // By 780 frames, 13 s, the 12 s have run out and the effect is gone.
            Assert.True(delay == null);
        }

        [Fact]
        public void DelayPhysicHoldsItsBodyUntilTheDelay()
        {
            Rigidbody body = Game.Add<Rigidbody>("rock");
            EffectDelayPhysic delay = body.gameObject.AddComponent<EffectDelayPhysic>();
            delay.Delay = 0.5f;
            delay.TrigUseGravity = true;
            Game.Frames(20);
            // 20 frames, about 0.33 s, are within the 0.5 s Delay, and the body has not moved.
            Assert.Equal(0f, body.transform.position.y);
            Game.Frames(20);
            // Past the delay, collisions are on and gravity has pulled the body below 0.
            Assert.True(body.detectCollisions && body.transform.position.y < 0f);
        }

        [Fact]
        public void HorizontalBillboardTurnsToTheCameraOnTheGroundBesideItsNode()
        {
            MainCamera(0f, 10f, -10f);
            EffectHorizontalBillboard billboard = Game.Add<EffectHorizontalBillboard>("billboard");
            billboard.relativeNode = At("unit", 0f, 5f, 0f);
            billboard.relativeOffset = 1f;
            billboard.transform.position = new Vector3(3f, 2f, 0f);
            Game.Frames(1);
            // The node's ground position moved 1 (relativeOffset) toward the camera is (0, 0, -1).
            // The billboard keeps its own height of 2 and faces the camera level, so forward is
            // straight back even though the camera is 10 higher.
            Near(Vector3.back, billboard.transform.forward);
            Near(new Vector3(0f, 2f, -1f), billboard.transform.position);
        }

        [Fact]
        public void LensFlareBrightnessFollowsItsCurveFromTheOffset()
        {
            LensFlare flare = Game.Add<LensFlare>("flare");
            EffectLensFlareBrightness brightness = flare.gameObject.AddComponent<EffectLensFlareBrightness>();
            brightness.curve = Linear(10f, 10f);
            // Brightness is the curve value times multiplyValue: 1.18 × 2 = 2.36.
            brightness.multiplyValue = 2f;
            Game.Frames(10);
            Assert.Equal(2.36f, flare.brightness, 3); // 0.02 a fixed step from offsetTime 1: the curve at 1.18
        }

        [Fact]
        public void LineTrailCurvesThroughItsLastPositionsNearTheCamera()
        {
            // Left inactive so it does not run. Its referenceNode at the origin is the camera
            // point the trail measures its distance from.
            CameraControl.main = Inactive<CameraControl>("camera");
            CameraControl.main.referenceNode = CameraControl.main.transform;
            EffectLineTrail trail = Game.Add<EffectLineTrail>("trail");
            LineRenderer line = trail.GetComponent<LineRenderer>();
            // Eight frames, each moving 0.5 along x, give positions 0.5 to 4.
            for (int i = 1; i <= 8; i++)
            {
                trail.transform.position = new Vector3(0.5f * i, 0f, 0f);
                Game.Frames(1);
            }
            Assert.Equal(6 + 5 * 7, line.positionCount); // the last 6 positions, 8 steps apart
            // Newest first: index 0 is the last position, 4, and index 40 is the oldest kept, 1.5.
            Assert.Equal(new Vector3(4f, 0f, 0f), line.GetPosition(0));
            Assert.Equal(new Vector3(1.5f, 0f, 0f), line.GetPosition(40));
            trail.transform.position = new Vector3(20f, 0f, 0f);
            Game.Frames(1);
            // At x 20, far from the reference node, the line is emptied.
            Assert.Equal(0, line.positionCount);
            trail.transform.position = Vector3.zero; // back near the camera: the trail is drawn again
            Game.Frames(1);
            Assert.True(line.enabled && line.positionCount > 0);
        }

        [Fact]
        public void LoopInstantObjSpawnsItsObjectEachLoopIntoTheWorld()
        {
            EffectLoopInstantObj loop = Game.Add<EffectLoopInstantObj>("loop");
            loop.obj = new GameObject("spark");
            loop.LoopCount = 3;
            loop.LoopDelay = 0.5f;
            loop.transform.position = new Vector3(1f, 2f, 3f);
            // Two frames spawn the first clone, unparented and at the effect's position.
            Game.Frames(2);
            GameObject first = Assert.Single(Live("spark(Clone)"));
            Assert.Null(first.transform.parent);
            Assert.Equal(loop.transform.position, first.transform.position);
            Game.Frames(29);
            // 31 frames in, just past 0.5 s, there is still only one clone.
            Assert.Single(Live("spark(Clone)"));
            Game.Frames(100);
            // 131 frames would leave room for more spawns 0.5 s apart, but LoopCount stops them at
            // 3.
            Assert.Equal(3, Live("spark(Clone)").Length);
        }

        [Fact]
        public void MonVanishRaisesSplinesThatRunUpThenEnds()
        {
            ShaderIds();
            EffectMonVanish vanish = Game.Add<EffectMonVanish>("vanish");
            // The line tint comes from this EffectShaderSetColor on the same object, red here.
            vanish.gameObject.AddComponent<EffectShaderSetColor>().setColor = Color.red;
            vanish.SplineMaterial = Resources.Load<Material>(Mat);
            vanish.CreateEffect(EffectMonVanish.VanishTypes.Medium);
            // The Medium type builds five lines as children.
            Assert.Equal(5, vanish.transform.childCount);
            LineRenderer line = vanish.transform.GetChild(4).GetComponent<LineRenderer>();
            // Each line has 4 × 24 + 1 = 97 points.
            Assert.Equal(4 * 24 + 1, line.positionCount);
            Assert.Equal(6f, line.material.GetFloat("_Scale"));
            Assert.Equal(Color.red, line.material.GetColor("_TintColor"));
            Game.Frames(60);
            Assert.InRange(line.material.GetFloat("_Move"), 0.42f, 0.66f); // 0.5 a second, times 0.85 to 1.3
            Game.Frames(330);
            // After 390 frames, about 6.5 s, the effect has destroyed itself.
            Assert.True(vanish == null);
        }

        [Fact]
        public void RotateToDirFacesWhereItMovesOnTheGround()
        {
            EffectRotateToDir fx = Game.Add<EffectRotateToDir>("fx");
            // The first frame records where it stands, and only later movement turns it.
            Game.Frames(1);
            fx.transform.position = new Vector3(1f, 1f, 0f);
            Game.Frames(1);
            // The move to (1, 1, 0) also rose 1, yet forward stays level, so only the ground part
            // of the motion counts.
            Near(Vector3.right, fx.transform.forward);
            Game.Frames(1); // standing still keeps it
            Near(Vector3.right, fx.transform.forward);
            fx.transform.position = new Vector3(1f, 1f, -2f);
            Game.Frames(1);
            // From (1, 1, 0) to (1, 1, -2) the motion runs along -z.
            Near(Vector3.back, fx.transform.forward);
        }

        [Fact]
        public void RotationBlendTurnsFromStartToEndAlongItsCurve()
        {
            EffectRotationBlend blend = Game.Add<EffectRotationBlend>("blend");
            blend.endRotation = Quaternion.Euler(0f, 90f, 0f);
            blend.blendCurve = Linear(1f, 1f);
            Game.Frames(31);
            // 31 frames are about half of the 1 s curve, which gives half of 90.
            Assert.Equal(45f, blend.transform.localEulerAngles.y, 1);
            Game.Frames(60);
            // Past the end of the curve the angle holds at 90.
            Assert.Equal(90f, blend.transform.localEulerAngles.y, 1);
        }

        [Fact]
        public void ScaleParentScalesTheParentItIsPutUnderOnce()
        {
            EffectScaleParent fx = Game.Add<EffectScaleParent>("fx");
            fx.Scale = 2f;
            Game.Frames(3);
            // Parented only after it has already run three frames.
            fx.transform.SetParent(At("parent", 0f, 0f, 0f));
            Game.Frames(3);
            // Scale 2 is applied to all three axes of the parent.
            Near(new Vector3(2f, 2f, 2f), fx.transform.parent.localScale);
        }

        [Fact]
        public void ShaderAnimateTextureShowsItsFramesInTurnEachFixedStep()
        {
            EffectShaderAnimateTexture anim = OnPainted<EffectShaderAnimateTexture>("anim");
            anim.textureFrame = System.Array.ConvertAll(new[] { "0", "1", "2" }, n => Resources.Load<Texture2D>("Efx/Frames/texFrame" + n));
            // The k-th fixed step shows frame (k - 1) mod 3. Two steps show frame 1, and four
            // steps wrap back to frame 0.
            Game.Frames(2);
            Assert.Same(anim.textureFrame[1], anim.GetComponent<Renderer>().material.GetTexture("_MainTex"));
            Game.Frames(2);
            Assert.Same(anim.textureFrame[0], anim.GetComponent<Renderer>().material.GetTexture("_MainTex"));
        }

        [Fact]
        public void ShaderSetColorTintsEveryRendererUnderIt()
        {
            // Inactive, so propertyName and setColor are in place before it enables.
            EffectShaderSetColor tint = Inactive<EffectShaderSetColor>("tint");
            Renderer child = Painted(At("child", 0f, 0f, 0f, tint.transform).gameObject.AddComponent<MeshRenderer>());
            Renderer own = Painted(tint.gameObject.AddComponent<MeshRenderer>());
            tint.propertyName = "_TintColor";
            tint.setColor = Color.red;
            tint.gameObject.SetActive(true);
            // No frame is stepped: the tint lands on enable, on its own renderer and on its
            // child's.
            Assert.Equal(Color.red, own.material.GetColor("_TintColor"));
            Assert.Equal(Color.red, child.material.GetColor("_TintColor"));
        }

        [Fact]
        public void SnapGroundOnStartDropsOntoLandWithinItsRange()
        {
            BoxCollider land = Game.Add<BoxCollider>("land");
            land.gameObject.layer = LayerMask.NameToLayer("Land");
            land.size = new Vector3(10f, 1f, 10f); // its top at y 0.5
            // near is 0.7 above the land's top and far is 2.5 above it.
            Transform near = At("near", 1f, 1.2f, 0f), far = At("far", 1f, 3f, 0f);
            near.gameObject.AddComponent<EffectSnapGroundOnStart>();
            far.gameObject.AddComponent<EffectSnapGroundOnStart>();
            Game.Frames(1);
            Near(new Vector3(1f, 0.5f, 0f), near.position);
            // far is out of range and stays where it was.
            Near(new Vector3(1f, 3f, 0f), far.position);
        }

        [Fact]
        public void SpinAxisCurveSpinsAsFastAsItsCurveSays()
        {
            EffectSpinAxisCurve spin = Game.Add<EffectSpinAxisCurve>("spin");
            spin.spinDirection = Vector3.up;
            spin.spinCurve = Linear(1f, 1f);
            spin.spinPower = 60f;
            // 0 + 1 + … + 9 = 45 degrees after ten steps.
            Game.Frames(10);
            Assert.Equal(45f, spin.transform.localEulerAngles.y, 1); // the k-th fixed step turns k - 1 degrees
        }

        [Fact]
        public void SplineRaisesItsLinesAndRunsThemUp()
        {
            ShaderIds();
            EffectSpline spline = Game.Add<EffectSpline>("spline");
            spline.SplineMaterial = Resources.Load<Material>(Mat);
            spline.SplineSet = new EffectSpline.SplineSetting(EffectSpline.SplineSetting.SplineTypes.Large);
            Game.Frames(1);
            // The Large type builds seven lines as children, each with 97 points.
            Assert.Equal(7, spline.transform.childCount);
            LineRenderer line = spline.transform.GetChild(6).GetComponent<LineRenderer>();
            Assert.Equal(4 * 24 + 1, line.positionCount);
            Assert.Equal(4.5f, line.material.GetFloat("_Scale"));
            Game.Frames(90);
            // By 91 frames _Move has run up to 1.
            Assert.Equal(1f, line.material.GetFloat("_Move"));
        }

        [Fact]
        public void TogglePositionJumpsToItsTargetAfterTheDelayAndBackWhenDisabled()
        {
            EffectTogglePosition toggle = Game.Add<EffectTogglePosition>("toggle");
            toggle.startPos = Vector3.zero;
            toggle.delay = 0.5f;
            Game.Frames(1);
            // One frame in, it is still at startPos.
            Assert.Equal(Vector3.zero, toggle.transform.localPosition);
            Game.Frames(30);
            // After 0.5 s it jumps to the target, (1, 1, 1) here, a value the test leaves as it
            // is.
            Assert.Equal(Vector3.one, toggle.transform.localPosition);
            toggle.gameObject.SetActive(false);
            // Disabling puts it back to startPos at once, without a frame.
            Assert.Equal(Vector3.zero, toggle.transform.localPosition);
        }
    }
}
