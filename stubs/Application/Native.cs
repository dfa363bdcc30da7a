// ZWCAD stand-in: the managed side of the zwcad.exe entry points (native/zwcad.c): command, help, LISP symbols, progress meter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.ApplicationServices
{
    internal static class Native
    {
        internal const int RTNONE = 5000, RTREAL = 5001, RTPOINT = 5002, RTSHORT = 5003, RTSTR = 5005, RT3DPOINT = 5009,
            RTLONG = 5010, RTNIL = 5019, RTT = 5021, RTNORM = 5100, RTERROR = -5001;
        // LISP symbols: name -> value (type code, value); names compare without case.
        internal static readonly Dictionary<string, TypedValue> Symbols = new Dictionary<string, TypedValue>(StringComparer.OrdinalIgnoreCase);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int FunHelpFn(IntPtr name, IntPtr file, IntPtr topic, int cmd);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int PtrFn(IntPtr p);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int LispFn(IntPtr text, IntPtr result);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int MeterFn(IntPtr message, int min, int max);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int IntFn(int pos);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int VoidFn();

        [DllImport("libzwcad.so", EntryPoint = "zwcad_register", CallingConvention = CallingConvention.Cdecl)]
        static extern void Register(int index, IntPtr function);

        // Kept referenced for as long as the native side may call them; the order is the one of zwcad.c.
        static readonly Delegate[] callbacks =
        {
            new FunHelpFn(SetFunHelp), new PtrFn(Cmd), new LispFn(EvaluateLisp), new LispFn(GetSym),
            new MeterFn(Meter), new IntFn(MeterPos), new VoidFn(MeterStop)
        };

        internal static void Register()
        {
            try { for (int i = 0; i < callbacks.Length; i++) Register(i, Marshal.GetFunctionPointerForDelegate(callbacks[i])); }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
        }

        static string Utf8(IntPtr p)
        {
            if (p == IntPtr.Zero) return null;
            int n = 0;
            while (Marshal.ReadByte(p, n) != 0) n++;
            var bytes = new byte[n];
            Marshal.Copy(p, bytes, 0, n);
            return Encoding.UTF8.GetString(bytes);
        }

        static int SetFunHelp(IntPtr name, IntPtr file, IntPtr topic, int cmd)
        {
            string n = Utf8(name), f = Utf8(file) ?? "", t = Utf8(topic) ?? "";
            if (string.IsNullOrEmpty(n)) return RTERROR;
            CommandLine.Show("Help", n + " " + CommandLine.Quote(f) + " " + CommandLine.Quote(t));
            return RTNORM;
        }

        // A command and its answers, one item per value; "\\" (pause) lets the user type that answer.
        static int Cmd(IntPtr resbuf)
        {
            var rb = resbuf == IntPtr.Zero ? null : DisposableWrapper.Create(typeof(ResultBuffer), resbuf, false) as ResultBuffer;
            if (rb == null) return RTERROR;
            var items = new List<string>();
            foreach (TypedValue tv in rb) items.Add(Text(tv));
            if (items.Count == 0) return RTERROR;
            Core.Application.Execute("zcedCmd", string.Join(" ", items.Select(CommandLine.Quote)), items);
            return RTNORM;
        }

        static string Text(TypedValue tv)
        {
            object v = tv.Value;
            if (v is Point3d p) return CommandLine.Num(p.X) + "," + CommandLine.Num(p.Y) + "," + CommandLine.Num(p.Z);
            if (v is Point2d q) return CommandLine.Num(q.X) + "," + CommandLine.Num(q.Y);
            if (v is double d) return CommandLine.Num(d);
            return (int)tv.TypeCode == RTNONE ? "" : Convert.ToString(v, CultureInfo.InvariantCulture) ?? "";
        }

        static int EvaluateLisp(IntPtr text, IntPtr result)
        {
            string src = Marshal.PtrToStringUni(text) ?? "";
            try
            {
                int at = 0;
                object form = Read(src, ref at);
                Skip(src, ref at);
                if (at < src.Length) throw new FormatException("extra text: " + src.Substring(at));
                return Give(Eval(form), result);
            }
            catch (FormatException e) { CommandLine.Show("Lisp", "error: " + e.Message); return RTERROR; }
        }

        static int GetSym(IntPtr name, IntPtr result)
        {
            string n = (Marshal.PtrToStringUni(name) ?? "").Trim();
            if (n.Length == 0) return RTERROR;
            return Give(Eval(new Sym(n)), result);
        }

        static int Give(TypedValue value, IntPtr result)
        {
            if (result != IntPtr.Zero) Marshal.WriteIntPtr(result, new ResultBuffer(value).UnmanagedObject);
            return RTNORM;
        }

        sealed class Sym { public readonly string Name; public Sym(string name) { Name = name; } }

        static void Skip(string s, ref int at) { while (at < s.Length && char.IsWhiteSpace(s[at])) at++; }

        // Reads a number, a "string", a symbol or a list; nothing more of LISP.
        static object Read(string s, ref int at)
        {
            Skip(s, ref at);
            if (at >= s.Length) throw new FormatException("incomplete expression");
            char c = s[at];
            if (c == ')') throw new FormatException("extra right paren");
            if (c == '(')
            {
                at++;
                var list = new List<object>();
                while (true) { Skip(s, ref at); if (at < s.Length && s[at] == ')') { at++; return list; } list.Add(Read(s, ref at)); }
            }
            if (c == '"')
            {
                var b = new StringBuilder();
                for (at++; ; at++)
                {
                    if (at >= s.Length) throw new FormatException("unterminated string");
                    char d = s[at];
                    if (d == '"') { at++; return b.ToString(); }
                    if (d == '\\' && at + 1 < s.Length) { d = s[++at]; b.Append(d == 'n' ? '\n' : d == 't' ? '\t' : d == 'r' ? '\r' : d); }
                    else b.Append(d);
                }
            }
            int start = at;
            while (at < s.Length && !char.IsWhiteSpace(s[at]) && "()\"'".IndexOf(s[at]) < 0) at++;
            // A quote character starts no atom, so a quoted form such as '(1 2) fails here with an
            // "unexpected" error, while the LISP in ZWCAD reads it as a quoted list.
            if (at == start) throw new FormatException("unexpected '" + c + "'");
            string atom = s.Substring(start, at - start);
            if (int.TryParse(atom, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int i))
                return i >= short.MinValue && i <= short.MaxValue ? new TypedValue(RTSHORT, (short)i) : new TypedValue(RTLONG, i);
            if (CommandLine.TryNumber(atom, out double r)) return new TypedValue(RTREAL, r);
            return new Sym(atom);
        }

        /// <summary>
        /// Only setq is evaluated. Any other function call gives a "no function definition" error,
        /// whereas the LISP in ZWCAD evaluates its full set of built-in functions.
        /// </summary>
        static TypedValue Eval(object form)
        {
            if (form is TypedValue v) return v;
            if (form is string s) return new TypedValue(RTSTR, s);
            if (form is Sym sym)
            {
                if (string.Equals(sym.Name, "T", StringComparison.OrdinalIgnoreCase)) return new TypedValue(RTT, null);
                return Symbols.TryGetValue(sym.Name, out TypedValue value) && !string.Equals(sym.Name, "nil", StringComparison.OrdinalIgnoreCase) ? value : new TypedValue(RTNIL, null);
            }
            var list = (List<object>)form;
            if (list.Count == 0) return new TypedValue(RTNIL, null);
            var head = list[0] as Sym;
            if (head == null || !string.Equals(head.Name, "setq", StringComparison.OrdinalIgnoreCase))
                throw new FormatException("no function definition: " + (head?.Name ?? "bad function"));
            if (list.Count < 3 || list.Count % 2 == 0) throw new FormatException("too few arguments");
            TypedValue last = default(TypedValue);
            for (int i = 1; i < list.Count; i += 2)
            {
                var name = list[i] as Sym;
                if (name == null || string.Equals(name.Name, "T", StringComparison.OrdinalIgnoreCase) || string.Equals(name.Name, "nil", StringComparison.OrdinalIgnoreCase))
                    throw new FormatException("bad argument type: symbolp");
                last = Eval(list[i + 1]);
                if ((int)last.TypeCode == RTNIL) Symbols.Remove(name.Name); else Symbols[name.Name] = last;
            }
            return last;
        }

        static int meterMin, meterMax;

        static int Meter(IntPtr message, int min, int max)
        {
            meterMin = min; meterMax = max;
            CommandLine.Show("Progress", CommandLine.Quote(Marshal.PtrToStringUni(message) ?? "") + " " + min + ".." + max);
            return 0;
        }

        static int MeterPos(int pos)
        {
            CommandLine.Show("Progress", pos + " of " + meterMin + ".." + meterMax);
            return 0;
        }

        static int MeterStop() { CommandLine.Show("Progress", "stop"); return 0; }
    }
}
