/*
 * Gives the ZWCAD host an extension entry point whose load and unload hooks do nothing.
 */
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
    public class ZWLibrary_Module : IExtensionApplication
    {
        public void Initialize()
        {
        }

        public void Terminate()
        {
        }
    }
}
