/*
 * Checks the core effect components (spin, scale, movement, UV offset, shader float, floating and
 * line trail) one at a time. Each test adds a component to a fresh object, sets its fields, steps
 * frames with Game.Frames and reads back the transform or material. Game.Fresh in the constructor
 * gives each test an empty scene. The timing asserts count on about 60 frames a second, so 30
 * frames are half a second and 60 frames one second.
 */
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    // The effect components as a prefab carries them, stepped frame by frame.
    public class EffectTests
    {
        public EffectTests()
        {
            Game.Fresh();
        }

        [Fact]
        public void SpinAxisTurnsBySpeedEachFixedStep()
        {
            EffectSpinAxis spin = Game.Add<EffectSpinAxis>("spin");
            spin.spinDirection = Vector3.up;
            spin.spinSpeed = 2f;
            Game.Frames(10);
            // Start runs before the first fixed step, so ten frames turn it ten times.
            Assert.Equal(20f, spin.transform.localEulerAngles.y, 2);
        }

        [Fact]
        public void SpinAxisWaitsForItsDelay()
        {
            EffectSpinAxis spin = Game.Add<EffectSpinAxis>("spin");
            spin.spinDirection = Vector3.up;
            // spinSpeed keeps its default, since only the delay is under test.
            spin.delayTime = 0.5f;
            // 20 frames, about 0.33 s, stay inside the 0.5 s delay, and after 50 frames it has
            // turned.
            Game.Frames(20);
            Assert.Equal(0f, spin.transform.localEulerAngles.y, 2);
            Game.Frames(30);
            Assert.True(spin.transform.localEulerAngles.y > 0f);
        }

        [Fact]
        public void ScaleCurveScalesByItsCurvesOverTime()
        {
            EffectScaleCurve scale = Game.Add<EffectScaleCurve>("scale");
            // Tangents of 2 at both ends make x a straight line from 1 to 3 over one second.
            scale.scaleXCurve = new AnimationCurve(new Keyframe(0f, 1f, 2f, 2f), new Keyframe(1f, 3f, 2f, 2f));
            scale.scaleYCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
            scale.scaleZCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
            Game.Frames(31);
            // 31 frames, about 0.5 s, put x halfway, at 2.
            Assert.Equal(2f, scale.transform.localScale.x, 1);
            Assert.Equal(1f, scale.transform.localScale.y, 3);
        }

        [Fact]
        public void MoveAxisMovesByDeltaTime()
        {
            EffectMoveAxis move = Game.Add<EffectMoveAxis>("move");
            move.moveDirection = Vector3.right;
            move.moveSpeed = 3f;
            move.useDeltaTime = true;
            Game.Frames(60);
            // 60 frames × 1/60 s × speed 3 = 3 units.
            Assert.Equal(3f, move.transform.localPosition.x, 1);
        }

        [Fact]
        public void UVOffsetShiftsTheMaterialOffsetFromStartToEnd()
        {
            GameObject go = new GameObject("uv");
            go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Efx/Shared/Materials/matEfx");
            EffectUVOffset uv = go.AddComponent<EffectUVOffset>();
            uv.uvSpeed = 2f;
            uv.uvOffsetEnd = new Vector2(1f, 0f);
            // About a quarter second at uvSpeed 2 moves x about halfway to the end, near 0.5.
            Game.Frames(16);
            float x = go.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x;
            Assert.InRange(x, 0.4f, 0.6f);
            Game.Frames(30);
            // After 46 frames the end has been passed, and the offset holds at 1.
            Assert.Equal(1f, go.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 3);
        }

        [Fact]
        public void ShaderFloatBlendsItsPropertyFromStartToEnd()
        {
            GameObject go = new GameObject("fade");
            go.AddComponent<MeshRenderer>().sharedMaterial = Resources.Load<Material>("Efx/Shared/Materials/matEfx");
            EffectShaderFloat fade = go.AddComponent<EffectShaderFloat>();
            fade.startValue = 1f;
            fade.endValue = 0f;
            fade.blendSpeed = 1f;
            Game.Frames(31);
            // 31 frames at blendSpeed 1 cover about half the blend, near 0.5.
            Assert.InRange(go.GetComponent<Renderer>().material.GetFloat("_Alpha"), 0.45f, 0.55f);
            Game.Frames(60);
            // After 91 frames it has reached endValue and stays there.
            Assert.Equal(0f, go.GetComponent<Renderer>().material.GetFloat("_Alpha"), 3);
        }

        [Fact]
        public void FloatingSpinBobsAroundItsStartAndSpins()
        {
            // The 0-1 sine curve that Process.Start builds for the game.
            MathX.sin01Curve = new AnimationCurve(new Keyframe(-Mathf.PI * 0.5f, 0f, 0f, 0f), new Keyframe(Mathf.PI * 0.5f, 1f, 0f, 0f), new Keyframe(Mathf.PI * 1.5f, 0f, 0f, 0f));
            // Keys at -π/2, π/2 and 3π/2 with flat tangents make a 0 to 1 wave, and looping at
            // both ends repeats it every 2π.
            MathX.sin01Curve.preWrapMode = WrapMode.Loop;
            MathX.sin01Curve.postWrapMode = WrapMode.Loop;
            EffectFloatingSpin floating = Game.Add<EffectFloatingSpin>("float");
            floating.transform.localPosition = new Vector3(0f, 5f, 0f);
            floating.floatingDirection = Vector3.up;
            floating.spinDirection = Vector3.up;
            float low = float.MaxValue, high = float.MinValue;
            // 480 frames, about 8 s, cover several bobs, and low and high catch the extremes.
            for (int i = 0; i < 480; i++)
            {
                Game.Frames(1);
                low = Mathf.Min(low, floating.transform.localPosition.y);
                high = Mathf.Max(high, floating.transform.localPosition.y);
            }
            Assert.InRange(low, 4.9f, 5.1f);
            // The float runs from the start height of 5 up to about 6.
            Assert.InRange(high, 5.9f, 6.1f);
            Assert.NotEqual(0f, floating.transform.localEulerAngles.y);
        }

        [Fact]
        public void GenerateLineTrailsItsPathAndDropsOldPoints()
        {
            GameObject root = new GameObject("root");
            GameObject tip = new GameObject("tip");
            // Inactive, so parentNode and lifeTime are set before it starts its line.
            tip.SetActive(false);
            tip.transform.SetParent(root.transform);
            EffectGenerateLine trail = tip.AddComponent<EffectGenerateLine>();
            trail.parentNode = root.transform;
            trail.lifeTime = 0.5f;
            tip.SetActive(true);
            LineRenderer line = tip.GetComponent<LineRenderer>();
            for (int i = 0; i < 10; i++)
            {
                // One unit a frame, each move far enough to add a point.
                tip.transform.localPosition = new Vector3(i, 0f, 0f);
                Game.Frames(1);
            }
            Assert.Equal(10, line.positionCount);
            Assert.Equal(new Vector3(9f, 0f, 0f), line.GetPosition(9));
            tip.transform.localPosition = new Vector3(9.05f, 0f, 0f); // nearer than minDistance (0.1): no new point
            Game.Frames(1);
            Assert.Equal(10, line.positionCount);
            Game.Frames(40);
            // About 0.68 s later, past the 0.5 s lifeTime, only one point remains.
            Assert.Equal(1, line.positionCount);
        }
    }
}
