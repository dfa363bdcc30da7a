// ZWCAD stand-in: the Editor, whose prompts read typed lines from standard input (see CommandLine).
using System;
using System.Globalization;
using System.Linq;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.EditorInput
{
    public class Editor
    {
        Matrix3d ucs = Matrix3d.Identity;
        internal ObjectId[] ImpliedSelection = new ObjectId[0];

        internal Editor(Document document) { Document = document; }
        public Document Document { get; }
        public event PointMonitorEventHandler PointMonitor;

        public Matrix3d CurrentUserCoordinateSystem { get => ucs; set => ucs = value; }

        public void WriteMessage(string message) { CommandLine.Write(message); }

        /// <summary>
        /// The body is empty: unlike ZWCAD, which redraws the drawing window here, this stub has no
        /// display to refresh.
        /// </summary>
        public void UpdateScreen() { }

        public ViewTableRecord GetCurrentView()
        {
            var d = Document;
            return new ViewTableRecord { CenterPoint = d.ViewCenter, Width = d.ViewWidth, Height = d.ViewHeight,
                ViewDirection = d.ViewDirection, Target = d.ViewTarget, ViewTwist = d.ViewTwist };
        }

        public void SetCurrentView(ViewTableRecord view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));
            Document.SetView(view.CenterPoint, view.Width, view.Height, view.ViewDirection, view.Target, view.ViewTwist);
        }

        public void SetImpliedSelection(ObjectId[] selectedObjects)
        {
            ImpliedSelection = (ObjectId[])(selectedObjects ?? new ObjectId[0]).Clone();
            // Unlike ZWCAD, setting the implied selection also prints the handles of the ids as an
            // "[ImpliedSelection]" line on standard output.
            CommandLine.Show("ImpliedSelection", string.Join(" ", ImpliedSelection.Select(id => id.Handle.ToString())));
        }

        public void SetImpliedSelection(ObjectIdCollection selectedObjects)
        {
            SetImpliedSelection(selectedObjects == null ? null : selectedObjects.Cast<ObjectId>().ToArray());
        }

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            return ReadPoint(options.Message, options.UseBasePoint, options.BasePoint, options.AllowNone);
        }

        public PromptPointResult GetCorner(PromptCornerOptions options)
        {
            return ReadPoint(options.Message, true, options.BasePoint, options.AllowNone);
        }

        // A point is "x,y" or "x,y,z"; "@dx,dy[,dz]" is relative to the base point when there is one.
        internal PromptPointResult ReadPoint(string message, bool useBase, Point3d basePoint, bool allowNone)
        {
            while (true)
            {
                string line = CommandLine.Read(message, out PromptStatus st);
                if (st == PromptStatus.Cancel || (st == PromptStatus.None && allowNone)) return new PromptPointResult(st, new Point3d());
                if (st == PromptStatus.None) { CommandLine.Line("Point required."); continue; }
                if (TryPoint(line, useBase, basePoint, out Point3d p)) return new PromptPointResult(PromptStatus.OK, p);
                CommandLine.Line("Invalid point.");
            }
        }

        bool TryPoint(string text, bool useBase, Point3d basePoint, out Point3d p)
        {
            p = new Point3d();
            bool relative = text.StartsWith("@");
            if (relative) { if (!useBase) return false; text = text.Substring(1); }
            string[] parts = text.Split(',');
            var v = new double[3];
            if (parts.Length < 2 || parts.Length > 3) return false;
            for (int i = 0; i < parts.Length; i++) if (!CommandLine.TryNumber(parts[i].Trim(), out v[i])) return false;
            p = relative ? new Point3d(basePoint.X + v[0], basePoint.Y + v[1], basePoint.Z + v[2]) : new Point3d(v[0], v[1], v[2]);
            // PointMonitor fires once for each accepted typed point, always with PointComputed
            // true, whereas in ZWCAD it fires as the cursor moves.
            PointMonitor?.Invoke(this, new PointMonitorEventArgs(new InputPointContext(true)));
            return true;
        }

        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            while (true)
            {
                string line = CommandLine.Read(options.Message, out PromptStatus st);
                if (st == PromptStatus.Cancel || (st == PromptStatus.None && options.AllowNone)) return new PromptDoubleResult(st, 0);
                if (!CommandLine.TryNumber(line, out double d)) CommandLine.Line("Requires numeric value.");
                else if (Allowed(options, d)) return new PromptDoubleResult(st, d);
            }
        }

        public PromptIntegerResult GetInteger(PromptIntegerOptions options)
        {
            while (true)
            {
                string line = CommandLine.Read(options.Message, out PromptStatus st);
                if (st == PromptStatus.Cancel || (st == PromptStatus.None && options.AllowNone)) return new PromptIntegerResult(st, 0);
                if (!int.TryParse(line, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int i)) CommandLine.Line("Requires an integer value.");
                else if (Allowed(options, i)) return new PromptIntegerResult(st, i);
            }
        }

        static bool Allowed(PromptNumericalOptions o, double v)
        {
            if (v == 0 && !o.AllowZero) { CommandLine.Line("Value must be nonzero."); return false; }
            if (v < 0 && !o.AllowNegative) { CommandLine.Line("Value must be positive."); return false; }
            return true;
        }

        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            var kw = options.Keywords;
            string prompt = options.Message + " [" + string.Join("/", kw.Names) + "]" + (string.IsNullOrEmpty(kw.Default) ? "" : " <" + kw.Default + ">") + ": ";
            while (true)
            {
                string line = CommandLine.Read(prompt, out PromptStatus st);
                if (st == PromptStatus.Cancel) return new PromptResult(st, null);
                if (st == PromptStatus.None) { if (!string.IsNullOrEmpty(kw.Default)) return new PromptResult(PromptStatus.OK, kw.Default); continue; }
                string typed = line.TrimStart('_');
                var hit = kw.Names.Where(k => string.Equals(k.TrimStart('_'), typed, StringComparison.OrdinalIgnoreCase)).ToList();
                if (hit.Count == 0) hit = kw.Names.Where(k => k.TrimStart('_').StartsWith(typed, StringComparison.OrdinalIgnoreCase)).ToList();
                if (hit.Count == 1) return new PromptResult(PromptStatus.OK, hit[0]);
                CommandLine.Line("Invalid option keyword.");
            }
        }

        public PromptEntityResult GetEntity(PromptEntityOptions options)
        {
            while (true)
            {
                var r = ReadEntity(options.Message, false);
                if (r.Status != PromptStatus.OK) return new PromptEntityResult(r.Status, r.ObjectId, r.PickedPoint);
                Type t = r.ObjectId.Target.GetType();
                if (options.Allowed.Count == 0 || options.Allowed.Any(a => a.Value ? t == a.Key : a.Key.IsAssignableFrom(t)))
                    return new PromptEntityResult(r.Status, r.ObjectId, r.PickedPoint);
                CommandLine.Line(options.RejectMessage ?? "Object of the wrong type.");
            }
        }

        /// <summary>
        /// Unlike ZWCAD, where a nested pick also reports the containing block references and their
        /// transform, the result here carries only the id and the pick point.
        /// </summary>
        public PromptNestedEntityResult GetNestedEntity(PromptNestedEntityOptions options) { return ReadEntity(options.Message, true); }

        // An entity is picked by typing its handle in hex, optionally followed by the pick point ("1A" or "1A 10,20").
        PromptNestedEntityResult ReadEntity(string message, bool nested)
        {
            while (true)
            {
                string line = CommandLine.Read(message, out PromptStatus st);
                if (st == PromptStatus.Cancel) return new PromptNestedEntityResult(st, ObjectId.Null, new Point3d());
                if (st == PromptStatus.None) continue;
                int sp = line.IndexOfAny(new[] { ' ', '\t' });
                string handle = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
                ObjectId id = Find(handle, nested);
                Point3d picked = new Point3d();
                if (id.IsNull) { CommandLine.Line("*Invalid selection*"); continue; }
                if (rest.Length > 0) { if (!TryPoint(rest, false, picked, out picked)) { CommandLine.Line("Invalid point."); continue; } }
                else
                {
                    try { var e = ((Entity)id.Target).GeometricExtents; picked = new Point3d((e.MinPoint.X + e.MaxPoint.X) / 2, (e.MinPoint.Y + e.MaxPoint.Y) / 2, (e.MinPoint.Z + e.MaxPoint.Z) / 2); }
                    catch (Runtime.Exception) { }
                }
                return new PromptNestedEntityResult(PromptStatus.OK, id, picked);
            }
        }

        ObjectId Find(string handle, bool nested)
        {
            long h;
            try { h = Convert.ToInt64(handle, 16); } catch (FormatException) { return ObjectId.Null; } catch (OverflowException) { return ObjectId.Null; } catch (ArgumentException) { return ObjectId.Null; }
            ObjectId id;
            try { id = Document.Database.GetObjectId(false, new Handle(h), 0); } catch (Runtime.Exception) { return ObjectId.Null; }
            var ent = id.IsNull ? null : id.Target as Entity;
            if (ent == null || ent.IsErased) return ObjectId.Null;
            if (nested) return id;
            var owner = ent.OwnerId.IsNull ? null : ent.OwnerId.Target as BlockTableRecord;
            return owner != null && owner.IsLayout ? id : ObjectId.Null;
        }

        public PromptResult Drag(Jig jig)
        {
            if (jig == null) throw new ArgumentNullException(nameof(jig));
            var prompts = new JigPrompts(this);
            SamplerStatus s = jig.CallSampler(prompts);
            PromptResult last = prompts.Last;
            if (s == SamplerStatus.Cancel) return new PromptResult(last == null || last.Status == PromptStatus.OK ? PromptStatus.Cancel : last.Status, last?.StringResult);
            // Update runs only when Sampler returns OK; NoChange skips it yet the result is still
            // OK, and ZWCAD's repeated sampling as the cursor moves does not happen here.
            if (s == SamplerStatus.OK) jig.CallUpdate();
            return new PromptResult(PromptStatus.OK, last?.StringResult);
        }
    }
}
