/*
 * Saves the CMDECHO system variable when constructed and lets callers switch it to 0 or 1. Restore
 * writes the saved value back, so create the object before changing the variable.
 */
using Library;

namespace ZWLibrary
{
    internal class CmdEcho
    {

        static private string _NAME = "CMDECHO";
        private int _mem;

        internal CmdEcho()
        {
            _mem = Get();
        }

        private int Get()
        {
            return new ZWVariable(_NAME).GetAsInt();
        }

        internal void Restore()
        {
            Set(_mem);
        }

        private void Set(int val)
        {
            new ZWVariable(_NAME).Set(val);
        }

        internal void Off()
        {
            Set(0);
        }
        internal void On()
        {
            Set(1);
        }
    }
}
