/*
 * Contract for producing a name string from an open database transaction.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public interface INameGenerator
    {
        string GetName(Transaction tr);
    }
}
