/*
 * Test suite whose single test, T_Point_UCSToWCS, is added in its constructor.
 */
using ZwSoft.ZwCAD.Geometry;
using ZWTests;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary.Testing.Point
{
    class T_Point : T_TestSuite
    {
        public T_Point()
        {
            _tests.Add( typeof(T_Point_UCSToWCS));
        }
    }
}
