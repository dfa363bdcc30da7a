/*
 * Writes values to the active document's command line. Each Print overload converts its argument
 * with ToString and passes the text to Print(string), and Display does the same for IZWDisplay
 * callers.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary
{
    public class ZWPrinter : IZWDisplay
    {
        public static void Print(ErrorStatus val)
        {
            ZWPrinter.Print(val.ToString());
        }

        public static void Print (System.Exception val)
        {
            ZWPrinter.Print(val.ToString());
        }

        public static void NewLine()
        {
            // Writes only a newline character, so the next message starts on a new line.
            Print("\n");
        }

        public static void Print(int p)
        {
            Print(p.ToString());
        }

        public static void Print(double val)
        {
            Print(val.ToString());
        }

        public static void Print(object val)
        {
            Print(val.ToString());
        }

        public void Display(string val)
        {
            Print(val);
        }

        public static void Print(string val)
        {
            // If there is no active document, or writing fails, the exception goes to the console
            // instead of propagating to the caller.
            try
            {
                Document dwg = Core.Application.DocumentManager.MdiActiveDocument;
                var ed = dwg.Editor;
                ed.WriteMessage(val);
            }
            catch (System.Exception e)
            {
                System.Console.Write(e);
            }
        }
    }
}
