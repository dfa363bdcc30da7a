// ZWCAD stand-in: Database.ReadDwgFile, which reads the stand-in's own plain text drawing form (no DWG reader is here).
//
// Drawing file format: one record a line; blank lines and lines starting with '#' are skipped; tokens are separated
// by blanks, a token holding blanks (or one that must not be read as an option or flag) is written in double quotes;
// keywords, options and flags are matched without case; numbers use '.'; a point is x,y or x,y,z; angles are degrees.
//   BLOCK <name> [<origin>]                 starts a block definition (origin 0,0,0 by default) ...
//   ENDBLOCK                                ... and ends it; entity records outside a block go to model space
//   LINE <start> <end>
//   PLINE [CLOSED] [ELEV=<z>] <vertex> ...  a polyline; vertex: x,y[,bulge[,startWidth[,endWidth]]]
//   ATTDEF <tag> <position> <height> [<default text>] [CONSTANT] [ROT=<deg>]
//   DYNPROP <name> <value>                  in a block: a dynamic property with its default value (a number, or
//   FLEXIPROP <name> <value>                else text), or a flexi one; every reference of the block gets them
//   MTEXT <location> <height> <contents> [ROT=<deg>] [WIDTH=<width>]
//   INSERT <block> <position> [SCALE=<s> | SCALE=<sx,sy,sz>] [ROT=<deg>] [@<TAG>=<value> ...]
//                                           a block reference; it gets an attribute for each non-constant ATTDEF of
//                                           its block, with the @ value given for that tag or the default text
//   Any entity record may also carry COLOR=<index>.
//   MLEADERSTYLE <name>                     starts a multileader style; each line up to ENDMLEADERSTYLE is
//     <property> <value>                    with a property name of MLeaderStyle: numbers (ArrowSize 3.5),
//                                           true/false (EnableLanding false), enum names or numbers
//                                           (TextAttachmentType AttachmentMiddle), colours by index (TextColor 1),
//                                           ArrowSymbolId <block name>
//   ENDMLEADERSTYLE
// Blocks may be used (INSERT, ArrowSymbolId) before they are defined. Example:
//   BLOCK Door 0,0
//   LINE 0,0 0,2000
//   ATTDEF NUMBER 100,1000 150 D-1
//   ENDBLOCK
//   INSERT Door 5000,0 ROT=90 @NUMBER=D-7
//   MLEADERSTYLE Notes
//   ArrowSize 3.5
//   ArrowSymbolId Door
//   ENDMLEADERSTYLE
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public partial class Database
    {
        /// <summary>
        /// fileSharing, allowCPConversion and password are ignored in this stub; the library's
        /// method uses them for file sharing, code page conversion and the password of an encrypted
        /// drawing.
        /// </summary>
        public void ReadDwgFile(string fileName, FileShare fileSharing, bool allowCPConversion, string password) => ReadDrawing(fileName);
        /// <summary>
        /// mode is ignored here as well, along with the other arguments, unlike the library, which
        /// opens the file in the given FileOpenMode.
        /// </summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password) => ReadDrawing(fileName);

        void ReadDrawing(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) throw new Runtime.Exception(ErrorStatus.FileNotFound);
            var lines = File.ReadAllLines(path);
            BuildDefault();
            _loading = true;
            try { new DrawingReader(this, Path.GetFileName(path), lines).Read(); }
            finally { _loading = false; }
        }
    }

    sealed class DrawingReader
    {
        struct Tok { public string Text; public bool Quoted; }
        struct Rec { public int Line; public List<Tok> Toks; public string Kw; }

        readonly Database _db;
        readonly string _file;
        readonly List<Rec> _recs = new List<Rec>();
        int _line;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly string[] OptionKeys = { "COLOR", "ELEV", "ROT", "SCALE", "WIDTH" };

        internal DrawingReader(Database db, string file, string[] lines)
        {
            _db = db; _file = file;
            for (int i = 0; i < lines.Length; i++)
            {
                _line = i + 1;
                var t = Tokens(lines[i]);
                if (t.Count == 0 || (!t[0].Quoted && t[0].Text.StartsWith("#"))) continue;
                _recs.Add(new Rec { Line = i + 1, Toks = t, Kw = t[0].Quoted ? "" : t[0].Text.ToUpperInvariant() });
            }
        }

        System.Exception Bad(string message) => new InvalidDataException(_file + " line " + _line + ": " + message);

        List<Tok> Tokens(string line)
        {
            var r = new List<Tok>();
            int i = 0;
            while (i < line.Length)
            {
                if (char.IsWhiteSpace(line[i])) { i++; continue; }
                var sb = new StringBuilder();
                if (line[i] == '"')
                {
                    i++;
                    while (i < line.Length && line[i] != '"') sb.Append(line[i++]);
                    if (i >= line.Length) throw Bad("unclosed quote");
                    i++;
                    r.Add(new Tok { Text = sb.ToString(), Quoted = true });
                }
                else
                {
                    while (i < line.Length && !char.IsWhiteSpace(line[i])) sb.Append(line[i++]);
                    r.Add(new Tok { Text = sb.ToString() });
                }
            }
            return r;
        }

        internal void Read()
        {
            var bt = _db.BlockTable;
            var ms = _db.ModelSpaceRecord;
            bool inStyle = false;
            BlockTableRecord block = null;
            foreach (var r in _recs)
            {
                _line = r.Line;
                if (inStyle) { inStyle = r.Kw != "ENDMLEADERSTYLE"; continue; }
                if (r.Kw == "MLEADERSTYLE") inStyle = true;
                else if (r.Kw == "BLOCK")
                {
                    var name = Arg(r, 1);
                    SymbolUtilityServices.ValidateSymbolName(name, false);
                    if (bt.Has(name)) throw Bad("block " + name + " defined twice");
                    bt.Add(block = new BlockTableRecord { Name = name, Origin = r.Toks.Count > 2 ? Point(r.Toks[2].Text) : Point3d.Origin });
                }
                else if (r.Kw == "ENDBLOCK") block = null;
                else if (r.Kw == "DYNPROP" || r.Kw == "FLEXIPROP")
                {
                    if (block == null) throw Bad(r.Kw + " outside a block");
                    var v = Arg(r, 2);
                    var prop = new KeyValuePair<string, object>(Arg(r, 1), double.TryParse(v, NumberStyles.Float, Inv, out var d) ? (object)d : v);
                    (r.Kw == "DYNPROP" ? block._dynamicProps : block._smartProps).Add(prop);
                }
            }

            var cur = ms;
            MLeaderStyle style = null;
            string styleName = null;
            var inserts = new List<KeyValuePair<BlockReference, Dictionary<string, string>>>();
            foreach (var r in _recs)
            {
                _line = r.Line;
                if (style != null)
                {
                    if (r.Kw == "ENDMLEADERSTYLE")
                    {
                        style.Name = styleName;
                        ((DBDictionary)_db.MLeaderStyleDictionaryId.Target).SetAt(styleName, style);
                        style = null;
                    }
                    else StyleProperty(style, r);
                    continue;
                }
                switch (r.Kw)
                {
                    case "DYNPROP": case "FLEXIPROP": break;
                    case "BLOCK":
                        if (cur != ms) throw Bad("BLOCK inside a block");
                        cur = (BlockTableRecord)bt[Arg(r, 1)].Target;
                        break;
                    case "ENDBLOCK":
                        if (cur == ms) throw Bad("ENDBLOCK without BLOCK");
                        cur = ms;
                        break;
                    case "MLEADERSTYLE":
                        styleName = Arg(r, 1);
                        style = new MLeaderStyle();
                        break;
                    case "ENDMLEADERSTYLE": throw Bad("ENDMLEADERSTYLE without MLEADERSTYLE");
                    default:
                        var e = Entity(r, out var atts);
                        cur.AppendEntity(e);
                        if (e is BlockReference br) inserts.Add(new KeyValuePair<BlockReference, Dictionary<string, string>>(br, atts));
                        break;
                }
            }
            if (cur != ms) throw Bad("missing ENDBLOCK");
            if (style != null) throw Bad("missing ENDMLEADERSTYLE");

            foreach (var kv in inserts)
            {
                var br = kv.Key;
                var def = (BlockTableRecord)br.BlockTableRecord.Target;
                foreach (var id in def.EntityIds)
                {
                    if (!(id.Target is AttributeDefinition ad) || ad.Constant) continue;
                    var ar = new AttributeReference();
                    ar.SetPropertiesFrom(br);
                    ar.SetAttributeFromBlock(ad, br.BlockTransform);
                    if (kv.Value.TryGetValue(ad.Tag, out var text)) ar.TextString = text;
                    br.AttributeCollection.AppendAttribute(ar);
                }
            }
        }

        string Arg(Rec r, int i)
        {
            if (r.Toks.Count <= i) throw Bad(r.Kw + ": missing value");
            return r.Toks[i].Text;
        }

        Dictionary<string, string> Options(Rec r, int from, out List<string> pos, out HashSet<string> flags, out Dictionary<string, string> atts)
        {
            var opts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            pos = new List<string>();
            flags = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            atts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = from; i < r.Toks.Count; i++)
            {
                var t = r.Toks[i];
                int eq = t.Quoted ? -1 : t.Text.IndexOf('=');
                if (eq > 1 && t.Text[0] == '@') atts[t.Text.Substring(1, eq - 1)] = t.Text.Substring(eq + 1);
                else if (eq > 0 && OptionKeys.Contains(t.Text.Substring(0, eq).ToUpperInvariant())) opts[t.Text.Substring(0, eq)] = t.Text.Substring(eq + 1);
                else if (!t.Quoted && (t.Text.Equals("CLOSED", StringComparison.OrdinalIgnoreCase) || t.Text.Equals("CONSTANT", StringComparison.OrdinalIgnoreCase))) flags.Add(t.Text);
                else pos.Add(t.Text);
            }
            return opts;
        }

        double[] Numbers(string s, int min, int max)
        {
            var parts = s.Split(',');
            if (parts.Length < min || parts.Length > max) throw Bad("'" + s + "' should hold " + min + (max > min ? " to " + max : "") + " numbers");
            return parts.Select(p => double.TryParse(p, NumberStyles.Float, Inv, out var d) ? d : throw Bad("'" + p + "' is not a number")).ToArray();
        }
        double Number(string s) => Numbers(s, 1, 1)[0];
        Point3d Point(string s) { var n = Numbers(s, 2, 3); return new Point3d(n[0], n[1], n.Length > 2 ? n[2] : 0); }
        static double Deg(double d) => d * Math.PI / 180;

        Entity Entity(Rec r, out Dictionary<string, string> atts)
        {
            var o = Options(r, 1, out var p, out var flags, out atts);
            string At(int i) => i < p.Count ? p[i] : throw Bad(r.Kw + ": missing value");
            double Opt(string key, double def) => o.TryGetValue(key, out var v) ? Number(v) : def;
            Entity e;
            switch (r.Kw)
            {
                case "LINE":
                    e = new Line(Point(At(0)), Point(At(1)));
                    break;
                case "PLINE":
                    var pl = new Polyline();
                    if (p.Count < 2) throw Bad("PLINE needs two vertices or more");
                    for (int i = 0; i < p.Count; i++)
                    {
                        var n = Numbers(p[i], 2, 5);
                        double sw = n.Length > 3 ? n[3] : 0;
                        pl.AddVertexAt(i, new Point2d(n[0], n[1]), n.Length > 2 ? n[2] : 0, sw, n.Length > 4 ? n[4] : sw);
                    }
                    pl.Closed = flags.Contains("CLOSED");
                    pl.Elevation = Opt("ELEV", 0);
                    e = pl;
                    break;
                case "ATTDEF":
                    e = new AttributeDefinition
                    {
                        Tag = At(0), Position = Point(At(1)), Height = Number(At(2)), TextString = p.Count > 3 ? p[3] : "",
                        Constant = flags.Contains("CONSTANT"), Rotation = Deg(Opt("ROT", 0))
                    };
                    break;
                case "MTEXT":
                    e = new MText { Location = Point(At(0)), TextHeight = Number(At(1)), Contents = At(2), Rotation = Deg(Opt("ROT", 0)), Width = Opt("WIDTH", 0) };
                    break;
                case "INSERT":
                    var bt = _db.BlockTable;
                    if (!bt.Has(At(0))) throw Bad("no block " + At(0));
                    var br = new BlockReference(Point(At(1)), bt[At(0)]) { Rotation = Deg(Opt("ROT", 0)) };
                    if (o.TryGetValue("SCALE", out var sc))
                    {
                        var n = Numbers(sc, 1, 3);
                        br.ScaleFactors = n.Length == 1 ? new Scale3d(n[0], n[0], n[0]) : new Scale3d(n[0], n[1], n.Length > 2 ? n[2] : 1);
                    }
                    e = br;
                    break;
                default: throw Bad("unknown record " + r.Toks[0].Text);
            }
            e.SetDatabaseDefaults();
            if (o.TryGetValue("COLOR", out var color)) e.ColorIndex = (int)Number(color);
            return e;
        }

        void StyleProperty(MLeaderStyle style, Rec r)
        {
            var name = r.Toks[0].Text;
            var prop = typeof(MLeaderStyle).GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (prop == null || !prop.CanWrite || prop.Name == "Name") throw Bad("MLeaderStyle has no settable property " + name);
            prop.SetValue(style, Value(Arg(r, 1), prop.PropertyType));
        }

        object Value(string v, Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            try
            {
                if (t == typeof(string)) return v;
                if (t == typeof(bool)) return v == "1" || (v != "0" && bool.Parse(v));
                if (t.IsEnum) return Enum.Parse(t, v, true);
                if (t == typeof(ObjectId))
                {
                    var bt = _db.BlockTable;
                    if (!bt.Has(v)) throw Bad("no block " + v);
                    return bt[v];
                }
                if (t == typeof(Colors.Color)) return new Colors.Color { ColorIndex = short.Parse(v, Inv) };
                if (t.IsPrimitive) return Convert.ChangeType(v, t, Inv);
                var n = Numbers(v, 1, 16);
                var ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == n.Length && c.GetParameters().All(q => q.ParameterType == typeof(double)));
                if (ctor != null) return ctor.Invoke(n.Cast<object>().ToArray());
            }
            catch (InvalidDataException) { throw; }
            catch (System.Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException || ex is InvalidCastException)
            {
                throw Bad("'" + v + "' is not a " + t.Name);
            }
            throw Bad("cannot read a " + t.Name);
        }
    }
}
