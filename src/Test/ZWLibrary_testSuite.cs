/*
 * Test suite run by the ztt command. Initialize registers every type in the ZWLibrary.Test
 * namespace except the suite itself. ZTT then calls Initialize, Evaluate and Finalize in that
 * order.
 */
using System;
using System.Reflection;
using ZWTests;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary.Test
{
    class ZWLibrary_testSuite : T_TestSuite
    {
        [CommandMethod("ztt")]
        public static void ZTT()
        {
            var ts = new ZWLibrary_testSuite();
            try { ts.Initialize(); ts.Evaluate(); ts.Finalize(); }
            catch (System.Exception e) { throw e; }
        }

        public override ErrorStatus Initialize()
        {
            var types = GetTypesInNamespace(Assembly.GetExecutingAssembly(), "ZWLibrary.Test");
            for (int i = 0; i < types.Length; i++)
            {
                // Skipping its own type keeps the suite from adding itself as one of its tests.
                if (types[i].Equals(this.GetType())) continue;
                _tests.Add(types[i]);
            }
            return ErrorStatus.OK;
        }
    }
}
