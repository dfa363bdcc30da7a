/*
 * Defines the Test_Raster command, which builds the raster test suite and runs Initialize,
 * Evaluate and Finalize in that order; any exception is rethrown to the host.
 */
using System;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
    class Raster_Test_cmd
    {
        [CommandMethod("Test_Raster")]
        public static void Run()
        {
            var suite = new Raster_TestSuite();
            try
            {
                suite.Initialize();
                suite.Evaluate();
                suite.Finalize();
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
    }
}
