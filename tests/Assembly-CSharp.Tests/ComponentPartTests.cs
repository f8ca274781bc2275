/*
 * Checks the small MonoBehaviour parts that prefabs and screens carry: swing and hair bones, the
 * exceed start, UI widgets, monster animation helpers, and skill, physics, effect and unit parts.
 * Each test builds its objects in code and sets their fields. Objects made with Game.Inactive are
 * switched on with SetActive(true) only after those fields are set, so their enable-time setup
 * sees the values. The test then steps frames with Game.Frames and asserts on transforms, physics
 * bodies, render settings and the Cleared and Heard receivers. The constructor resets the game and
 * sets ClientManager.EffectRoot, where the weapon trail is expected to end up.
 */
using System;
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // A receiver for "Clear" (a bullet) and for a trigger's target.
    class Cleared : MonoBehaviour
    {
        /// <summary>
        /// Counts how many Clear calls arrived; touched records each trigger enter and exit as "in"
        /// or "out" followed by the other collider's name.
        /// </summary>
        public int clears;
        public List<string> touched = new List<string>();

        /// <summary>
        /// These methods are private, so they are reached only by name: the bullet end calls Clear,
        /// and MessageSender calls Touch and Leave through the method names set in the unit-parts
        /// test.
        /// </summary>
        void Clear(float time) => clears++;

        void Touch(Collider other) => touched.Add("in " + other.name);

        void Leave(Collider other) => touched.Add("out " + other.name);
    }

    // The parts a prefab or a screen carries: bones, exceed, UI widgets, monster,
    // skill and effect parts; the test builds the object, sets its fields and runs the frames.
    public class ComponentPartTests
    {
        public ComponentPartTests()
        {
            Game.Fresh();
            // Set again for each test, since the weapon trail test expects the finished trail to
            // move under this root.
            ClientManager.EffectRoot = new GameObject("EffectRoot").transform;
        }

        /// <summary>
        /// Both keys use the tangent value/time, so the curve is a straight line; for example
        /// Linear(1, 90) gives 45 at 0.5.
        /// </summary>
        static AnimationCurve Linear(float time, float value) =>
            new AnimationCurve(new Keyframe(0f, 0f, value / time, value / time), new Keyframe(time, value, value / time, value / time));

        static AnimationClip Clip(string name, float length)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            // A clip's length comes from its curves, so this one key track makes the clip last
            // length seconds.
            clip.SetCurve("", typeof(Transform), "localPosition.x", Linear(length, 1f));
            return clip;
        }

        /// <summary>
        /// The Animation stays inactive, so the caller can add parts before it starts; the first
        /// clip becomes the default clip.
        /// </summary>
        static Animation Animated(string name, params AnimationClip[] clips)
        {
            Animation animation = Game.Inactive<Animation>(name);
            foreach (AnimationClip clip in clips)
            {
                animation.AddClip(clip, clip.name);
            }
            animation.clip = clips[0];
            return animation;
        }

        /// <summary>
        /// Compares two vectors by their distance against a tolerance, and the failure message
        /// shows both vectors.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float within = 0.001f) =>
            Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + ", got " + actual);

        /// <summary>
        /// Puts a box collider and a Rigidbody without gravity at x, so two such bodies can touch
        /// once one is moved; Body&lt;Rigidbody&gt; gets back the Rigidbody added here.
        /// </summary>
        static T Body<T>(string name, float x) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.position = new Vector3(x, 0f, 0f);
            go.AddComponent<BoxCollider>();
            go.AddComponent<Rigidbody>().useGravity = false;
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        // Bones, exceed.

        [Fact]
        public void SwingBonesTwistByTheirReferencesMoveCappedAtFour()
        {
            Transform body = Game.At("body", 0f, 0f, 0f);
            SwingBoneControl swing = Game.Inactive<SwingBoneControl>("tail");
            swing.motionReferenceNode = body;
            swing.targetLocalPosition = new Vector3(0f, 1f, 0f);
            swing.gameObject.SetActive(true);
            HairBoneControl hair = Game.Add<HairBoneControl>("hair");
            HeadGearBonePhy hat = Game.Inactive<HeadGearBonePhy>("hat");
            hat.motionReferenceNode = body;
            hat.targetLocalPosition = new Vector3(0f, 2f, 0f);
            hat.gameObject.SetActive(true);
            // This first frame takes the reference node's starting position, and later moves are
            // measured against it.
            Game.Frames(1);
            body.position = new Vector3(1f, 0f, 0f);
            Game.Frames(1);
            Assert.Equal(new Vector3(4f, 0f, 0f), swing.GetComponent<Rigidbody>().angularVelocity);
            // The bones keep their target local positions while the reference node moves.
            Assert.Equal(new Vector3(0f, 1f, 0f), swing.transform.localPosition);
            Assert.Equal(new Vector3(0f, 2f, 0f), hat.transform.localPosition);
            body.position = new Vector3(-2f, 0f, 3f); // a push past the maximum is cut to it (a negative one is not)
            Game.Frames(1);
            Assert.Equal(new Vector3(-8f, 0f, 4f), swing.GetComponent<Rigidbody>().angularVelocity);

            hair.AddTorque(new Vector3(10f, 1f, 0f), ForceMode.Impulse); // 0.8 of it, softened past 4
            Assert.Equal(new Vector3(4.2f, 0.8f, 0f), hair.GetComponent<Rigidbody>().angularVelocity);
        }

        [Fact]
        public void ExceedStartAddsItsControlForTheIdAndKeepsTheCharacterAnimating()
        {
            ChaDirector cha = Game.Inactive<ChaDirector>("cha");
            cha.chaAnimation = Game.Inactive<ChaAnimation>("model");
            cha.chaAnimation.myAnimation = cha.chaAnimation.gameObject.AddComponent<Animation>();
            // The id chooses which control type is added, and that type's animation name carries
            // the id padded to six digits.
            ExceedControl exceed = ExceedControl.startExceed(10080, cha, 3, 0f);
            Assert.IsType<Exceed010080>(exceed);
            Assert.Equal("Ex010080", exceed.exceedAnimationName);
            Assert.Equal(AnimationCullingType.AlwaysAnimate, cha.chaAnimation.myAnimation.cullingType);
        }

        // UI widgets.

        [Fact]
        public void CanvasGroupsFadeInAndTheMenuTabSlidesIn()
        {
            CanvasGroup panel = Game.Add<CanvasGroup>("panel");
            UIX.CanvasGroupControl control = new UIX.CanvasGroupControl();
            // Starting hidden switches the panel's object off; toggling it on switches the object
            // back on.
            control.initial(panel, false);
            Assert.False(panel.gameObject.activeSelf);
            control.toggle(true);
            // With a linear curve, a speed of 3.2 and a step of 0.1 give an alpha of 3.2 × 0.1 =
            // 0.32.
            control.update(Linear(1f, 1f), 3.2f, 0.1f);
            Assert.Equal(0.32f, panel.alpha, 4);
            Assert.True(panel.gameObject.activeSelf);

            CanvasGroup menu = Game.Add<CanvasGroup>("menu");
            menu.gameObject.AddComponent<RectTransform>();
            Image selected = Game.Add<Image>("selected");
            UICustomize.MenuTabControl tabs = new UICustomize.MenuTabControl(menu, new[] { selected }, Game.Add<CanvasGroup>("share"),
                new[] { Game.Add<CanvasGroup>("tab") });
            tabs.tabMenuGroup_Control.toggle(true);
            tabs.ToggleTab(0);
            for (int i = 0; i < 10; i++)
            {
                Game.Frames(1);
                tabs.Update(Linear(1f, 1f));
            }
            // After 10 frames at 3.2 per second, counted as a 60th of a second each, the tab has
            // come 10 × 3.2 / 60 of the way from -790, which puts it near -368.7.
            Assert.Equal(-790f + 790f * 10f * 3.2f / 60f, menu.GetComponent<RectTransform>().anchoredPosition.x, 1);
            Assert.True(selected.gameObject.activeSelf);
            for (int i = 0; i < 10; i++)
            {
                Game.Frames(1);
                tabs.Update(Linear(1f, 1f));
            }
            // Twenty frames give 20 × 3.2 / 60 ≈ 1.07 of the way, which is held at the end
            // position of 0, and the selected image is fully opaque.
            Assert.Equal(0f, menu.GetComponent<RectTransform>().anchoredPosition.x);
            Assert.Equal(1f, selected.color.a);
        }

        [Fact]
        public void ButtonDipsTenPixelsClicksOnceAndHoldsFromItsDelayedPressToTheRelease()
        {
            Image image = Game.Add<Image>("button");
            image.rectTransform.anchoredPosition = new Vector2(0f, 50f);
            UIButtonEvent button = image.gameObject.AddComponent<UIButtonEvent>();
            button.pointerDownEventDelay = 0.1f;
            int downs = 0, ups = 0, holds = 0;
            button.pointerDownEvent.AddListener(() => downs++);
            button.pointerUpEvent.AddListener(() => ups++);
            // The hold event gets a persistent listener, added with the editor's UnityEventTools.
            UnityEventTools.AddPersistentListener(button.pointerHoldEvent, () => holds++);
            Game.Frames(1);

            button.OnPointerDown(new PointerEventData(null));
            // A press moves the button down 10 px from 50.
            Assert.Equal(40f, image.rectTransform.anchoredPosition.y);
            Game.Frames(3);
            // Three frames are still inside the 0.1 s delay, so neither the press nor a hold has
            // fired yet.
            Assert.Equal(0, downs + holds);
            Game.Frames(6);
            Assert.Equal(1, downs);
            Assert.True(holds > 0);
            button.OnPointerUp(new PointerEventData(null));
            Assert.Equal(1, ups);
            // Holds stop once the button is released, so the count must not change over the next
            // 30 frames, while the button eases back to 50.
            int held = holds;
            Game.Frames(30);
            Assert.Equal(held, holds);
            Assert.Equal(50f, image.rectTransform.anchoredPosition.y, 1);

            button.OnPointerDown(new PointerEventData(null)); // let go before the delay: no press, no hold
            Game.Frames(3);
            button.OnPointerUp(new PointerEventData(null));
            Game.Frames(12);
            Assert.Equal(new[] { 1, held }, new[] { downs, holds });

            Game.Add<EventSystem>("events");
            button.pointerUpRequireStationary = true;
            button.pointerDownEventDelay = 0f;
            // With an EventSystem present and a stationary release required, a release 40 px away
            // from the press counts as dragged off.
            button.OnPointerDown(new PointerEventData(null));
            Game.Frames(3);
            button.OnPointerUp(new PointerEventData(null) { position = new Vector2(40f, 0f) }); // dragged off: no click, no more hold
            held = holds;
            Game.Frames(12);
            // The up event still fires, bringing ups to 2, but the holds stop.
            Assert.Equal(new[] { 2, held }, new[] { ups, holds });
        }

        [Fact]
        public void DraggedFingerGoesThroughTheTrackersPhasesAndScrollsTheAreaWithinItsContent()
        {
            RectTransform view = Game.Inactive<RectTransform>("view");
            view.sizeDelta = new Vector2(200f, 200f);
            view.position = new Vector3(100f, 100f, 0f);
            UIScrollArea area = view.gameObject.AddComponent<UIScrollArea>();
            area.viewRect = view;
            area.verticalScroll = false;
            area.contentRect = new GameObject("content").AddComponent<RectTransform>();
            area.contentRect.SetParent(view, false);
            // The content is 400 px wide in a 200 px view, so it can scroll at most 200 px to the
            // left.
            area.contentRect.sizeDelta = new Vector2(400f, 200f);
            RectTransform far = new GameObject("far item").AddComponent<RectTransform>();
            far.SetParent(area.contentRect, false);
            far.sizeDelta = new Vector2(50f, 50f);
            // The item spans 250 to 300 inside the content, past the view's 200 px, so the area
            // switches it off when it starts.
            far.anchoredPosition = new Vector2(250f, 0f);
            area.elementRects = new[] { far };
            view.gameObject.SetActive(true);
            Assert.False(far.gameObject.activeSelf); // beyond the view

            InputTouchTracker finger = new InputTouchTracker(0);
            // Drags from 150 to 90 over three frames, which is 20 px a frame.
            Input.Drag(new Vector2(150f, 100f), new Vector2(90f, 100f), 3);
            List<InputTouchTracker.Phase> phases = new List<InputTouchTracker.Phase>();
            for (int i = 0; i < 6; i++)
            {
                Game.Frames(1);
                finger.Update(new Rect(0f, 0f, 200f, 200f));
                phases.Add(finger.phase);
                if (i == 1)
                {
                    Assert.Equal(-1200f, finger.posVelocity.x, 1); // 20 px in a 60th of a second
                }
            }
            // One frame to start, three of movement, one to end, then none once the touch is gone.
            Assert.Equal(new[] { InputTouchTracker.Phase.Start, InputTouchTracker.Phase.Move, InputTouchTracker.Phase.Move,
                InputTouchTracker.Phase.Move, InputTouchTracker.Phase.End, InputTouchTracker.Phase.None }, phases);
            // The content follows the 60 px drag to the left.
            Assert.Equal(-60f, area.contentRect.anchoredPosition.x, 3);
            Input.Drag(new Vector2(190f, 100f), new Vector2(10f, 100f), 3);
            Game.Frames(6);
            // The second drag of 180 px would reach -240, so the area holds it at -200, the
            // content's width less the view's.
            Assert.Equal(-200f, area.contentRect.anchoredPosition.x, 3); // no further than the content's end
            // At -200 the item sits at 50 to 100 within the view, so it is switched back on.
            Assert.True(far.gameObject.activeSelf);
        }

        [Fact]
        public void RotationAnchorAndLocalizeWidgetsAnimateAndFillTheirTexts()
        {
            UIRotationAnimator spinner = Game.Add<RectTransform>("spinner").gameObject.AddComponent<UIRotationAnimator>();
            spinner.rotateSpeed = 90f;
            RectTransform badge = Game.Add<RectTransform>("badge");
            UIAnimateAnchor anchor = Game.Add<UIAnimateAnchor>("anchor");
            anchor.mode = UIAnimateAnchor.Modes.RelativeToCanvasGroupAlpha;
            anchor.relativeCanvasGroup = Game.Add<CanvasGroup>("group");
            anchor.relativeCanvasGroup.alpha = 0.5f;
            anchor.animationCurve = Linear(1f, 1f);
            anchor.targetRects = new[] { badge };
            anchor.anchorPosition1 = new Vector2(100f, 10f);
            Text label = Game.Add<Text>("label");
            UILocalize localize = Game.Inactive<UILocalize>("localize");
            localize.uiLocalizeElement.Add(new UILocalize.UILocalizeElement { uiText = label, group = "UI", tag = "merc_select>info" });
            localize.gameObject.SetActive(true);
            Game.Frames(60); // 1 s
            // 90° a second for the 60 frames of 1 s.
            Assert.Equal(90f, spinner.transform.localEulerAngles.z, 1);
            // The group's alpha of 0.5 through the linear curve gives half of anchorPosition1,
            // which is (100, 10) × 0.5.
            Assert.Equal(new Vector2(50f, 5f), badge.anchoredPosition);
            // Fills the text from the UI group's entry for this tag.
            Assert.Equal("Select a mercenary to assist you in battle.", label.text);
        }

        // Monster, skill and effect parts.

        [Fact]
        public void MonsterPartsFollowStretchSpawnAndPassMessagesToBones()
        {
            Transform bone = Game.At("bone", 1f, 2f, 3f);
            MonAnimFollowBone follow = Game.Add<MonAnimFollowBone>("follow");
            follow.Follow = bone;
            follow.offset = new Vector3(0f, 1f, 0f);
            MonAnimScaleWith2Trans stretch = Game.Add<MonAnimScaleWith2Trans>("stretch");
            stretch.tr1 = Game.At("tip", 2f, 0f, 0f);
            stretch.tr2 = Game.At("root", 0f, 0f, 0f);
            Game.Frames(1);
            stretch.tr1.position = new Vector3(3f, 0f, 0f);
            Game.Frames(1);
            // The bone at (1, 2, 3) plus the offset of (0, 1, 0).
            Assert.Equal(new Vector3(1f, 3f, 3f), follow.transform.position);
            // The tip started 2 m from the root and is now 3 m away, so x = 1 + (2 - 3) = 0.
            Assert.Equal(new Vector3(0f, 1f, 1f), stretch.transform.localScale); // 1 + (start - now)

            MonAnimEventInstanceObj spawner = Game.Add<MonAnimEventInstanceObj>("spawner");
            spawner.Obj = new[] { new GameObject("dust") };
            spawner.snapTranform = bone;
            spawner.offset = new Vector3(0f, 0f, 1f);
            spawner.InstantiateObj();
            spawner.follow = true;
            spawner.InstantiateObj();
            GameObject[] dust = Game.Live("dust(Clone)");
            // Spawned at the bone plus the offset, (1, 2, 3) + (0, 0, 1); without follow the copy
            // is left without a parent.
            Assert.Equal(new Vector3(1f, 2f, 4f), dust[0].transform.position);
            Assert.Null(dust[0].transform.parent);
            // With follow set, the second copy is parented to the bone.
            Assert.Equal(bone, dust[1].transform.parent);

            Heard heard = Game.Add<Heard>("head");
            MonAnimMessageToBone relay = Game.Add<MonAnimMessageToBone>("relay");
            relay.SendMsgTranform = new[] { heard.transform };
            relay.MsgID = 3;
            relay.Msg = "Say";
            relay.SendMsgType = MonAnimMessageToBone.MsgType.String;
            relay.MsgString = "roar";
            // Only the id that matches MsgID sends anything, so the call with 2 is ignored and the
            // call with 3 passes "roar".
            relay.SendMsg(2);
            relay.SendMsg(3);
            Assert.Equal(new[] { "roar" }, heard.said);

            MonLoadMat armor = new GameObject("objMon012345_Armor").AddComponent<MonLoadMat>();
            // Reads the id from the digits in the object's name.
            armor.GetMonID(); // the inspector's "get ID"
            Assert.Equal(12345, armor.MonID);
        }

        [Fact]
        public void AnimationPartsPlayIntervalsOffsetsSyncAndMoveByTime()
        {
            Animation mon = Animated("mon", Clip("idle", 1f), Clip("roar", 0.5f));
            AnimationInterval interval = mon.gameObject.AddComponent<AnimationInterval>();
            interval.clipIdle = mon["idle"].clip;
            interval.clipInterval = mon["roar"].clip;
            // A random range of 0.5 to 0.5 fixes the wait between idles at 0.5 s.
            interval.intervalTimeRandom = new Vector2(0.5f, 0.5f);
            mon.gameObject.SetActive(true);
            Animation flag = Animated("flag", Clip("wave", 2f));
            // Starts the two-second wave a quarter of the way in.
            flag.gameObject.AddComponent<OffsetPlayAnimation>().normalizeTimeOffset = 0.25f;
            flag.gameObject.SetActive(true);
            Animation water = Animated("water", Clip("flow", 1f));
            // Keeps the flow clip's time at twice the game time, wrapped into its one-second
            // length.
            water.gameObject.AddComponent<OffsetSyncAnimation>().synceNormalizeSpeed = 2f;
            water.gameObject.SetActive(true);
            AnimationTransformController mover = Game.Inactive<AnimationTransformController>("mover");
            mover.posEnabled = true;
            mover.posSpeed = new Vector3(2f, 0f, 0f);
            // Once the 0.5 s limit is up, the mover stops and hides itself by shrinking its scale
            // to 0.001.
            mover.timeLimit = mover.timeLimit_HideAfterTimeLimit = true;
            mover.timeLimitRange = 0.5f;
            mover.gameObject.SetActive(true);
            Game.Frames(1);
            Assert.True(mon.IsPlaying("idle"));
            Assert.Equal(0.25f, flag["wave"].normalizedTime);
            Game.Frames(30);
            Assert.True(mon.IsPlaying("roar"));
            Assert.Equal(Mathf.Repeat(Time.time * 2f, 1f), water["flow"].time, 3);
            Assert.InRange(mover.transform.localPosition.x, 0.9f, 1.05f); // 2 m/s for 0.5 s
            Game.Frames(20);
            Assert.True(mon.IsPlaying("idle")); // 0.3 s later: the roar's length less the cross-fade
            Assert.Equal(new Vector3(0.001f, 0.001f, 0.001f), mover.transform.localScale);
        }

        [Fact]
        public void SkillPartsResetRelayRotateTheirParentAndCallTheEffect()
        {
            SkillResetPos reset = Game.Inactive<SkillResetPos>("skill");
            Transform blade = new GameObject("blade").transform;
            blade.SetParent(reset.transform);
            blade.localPosition = new Vector3(0f, 1f, 0f);
            // On its first enable the part takes note of where its child sits.
            reset.gameObject.SetActive(true);
            blade.SetParent(null);
            blade.position = new Vector3(9f, 9f, 9f);
            reset.gameObject.SetActive(false);
            // Re-enabling puts the detached blade back under the part at its noted local position.
            reset.gameObject.SetActive(true);
            Assert.Equal(reset.transform, blade.parent);
            Assert.Equal(new Vector3(0f, 1f, 0f), blade.localPosition);

            Heard heard = Game.Add<Heard>("boss");
            SkillTrigSendMsg trap = Body<SkillTrigSendMsg>("trap", 5f);
            // A trigger at x 5, away from the victim until it is moved onto it.
            trap.GetComponent<Collider>().isTrigger = true;
            trap.SendMsgTranform = new[] { heard.transform };
            trap.Msg = "Say";
            trap.SendMsgType = SkillTrigSendMsg.MsgType.String;
            trap.MsgString = "caught";
            Body<Rigidbody>("victim", 0f);
            Transform spinner = new GameObject("spinner").transform;
            rolParentObj roll = new GameObject("roll").AddComponent<rolParentObj>();
            // This curve turns Y by 90° over 1 s and rotates the part's parent, not the part
            // itself.
            roll.RolX = roll.RolZ = Linear(1f, 0f);
            roll.RolY = Linear(1f, 90f);
            roll.transform.SetParent(spinner);
            Transform turned = new GameObject("turned").transform;
            // This parent starts at 30°, so its turn is added on top of that.
            turned.localRotation = Quaternion.Euler(0f, 30f, 0f);
            GameObject turning = new GameObject("turning");
            turning.transform.SetParent(turned);
            rolParentObj turn = turning.AddComponent<rolParentObj>();
            turn.RolX = turn.RolZ = Linear(1f, 0f);
            turn.RolY = Linear(1f, 90f);
            ChaDirector owner = Game.Inactive<ChaDirector>("owner");
            owner.unitBones = new[] { Game.At("B_Hand", 1f, 1f, 0f) };
            owner.unitBonesHash = new Dictionary<string, int> { { "B_Hand", 0 } };
            SkillFollowBone glow = Game.Add<SkillFollowBone>("glow");
            glow.Root = Game.Inactive<SkillControl>("skill root");
            // The skill root's tempInfo names the owner, and the bone is found through the owner's
            // unitBonesHash.
            glow.Root.tempInfo = new SkillControl.SkillInfo(1, 1, (Transform)null, owner.transform, 1, 0f, 1f);
            glow.BoneName = "B_Hand";
            SkillReqMon call = Game.Inactive<SkillReqMon>("call");
            call.transform.position = new Vector3(4f, 2f, 7f);
            call.efx = new GameObject("summon");
            // The summon is placed 0.2 s after the part is enabled.
            call.delay = 0.2f;
            call.reqOnEnable = true;
            call.gameObject.SetActive(true);
            Game.Frames(2);
            trap.transform.position = Vector3.zero;
            Game.Frames(28);
            // Moving the trap onto the victim sends "caught" once.
            Assert.Equal(new[] { "caught" }, heard.said);
            owner.unitBones[0].position = new Vector3(2f, 3f, 0f);
            Game.Frames(1);
            Assert.Equal(new Vector3(2f, 3f, 0f), glow.transform.position);
            Assert.InRange(spinner.localEulerAngles.y, 43f, 46f); // 90° a second, half a second on
            // 30° to start plus about 45° from half a second at 90° a second.
            Assert.InRange(turned.localEulerAngles.y, 74f, 78f); // on from where the parent stood
            // The copy keeps the part's x and y, and its z comes out as 0.
            Assert.Equal(new Vector3(4f, 2f, 0f), Assert.Single(Game.Live("summon(Clone)")).transform.position);
        }

        [Fact]
        public void PhysicsPartsOpenTriggersOnTimeExplodeAndChangeDragLater()
        {
            BoxCollider glass = Game.Inactive<BoxCollider>("glass");
            TriggerOnTime opens = glass.gameObject.AddComponent<TriggerOnTime>();
            // The collider is off at first, comes on at 0.2 s, and is off again by 0.6 s.
            opens.enableTriggerOnTime = 0.2f;
            opens.disableTriggerOnTime = 0.3f;
            glass.gameObject.SetActive(true);
            ForceExplosion shard = Game.Inactive<ForceExplosion>("shard");
            Rigidbody shardBody = shard.gameObject.AddComponent<Rigidbody>();
            shardBody.useGravity = false;
            shard.mode = ForceExplosion.modes.Auto;
            // The blast sits at x -1 and the shard at the origin, so the push goes along +x.
            shard.autoExplosionCenterNode = Game.At("blast", -1f, 0f, 0f);
            shard.autoModeDelay = 0.2f;
            shard.force = 60f;
            shard.radius = 5f;
            shard.gameObject.SetActive(true);
            delayChangePhy rock = Game.Inactive<delayChangePhy>("rock");
            rock.StartUseGravity = false;
            rock.StartDrag = 5f;
            rock.delayTime = 0.2f;
            // After 0.2 s the rock gets its gravity back, loses its drag, and takes a 3 m/s upward
            // impulse.
            rock.additionForceAfter = new Vector3(0f, 3f, 0f);
            rock.AddForceMode = ForceMode.Impulse;
            rock.gameObject.SetActive(true);
            Game.Frames(6);
            Assert.False(glass.enabled);
            Assert.Equal(Vector3.zero, shardBody.velocity);
            Assert.False(rock.rigid.useGravity);
            Assert.Equal(5f, rock.rigid.drag);
            Game.Frames(10);
            Assert.True(glass.enabled);
            Assert.True(shardBody.velocity.x > 0f && shardBody.velocity.y == 0f); // away from the blast
            Assert.True(rock.rigid.useGravity);
            Assert.Equal(0f, rock.rigid.drag);
            // The impulse gives 3 m/s up, and gravity has already taken a little of it off.
            Assert.InRange(rock.rigid.velocity.y, 2f, 3f);
            Game.Frames(20);
            Assert.False(glass.enabled);
            float speed = shardBody.velocity.x;
            Game.Frames(60);
            Assert.True(shardBody.velocity.x > speed);
            Game.Frames(30); // the push has faded out over 1 s
            float spent = shardBody.velocity.x;
            Game.Frames(10);
            Assert.Equal(spent, shardBody.velocity.x);
        }

        [Fact]
        public void WeaponTrailDrawsNearTheCameraThenFadesAwayWhenItEnds()
        {
            CameraControl.main = Game.Inactive<CameraControl>("camera");
            CameraControl.main.referenceNode = CameraControl.main.transform;
            Transform hand = Game.At("hand", 0f, 1f, 0f);
            EffectWeaponTrail trail = Game.Inactive<EffectWeaponTrail>("trail");
            trail.rootNode = hand;
            trail.trailNodes = new[] { Game.At("hilt", 0f, 1f, 0f), Game.At("tip", 0f, 2f, 0f) };
            trail.trailNodes[0].SetParent(hand);
            trail.trailNodes[1].SetParent(hand);
            trail.trailMaterial = Resources.Load<Material>("matTrail");
            trail.trailEnabled = true;
            trail.gameObject.SetActive(true);
            for (int i = 0; i < 10; i++)
            {
                hand.position = new Vector3(0.2f * i, 1f, 0f);
                Game.Frames(1);
            }
            // The trail builds its own mesh object, named after the part's instance id, parented
            // to the hand while it draws.
            GameObject drawn = Assert.Single(Game.Live("Weapon Trail " + trail.gameObject.GetInstanceID()));
            Assert.Equal(hand, drawn.transform.parent);
            Assert.NotEmpty(drawn.GetComponent<MeshFilter>().mesh.vertices);
            trail.trailEnabled = false;
            Game.Frames(2);
            // When the trail ends, its mesh moves under the effect root and keeps its vertices
            // while it fades.
            Assert.Equal(ClientManager.EffectRoot, drawn.transform.parent);
            Assert.NotEmpty(drawn.GetComponent<MeshFilter>().mesh.vertices);
            Game.Frames(40);
            // Unity's == counts a destroyed object as null, which Assert.Null would not see;
            // fading at 2.4 a second takes about 0.42 s, plus 0.2 s, so it is gone within the 42
            // frames.
            Assert.True(drawn == null); // faded at 2.4/s, then 0.2 s
        }

        [Fact]
        public void EffectPartsClearBulletsTurnParticlesAndKeepTheirTouchingProps()
        {
            Cleared bullet = Game.Add<Cleared>("bullet");
            skillEffectDestroyBullet end = Body<skillEffectDestroyBullet>("bullet end", 5f);
            end.GetComponent<Collider>().isTrigger = true;
            end.bullet = bullet.transform;
            // A kinematic wall at the origin for the bullet end and the probe to touch.
            Body<Rigidbody>("wall", 0f).isKinematic = true;
            ParticleSystem sparks = Game.Inactive<ParticleSystem>("sparks");
            ParticleSystemRandomRotate turn = sparks.gameObject.AddComponent<ParticleSystemRandomRotate>();
            turn.minAngle = turn.maxAngle = 90f;
            sparks.gameObject.SetActive(true);
            EffectOnCollision_Instant_Efx probe = Body<EffectOnCollision_Instant_Efx>("probe", -5f);
            Game.Frames(2);
            // Both bodies now overlap the wall's box at the origin.
            end.transform.position = new Vector3(-0.8f, 0f, 0f);
            probe.transform.position = new Vector3(0.8f, 0f, 0f);
            Game.Frames(2);
            // Touching the wall sends Clear to the bullet once.
            Assert.Equal(1, bullet.clears);
            // Start rotation is set in radians, so 90° becomes π/2.
            Assert.Equal(Mathf.PI / 2f, sparks.startRotation, 4);
            Assert.Single(probe.proplist);
            probe.transform.position = new Vector3(-5f, 0f, 0f);
            Game.Frames(2);
            // Moving the probe away from the wall takes the wall off its list.
            Assert.Empty(probe.proplist);
        }

        [Fact]
        public void UnitPartsSwapFaceShadersSendTriggerMessagesLightTheSceneAndMove()
        {
            MeshRenderer face = Game.Add<MeshRenderer>("face");
            face.sharedMaterial = Resources.Load<Material>("matFace");
            FaceRenderer faceRenderer = face.gameObject.AddComponent<FaceRenderer>();
            faceRenderer.shaderOpaque = Resources.Load<Shader>("shaOpaque");
            faceRenderer.shaderTransparent = Resources.Load<Shader>("shaTransparent");
            faceRenderer.shaderUnlit = Resources.Load<Shader>("shaUnlit");
            // An alpha under 1 switches the face to the transparent shader, and an alpha of 1
            // switches it back to the opaque one.
            face.material.SetFloat(GameManager.shaPropId_Alpha, 0.5f);
            Cleared target = Game.Add<Cleared>("target");
            MessageSender door = Body<MessageSender>("door", 5f);
            door.GetComponent<Collider>().isTrigger = true;
            door.targetComponent = target;
            door.methodNameOnEnter = "Touch";
            door.methodNameOnExit = "Leave";
            Body<Rigidbody>("guest", 0f);
            InteriorLight room = Game.Inactive<InteriorLight>("room");
            room.ambientLight = Color.red;
            room.sceneFogEndDistance = 50f;
            // Turning the room on writes its ambient colour and fog end into RenderSettings.
            room.gameObject.SetActive(true);
            SceneLobbyControl lobby = Game.Add<SceneLobbyControl>("lobby");
            lobby.csAlanLights.Add(Game.Add<Light>("alan"));
            lobby.csElonaLights.Add(Game.Add<Light>("elona"));
            lobby.csLightIntensityCurve = Linear(1f, 2f);
            SimpleMove mover = Body<SimpleMove>("mover", 20f);
            Game.Frames(4);
            Assert.Equal(faceRenderer.shaderTransparent, face.material.shader);
            Assert.Equal(Color.red, RenderSettings.ambientLight);
            Assert.Equal(50f, RenderSettings.fogEndDistance);
            face.material.SetFloat(GameManager.shaPropId_Alpha, 1f);
            door.transform.position = Vector3.zero;
            // Fades in Alan's lights only; Elona's stay at 0.
            lobby.csFadeIn(DataBaseCharacter.persons.Alan);
            Input.PressKey(KeyCode.RightArrow);
            Game.Frames(1);
            // The mover's velocity is 5 along x on the frame the right arrow is down, and 0 once
            // the key is no longer held.
            Assert.Equal(new Vector3(5f, 0f, 0f), mover.GetComponent<Rigidbody>().velocity);
            Game.Frames(4);
            Assert.Equal(faceRenderer.shaderOpaque, face.material.shader);
            Assert.Equal(new[] { "in guest" }, target.touched);
            door.transform.position = new Vector3(5f, 0f, 0f);
            Game.Frames(2);
            // The door's enter and exit each call the target by their method names, with the
            // guest's name.
            Assert.Equal(new[] { "in guest", "out guest" }, target.touched);
            Assert.Equal(Vector3.zero, mover.GetComponent<Rigidbody>().velocity);
            faceRenderer.setUnlitMode();
            Assert.Equal(faceRenderer.shaderUnlit, face.material.shader);
            Game.Frames(120);
            // Once unlit mode is set it stays on, even with the alpha still at 1.
            Assert.Equal(faceRenderer.shaderUnlit, face.material.shader);
            // The curve value of 2 is reached within the 120 frames at 1.2 a second.
            Assert.Equal(2f, lobby.csAlanLights[0].intensity); // faded in at 1.2/s
            Assert.Equal(0f, lobby.csElonaLights[0].intensity);
        }
    }
}
