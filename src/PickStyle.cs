/*
 * Wraps the PICKSTYLE system variable. Construction records its current value, SetMode writes a
 * new value, GetMode reads it live, and Restore writes back the value recorded at construction.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZWLibrary
{
    public class PickStyle
    {

        static private string _NAME = "PICKSTYLE";
        private modes _mem;

        /// <summary>
        /// A read integer outside 0 to 2 still casts without error and gives an unnamed modes
        /// value.
        /// </summary>
        public enum modes
        {
            Single = 0,
            Group = 1,
            AssociatedHatch = 2
        }

        public PickStyle()
        {
            var res = new ZWVariable(_NAME).GetAsInt();
            _mem = (modes)res;
        }

        public void SetMode(modes mode)
        {
            new ZWVariable(_NAME).Set((int)mode);
        }

        public void Restore()
        {
            SetMode(_mem);
        }

        public modes GetMode()
        {
            return (modes)new ZWVariable(_NAME).GetAsInt();
        }
    }
}
