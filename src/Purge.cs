/*
 * Runs the command-line PURGE through Cmd.Execute, with each answer followed by a newline that
 * acts as Enter. Blocks targets all block names, and All purges everything.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;


namespace ZWLibrary
{
    public class Purge
    {
        static string _NAME = "_-PURGE";
        static string ENTER = "\n";
        public static void Blocks()
        {
            Cmd.Execute(_NAME + ENTER + "_B" + ENTER + "*" + ENTER + "_N" + ENTER);
        }

        public static void All()
        {
            Cmd.Execute(_NAME + ENTER + "_All" + ENTER + ENTER + "_N" + ENTER);
        }
    }
}
