/*
 * Registers the block clipping test case with this test suite.
 */
using ZWTests;

namespace ZWLibrary
{
    class Blocks_TestSuite : T_TestSuite
    {
        public Blocks_TestSuite()
        {
            _tests.Add(typeof(t_Block_Clip));
        }
    }
}
