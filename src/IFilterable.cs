/*
 * Contract for a filter that returns its result as a collection of object ids.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public interface IFilterable
    {
        ObjectIdCollection Filter();
    }
}
