/*
 * Unit-checks the small math, vector, color, layer and parsing helpers, one fact per helper, using
 * known inputs and exact expected values.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace AssemblyCSharp.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void IntervalXPassesOnlyAfterItsInterval()
        {
            IntervalX interval = new IntervalX(1);
            // The first Check at 1.5 passes, and the second at 2.0 fails because only 0.5 of the
            // 1-second interval has elapsed; checkTime reports that 0.5.
            Assert.True(interval.Check(1.5f));
            Assert.False(interval.Check(2.0f));
            Assert.Equal(0.5f, interval.checkTime(2.0f), 4);
        }

        [Fact]
        public void MathXSplitsDigitsConvertsPositionsAndFindsIds()
        {
            // Position 1 of 1234 is expected to give 3, the tens digit, so positions count from
            // the ones digit at zero.
            Assert.Equal(3, MathX.numberSplit(1, 1234));
            // 1.5 becomes 15000, a scale of 10000 between local and server positions.
            Assert.Equal(15000, MathX.convertToPosServer(1.5f));
            Assert.Equal(102, MathX.GetUniqueId(new List<int> { 100, 101 }));
            // 5 is binary 101: bit 2 is set and bit 1 is clear.
            Assert.True(MathX.checkIntBit(5, 2));
            Assert.False(MathX.checkIntBit(5, 1));
        }

        [Fact]
        public void ColorXLerpsAndClamps()
        {
            Color half = ColorX.Lerp(Color.black, Color.white, 0.5f);
            Assert.Equal(0.5f, half.r, 4);
            // A t of 2 is clamped, so the result is the end color.
            Assert.Equal(Color.white, ColorX.Lerp(Color.black, Color.white, 2f));
        }

        [Fact]
        public void LayerMaskXSolidIsLandAndProp()
        {
            int solid = LayerMaskX.solid();
            Assert.Equal((int)LayerMaskX.layerLand, solid & LayerMaskX.land());
            // The expected mask is built separately, straight from the layer names.
            Assert.Equal((1 << LayerMask.NameToLayer("Land")) | (1 << LayerMask.NameToLayer("Prop")), solid);
            Assert.NotEqual(0, solid & LayerMaskX.prop());
        }

        [Fact]
        public void ExMethodeParsesEmptyAsMinusOneAndFlattens()
        {
            // An empty string parses as -1 rather than throwing.
            Assert.Equal(new[] { 1, -1, 3 }, new[] { "1", "", "3" }.ToInt32_());
            Assert.Equal(new Vector3(1, 0, 3), new Vector3(1, 2, 3).Yto0());
        }

        [Fact]
        public void VectorXDirectionsAndRange()
        {
            Assert.Equal(new Vector3(1, 0, 3), VectorX.ClampYtoZero(new Vector3(1, 2, 3)));
            // (3,5,4) flattens to (3,0,4), whose length is 5, and it must come back normalized to
            // length 1.
            Vector3 flat = VectorX.DirectionYtoZero(Vector3.zero, new Vector3(3, 5, 4));
            Assert.Equal(0f, flat.y);
            Assert.Equal(1f, flat.magnitude, 4);
            // The distance is exactly 5, so the range check includes its limit, and 4.9 falls
            // short.
            Assert.True(VectorX.stayInRange(Vector3.zero, new Vector3(3, 0, 4), 5f));
            Assert.False(VectorX.stayInRange(Vector3.zero, new Vector3(3, 0, 4), 4.9f));
        }

        [Fact]
        public void VectorXProjectileLeavesAtItsAngleAndLandsOnTheTarget()
        {
            Vector3 start = new Vector3(1, 0, 0);
            Vector3 target = new Vector3(1, 2, 8);
            float calAngle;
            float velocity = VectorX.ProjectileInitialVelocity(start, target, 8f, 45f, out calAngle, -14f);
            // Projectile returns a displacement, so start is added back; at time 1 the shot must
            // reach the target.
            Vector3 landed = VectorX.Projectile(start, target, 8f, 45f, velocity, 1f, -14f) + start;
            Assert.True((landed - target).magnitude < 0.01f, landed.ToString());
            Assert.True(calAngle < 45f);
            Vector3 early = VectorX.Projectile(start, target, 8f, 45f, velocity, 0.01f, -14f);
            // Very early in flight the path's rise over forward distance must still match the
            // 45-degree launch angle.
            Assert.Equal(45f, Mathf.Atan2(early.y, early.z) * Mathf.Rad2Deg, 0);
        }

        [Fact]
        public void VectorXProjectileTooLowUsesTheSmallestAngleThatReaches()
        {
            // The straight line to this target already rises about 56 degrees (atan of 6/4), so a
            // 30-degree launch cannot reach it and calAngle must come back steeper.
            Vector3 target = new Vector3(0, 6, 4);
            float calAngle;
            float velocity = VectorX.ProjectileInitialVelocity(Vector3.zero, target, 4f, 30f, out calAngle, -14f);
            Assert.True(calAngle > 30f);
            Vector3 landed = VectorX.Projectile(Vector3.zero, target, 4f, calAngle, velocity, 1f, -14f);
            Assert.True((landed - target).magnitude < 0.01f, landed.ToString());
        }
    }
}
