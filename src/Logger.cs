/*
 * Writes log text to the active document's command line, and reports transaction start and commit
 * from Transactionable senders with a time stamp. MuttableLogger_Command adds a global switch that
 * silences all of it.
 */
using Library;
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary
{
	public class Logger_Command : IZWLogger, Library.Logger
	{
        public virtual void Print(string message)
		{
			try
			{
				Document doc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
				// Each message starts on a fresh line; any failure, such as having no active
				// document, goes to the console instead.
				doc.Editor.WriteMessage("\n");
				doc.Editor.WriteMessage(message);
			}
			catch (System.Exception ex)
			{
				Console.Write(ex);
			}
		}


		public void TransactionStarted(object sender, Transaction eventArgs)
		{
			TimeStamp stamp = new TimeStamp(DateTime.Now);
			Transactionable obj;
			if ((obj = (sender as Transactionable)) != null)
			{
				Print(Environment.NewLine + "transaction: " + obj.Name + " started " + stamp.ToString());
			}
		}

		public void TransactionCommited(object sender, Transaction eventArgs)
		{
			TimeStamp stamp = new TimeStamp(DateTime.Now);
			Transactionable obj;
			if ((obj = (sender as Transactionable)) != null)
			{
				Print(Environment.NewLine + "transaction: " + obj.Name + " comited " + stamp.ToString());
			}
		}
	}

	public class MuttableLogger_Command : Logger_Command
	{
		/// <summary>
		/// Static, so muting affects every instance, and the transaction reports too, since they
		/// pass through Print.
		/// </summary>
		public static bool Mute;
		public override void Print(string message)
		{
			if (!Mute)
			{
				base.Print(message);
			}
		}
	}
}
