/*
 * Base class for commands, plus static helpers that drive the CAD command line. Init registers
 * help for the derived command's name. Execute queues a command string on the active document, and
 * ExecuteSynchronously issues a result buffer through zcedCmd. Both then call WaitToTheEnd, which
 * keeps sending pause tokens for as long as CmdNames.Has reports the command.
 */
using System;

using System.Runtime.InteropServices;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using static ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWLibrary
{
    /// <summary>
    /// 适合在 C# 中使用的面向对象 基类
    /// </summary>
    
    public abstract class Cmd
    {
        //在ADS辅助头文件 acedCmdNF.h 中有 命令参数的解释
        /// Real    = 5001,
        /// String  = 5005,
        /// Point   = 5009,

        public const int RTREAL = 5001;
        public const int RTSTR = 5005;
        public const int RT3DPOINT = 5009;

        /// <summary>
        /// protect tr is important
        /// </summary>
        protected Transaction tr;
        public abstract string cmdname();

        [DllImport("zwcad.exe", EntryPoint = "zcedSetFunHelp", CallingConvention = CallingConvention.Cdecl,
          CharSet = CharSet.Auto)]
        protected extern static int acedSetFunHelp(string functionName, string helpFile, string helpTopic,
          int cmd);


        public abstract string helpID();
        public abstract string helppath();

        /// <summary>
        /// here use the type IntPtr, adsname is only a fake actual parameter type, becuase adsname is private.I translate the adsname to IntPtr.
        /// </summary>
        [DllImport("ZWCAD.exe", EntryPoint = "zcedCmd", CallingConvention = CallingConvention.Cdecl)]
        private extern static int acedCmd(IntPtr pResbuf);
        public virtual ZwSoft.ZwCAD.Runtime.ErrorStatus Init()
        {
            string helpTopic = helpID();
            // Help is attached to "C:" plus cmdname(), which is the function-name form of a
            // command.
            acedSetFunHelp("C:" + cmdname(), helppath(), helpTopic, 0);

            return ZwSoft.ZwCAD.Runtime.ErrorStatus.OK;
        }
        private static int Command(ResultBuffer args)
        {
            // zcedCmd is issued only from document context; in application context nothing is sent
            // and 0 is returned.
            if (!DocumentManager.IsApplicationContext)
                return acedCmd(args.UnmanagedObject);
            else
                return 0;
        }

        protected void startTransaction()
        {
            var transMgr = DocumentManager.MdiActiveDocument.Database.TransactionManager;
            tr = transMgr.StartTransaction();
        }
        public static void Execute(string p)
        {
            try
            {
                // SendStringToExecute only queues the string, activating the document and echoing
                // the input. Any failure is printed together with the string instead of being
                // rethrown.
                DocumentManager.MdiActiveDocument.
                    SendStringToExecute(p, true, false, true);
                WaitToTheEnd(p);

            }
            catch (Exception exp)
            {

                ZWPrinter.Print(exp);
                ZWPrinter.NewLine();
                ZWPrinter.Print(p);
            }
        }
        public static void WaitToTheEnd(string p)
        {
            while (CmdNames.Has(p))
            {
                // Each pass sends a single backslash, the pause token, so the user can answer the
                // running command. The loop ends only when CmdNames.Has no longer reports p.
                var args = new ResultBuffer(
                    new TypedValue(RTSTR, "\\")
                    );
                acedCmd(args.UnmanagedObject);
                args.Dispose();
            }
        }

        public static void ExecuteSynchronously(ResultBuffer cmd)
        {
            ResultBufferEnumerator rbEnumerator = cmd.GetEnumerator();
            rbEnumerator.MoveNext();
            TypedValue tvCmdName = rbEnumerator.Current;
            // The first entry of the buffer is taken as the command name to wait on.
            string cmdName = tvCmdName.Value.ToString();
            Command(cmd);
            WaitToTheEnd(cmdName);
        }
    }
}
