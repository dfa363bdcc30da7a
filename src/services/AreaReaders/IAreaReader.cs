/*
 * Internal contract that returns an area as a double and takes no arguments.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary.services.AreaReaders
{
    interface IAreaReader
    {
        double Area();
    }
}
