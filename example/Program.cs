using System;
using System.IO;
using System.Reflection;
using ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibraryHost
{
    /// <summary>
    /// The host's part, as ZWCAD does it: opens the drawing, loads ZWLibrary.dll, calls Initialize,
    /// runs each command name typed on standard input and calls Terminate at the end of input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZWLibrary.dll"));
            var modules = Application.LoadPlugin(plugin);
            foreach (var module in modules)
                module.Initialize();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                try
                {
                    if (!Application.RunCommand(line))
                        Console.WriteLine("Unknown command \"" + line + "\".");
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            foreach (var module in modules)
                module.Terminate();
        }
    }
}
