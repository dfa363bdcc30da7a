/*
 * Extends the Logger contract with two handlers, each taking a sender and a transaction, for when
 * a transaction starts and when it commits.
 */
using Library;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    public interface IZWLogger : Logger
    {
        void TransactionStarted(object sender, Transaction eventArgs);
        void TransactionCommited(object sender, Transaction eventArgs);
    }
}
