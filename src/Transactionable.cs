/*
 * Starts and commits a transaction on the current active document, keeping it in Tr and raising
 * TransactionStarted or TransactionCommited after each step. StartTransaction must run before
 * CommitTransaction, because Tr is set only there or through its setter.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using Library;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;
namespace ZWLibrary
{
  public class Transactionable : ITransactionable
  {
    public EventHandler<Transaction> TransactionStarted;
    public EventHandler<Transaction> TransactionCommited;

    public Transactionable() { this.Name = Library.Randomize.RandomString(6); }
    public Transaction Tr { get; set; }
    public string Name { get; set; }

    public void StartTransaction()
    {
      Tr = doc.TransactionManager.StartTransaction();
      TransactionStarted?.Invoke(this, Tr);
    }

    public void CommitTransaction()
    {
      Tr.Commit();
      TransactionCommited?.Invoke(this, Tr);
    }

    protected Document doc { get => Core.Application.DocumentManager.MdiActiveDocument; }
  }
}
