/*
 * Reads and writes one named system variable through Core.Application, returning the value as an
 * int, string, double or Point3d.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary
{
    public class ZWVariable
    {
        string _name;

        public ZWVariable(string name)
        {
            _name = name;
        }

        public int GetAsInt()
        {
            // The value's text is parsed as a short, so non-numeric text or a value outside -32768
            // to 32767 throws; the result then widens to int.
            return short.Parse(Core.Application.GetSystemVariable(_name).ToString());
        }

        public void Set(int val)
        {
            Core.Application.SetSystemVariable(_name, val);
        }

        public string GetAsString()
        {
            var res = Core.Application.GetSystemVariable(_name);
            // A null value reads as an empty string instead of throwing.
            if (res == null) return "";
            return res.ToString();
        }

        public void Get(out Point3d px)
        {
            var val = (Point3d)Core.Application.GetSystemVariable(_name);
            var height = val.X;
            var lenght = val.Y;
            var z = val.Z;
            px = new Point3d(height, lenght, z);
        }

        internal double GetAsDouble()
        {
            // A direct unboxing cast, so it throws unless the variable holds a double.
            return (double)Core.Application.GetSystemVariable(_name);
        }
    }
}
