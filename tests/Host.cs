using System;
using System.IO;
using ZWLibrary;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary.Tests
{
    /// <summary>
    /// Test helper: a new drawing for each test, and the command line (standard input and output) redirected.
    /// </summary>
    public static class Host
    {
        static bool loaded;

        /// <summary>Opens a new drawing and registers ZWLibrary's commands, as the host does.</summary>
        public static Document NewDrawing()
        {
            if (!loaded)
            {
                Core.Application.LoadPlugin(typeof(ZWPrinter).Assembly);
                loaded = true;
            }
            return Core.Application.DocumentManager.Add("");
        }

        /// <summary>Runs action with input typed on the command line; returns what was written there.</summary>
        public static string Run(string input, Action action)
        {
            var oldIn = Console.In;
            var oldOut = Console.Out;
            var output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            try { action(); }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            return output.ToString();
        }

        public static Database Db => HostApplicationServices.WorkingDatabase;
    }
}
