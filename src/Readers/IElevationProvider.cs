/*
 * Contract that returns an elevation as a double for a given entity.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary.Readers
{
    public interface IElevationProvider
    {
         double Elevation(Entity entity);
    }
}
