/*
 * Contract pairing an Insert call that returns an error status with an ObjectId property, NewRef.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
    public interface IBlockInserter
    {
        ObjectId NewRef { get; }
        ErrorStatus Insert();
    }
}
