/*
 * Tests that an action id and its stored key convert into each other, and that getCombineType
 * reads the combine type out of an id.
 */
using Xunit;

namespace AssemblyCSharp.Tests
{
    // Action ids and the "000801_01_00" keys the action data is stored under.
    public class ActionTests
    {
        [Fact]
        public void ActionIdConvertsToItsKeyAndBack()
        {
            // 8010100 padded to ten digits is 0008010100, which is cut six, two and two into
            // 000801_01_00.
            string key = Action.convertIdToKey(8010100);
            Assert.Equal("000801_01_00", key);
            Assert.Equal(8010100, Action.convertKeyToId(key));
        }

        [Fact]
        public void CombineTypeIsTheHundredsPairOfTheId()
        {
            Assert.Equal(Action.combineTypes.Stand_Hold_Down, Action.getCombineType(8010100));
            Assert.Equal(Action.combineTypes.Jump, Action.getCombineType(100000600));
            Assert.Equal(Action.combineTypes.Jump_Dash_Hold_Down, Action.getCombineType(1003001409));
        }
    }
}
