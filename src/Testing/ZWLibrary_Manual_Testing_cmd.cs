/*
 * Command ZWLibrary_Test creates a T_UsertInput and calls its Initialize, Evaluate and Finalize in
 * order.
 */
using ZwSoft.ZwCAD.Runtime;
using ZWTests;

namespace ZWLibrary.Testing
{
    public class ZWLibrary_Manual_Testing_cmd
    {
        [CommandMethod("ZWLibrary_Test")]
        public static void ZWLibrary_Test()
        {
            T_UsertInput test = new T_UsertInput();
            test.Initialize();
            test.Evaluate();
            test.Finalize();
        }
    }
}
