/*
 * Defines the Test_Blocks command, which builds the block test suite and runs its Initialize,
 * Evaluate and Finalize steps in that order, rethrowing any exception.
 */
using ZwSoft.ZwCAD.Runtime;
namespace ZWLibrary
{
    public class Blocks_Test_cmd
    {
        [CommandMethod("Test_Blocks")]
        public static void Run()
        {
            var suite = new Blocks_TestSuite();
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
