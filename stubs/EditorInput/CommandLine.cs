// ZWCAD stand-in: the command line (standard streams): typed lines, answers queued by sent commands, show-only lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace ZwSoft.ZwCAD.EditorInput
{
    internal static class CommandLine
    {
        internal const string Pause = "\\";
        // Answers of a command sent by SendStringToExecute or zcedCmd; a Pause item is read from Console.In.
        internal static Queue<string> Pending = new Queue<string>();
        static readonly TextReader firstIn = Console.In;

        internal static void Write(string text) { Console.Out.Write(text); }
        internal static void Line(string text) { Console.Out.WriteLine(text); }
        internal static void Show(string what, string text) { Console.Out.WriteLine("[" + what + "] " + text); }

        // One typed line, trimmed: OK, None for an empty line, Cancel at end of input or "*Cancel*".
        internal static string Read(string prompt, out PromptStatus status)
        {
            if (!string.IsNullOrEmpty(prompt)) Write(prompt);
            string line = null; bool typed = true;
            if (Pending.Count > 0) { line = Pending.Dequeue(); typed = line == Pause; }
            if (typed) line = Console.In.ReadLine();
            if (line != null && (!typed || Console.IsInputRedirected || !ReferenceEquals(Console.In, firstIn))) Line(line);
            else if (line == null) Line("*Cancel*");
            line = line?.Trim();
            status = line == null || string.Equals(line, "*Cancel*", StringComparison.OrdinalIgnoreCase) ? PromptStatus.Cancel
                : line.Length == 0 ? PromptStatus.None : PromptStatus.OK;
            return line ?? "";
        }

        internal static string Quote(string s)
        {
            var b = new StringBuilder("\"");
            foreach (char c in s)
                b.Append(c == '\\' ? "\\\\" : c == '"' ? "\\\"" : c == '\n' ? "\\n" : c == '\r' ? "\\r" : c == '\t' ? "\\t" : c.ToString());
            return b.Append('"').ToString();
        }

        internal static string Num(double d) { return d.ToString("R", CultureInfo.InvariantCulture); }

        internal static bool TryNumber(string s, out double d)
        {
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && !double.IsNaN(d) && !double.IsInfinity(d);
        }
    }
}
