// ZWCAD stand-in: graphics view of a document, Internal.Utils and the hatch pattern names read from zwcad.pat.
using System;
using System.Collections.Generic;
using System.IO;
using ZwSoft.ZwCAD.ApplicationServices;

namespace ZwSoft.ZwCAD.GraphicsSystem
{
    // The graphics view of one viewport of a document.
    public class View
    {
        internal View(Document document, int viewport) { Document = document; Viewport = viewport; }
        internal Document Document { get; }
        internal int Viewport { get; }
    }

    public class GraphicsManager
    {
        readonly Document document;
        View view;
        internal GraphicsManager(Document document) { this.document = document; }

        // The view of the current viewport (CVPORT); other viewports have none.
        public View GetCurrentZcGsView(int viewportNumber)
        {
            if (viewportNumber != Convert.ToInt32(ApplicationServices.Core.Application.GetSystemVariable("CVPORT"))) return null;
            return view ?? (view = new View(document, viewportNumber));
        }
    }
}

namespace ZwSoft.ZwCAD.Internal
{
    public static class Utils
    {
        public static void SetFocusToDwgView() { EditorInput.CommandLine.Show("Focus", "drawing view"); }
    }
}

namespace ZwSoft.ZwCAD.Windows.Data
{
    // The pattern names (lines "*NAME, description") of zwcad.pat, the pattern file beside the stand-in.
    public sealed class HatchPatterns
    {
        static HatchPatterns instance;
        readonly string[] names;

        HatchPatterns(string file)
        {
            var list = new List<string>();
            foreach (string line in File.ReadAllLines(file))
            {
                string l = line.Trim();
                if (!l.StartsWith("*")) continue;
                int comma = l.IndexOf(',');
                string name = (comma < 0 ? l.Substring(1) : l.Substring(1, comma - 1)).Trim();
                if (name.Length > 0) list.Add(name);
            }
            names = list.ToArray();
        }

        public static HatchPatterns Instance => instance ?? (instance = new HatchPatterns(FindFile()));

        public string[] AllPatternsImp => (string[])names.Clone();

        static string FindFile()
        {
            string beside = Path.Combine(Path.GetDirectoryName(typeof(HatchPatterns).Assembly.Location) ?? "", "zwcad.pat");
            return File.Exists(beside) ? beside : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "zwcad.pat");
        }
    }
}
