/*
 * Contract for types that hold a settable transaction and can start and commit it.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public interface ITransactionable
    {
        Transaction Tr { get; set; }
        void StartTransaction();
        void CommitTransaction();
    }
}
