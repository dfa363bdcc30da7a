/*
 * Registers the raster insertion test case with this test suite.
 */
using ZWTests;

namespace ZWLibrary
{
    class Raster_TestSuite : T_TestSuite
    {
        public Raster_TestSuite()
        {
            _tests.Add(typeof(Raster_Insert_Test));
        }
    }
}
