// ZWCAD stand-in: the Application (documents, system variables, the command registry that runs plug-in commands).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.ApplicationServices.Core
{
    public static class Application
    {
        internal static readonly Point2d ScreenSize = new Point2d(1600, 800);
        internal static double Aspect => ScreenSize.X / ScreenSize.Y;
        internal static readonly List<string> Running = new List<string>();
        static readonly Dictionary<string, MethodInfo> commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "CVPORT", (short)2 }, { "LUPREC", 4 }, { "CMDECHO", 1 }, { "PICKSTYLE", 1 }, { "ATTDIA", 1 }, { "TEXTSTYLE", "Standard" }
        };
        static readonly DocumentCollection documents = new DocumentCollection();

        static Application() { Native.Register(); }

        public static DocumentCollection DocumentManager => documents;

        // Unknown names give null; VIEWCTR and VIEWSIZE follow the active document's current view.
        public static object GetSystemVariable(string name)
        {
            switch ((name ?? "").ToUpperInvariant())
            {
                case "VIEWSIZE": return documents.MdiActiveDocument.ViewHeight;
                case "VIEWCTR": return documents.MdiActiveDocument.ViewCenterUcs;
                case "SCREENSIZE": return ScreenSize;
                case "CMDNAMES": return string.Join("'", Running);
            }
            return variables.TryGetValue(name ?? "", out object v) ? v : null;
        }

        // The value keeps the variable's type; read-only and unknown variables throw InvalidInput.
        public static void SetSystemVariable(string name, object value)
        {
            if (name == null || !variables.TryGetValue(name, out object old) || value == null)
                throw new Runtime.Exception(ErrorStatus.InvalidInput);
            try { variables[name] = old is string ? value.ToString() : Convert.ChangeType(value, old.GetType(), System.Globalization.CultureInfo.InvariantCulture); }
            catch (System.Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { throw new Runtime.Exception(ErrorStatus.InvalidInput); }
        }

        // Host side: registers every public static [CommandMethod] of the assembly and makes its IExtensionApplication objects.
        public static IExtensionApplication[] LoadPlugin(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            var apps = new List<IExtensionApplication>();
            foreach (Type t in types)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    var command = m.GetCustomAttribute<CommandMethodAttribute>();
                    if (command != null && m.GetParameters().Length == 0) commands[command.GlobalName] = m;
                }
                if (typeof(IExtensionApplication).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    apps.Add((IExtensionApplication)Activator.CreateInstance(t));
            }
            return apps.ToArray();
        }

        // Host side: runs a registered command (a leading "_" or "." is ignored); CMDNAMES holds it while it runs.
        public static bool RunCommand(string name)
        {
            if (!commands.TryGetValue((name ?? "").TrimStart('_', '.'), out MethodInfo m)) return false;
            Running.Add(name.TrimStart('_', '.').ToUpperInvariant());
            try { m.Invoke(null, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            finally { Running.RemoveAt(Running.Count - 1); }
            return true;
        }

        // A command string as the command line takes it: space or newline ends each item; an item not ended is not entered.
        internal static List<string> Tokens(string text)
        {
            var items = new List<string>();
            var b = new System.Text.StringBuilder();
            for (int i = 0; i < (text ?? "").Length; i++)
            {
                char c = text[i];
                if (c == '\n' && i > 0 && text[i - 1] == '\r') continue;
                if (c == ' ' || c == '\n' || c == '\r') { items.Add(b.ToString()); b.Clear(); } else b.Append(c);
            }
            return items;
        }

        // Shows a sent command, then runs it when it names a plug-in command, its answers queued for its prompts.
        // ZWCAD's own commands are not rebuilt: they take the rest of the items with them.
        internal static void Execute(string what, string shown, List<string> items)
        {
            CommandLine.Show(what, shown);
            int i = 0;
            while (i < items.Count)
            {
                while (i < items.Count && items[i].Length == 0) i++;
                if (i == items.Count || !commands.ContainsKey(items[i].TrimStart('_', '.'))) return;
                string name = items[i++];
                var saved = CommandLine.Pending;
                CommandLine.Pending = new Queue<string>(items.Skip(i));
                try { RunCommand(name); }
                catch (System.Exception e) { CommandLine.Show("Exception", name + ": " + e.Message); }
                finally { i = items.Count - CommandLine.Pending.Count; CommandLine.Pending = saved; }
            }
        }
    }
}

namespace ZwSoft.ZwCAD.ApplicationServices
{
    public static class Application
    {
        public static DocumentCollection DocumentManager => Core.Application.DocumentManager;
        public static object GetSystemVariable(string name) { return Core.Application.GetSystemVariable(name); }
    }
}
