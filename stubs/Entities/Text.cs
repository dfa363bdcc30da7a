// ZWCAD stand-in: text entities (MText, and DBText with the attribute definition and reference) measured by the plain TextMetrics rule.
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public class MText : Entity
    {
        public string Contents { get; set; } = "";
        public Point3d Location { get; set; }
        public double Rotation { get; set; }
        public double TextHeight { get; set; } = TextMetrics.DefaultHeight;
        // Wrapping width; 0 keeps each paragraph on one line.
        public double Width { get; set; }
        public ObjectId TextStyleId { get; set; }

        List<string> Lines => TextMetrics.Wrap(Contents, TextHeight, Width);
        public double ActualWidth => TextMetrics.Width(Lines, TextHeight);
        internal double ActualHeight => TextMetrics.Height(Lines.Count, TextHeight);

        // Corners of the text box, attached at its top left: top left, top right, bottom left, bottom right.
        public Point3d[] GetBoundingPoints()
        {
            double w = ActualWidth, h = ActualHeight;
            return new[] { Location, EntityMath.Offset(Location, Rotation, w, 0), EntityMath.Offset(Location, Rotation, 0, -h), EntityMath.Offset(Location, Rotation, w, -h) };
        }
        public override Extents3d GeometricExtents => EntityMath.Box(GetBoundingPoints());
        public override void TransformBy(Matrix3d m)
        {
            var x = EntityMath.Dir(Rotation).TransformBy(m);
            Location = Location.TransformBy(m);
            Rotation = EntityMath.AngleOf(x);
            TextHeight *= x.Length; Width *= x.Length;
        }
    }

    // Single-line text placed at its bottom-left point: the base of the attribute definition and reference.
    public abstract class DBText : Entity
    {
        public string TextString { get; set; } = "";
        public Point3d Position { get; set; }
        public double Height { get; set; } = TextMetrics.DefaultHeight;
        public double WidthFactor { get; set; } = 1;
        public double Rotation { get; set; }

        internal virtual string Shown => TextString;
        public override Extents3d GeometricExtents
        {
            get
            {
                var p = Position;
                double w = TextMetrics.Width(TextMetrics.Lines(Shown), Height) * WidthFactor;
                return EntityMath.Box(new[] { p, EntityMath.Offset(p, Rotation, w, 0), EntityMath.Offset(p, Rotation, 0, Height), EntityMath.Offset(p, Rotation, w, Height) });
            }
        }
        public override void TransformBy(Matrix3d m) { Place(m, Position, Rotation, Height, WidthFactor); }

        // Moves the point and turns and scales the text: height follows the text's Y direction, width factor the X/Y ratio.
        internal void Place(Matrix3d m, Point3d p, double rotation, double height, double widthFactor)
        {
            var x = EntityMath.Dir(rotation).TransformBy(m);
            var y = EntityMath.Dir(rotation + Math.PI / 2).TransformBy(m);
            double sx = x.Length, sy = y.Length;
            Rotation = EntityMath.AngleOf(x);
            Height = sy > 0 ? height * sy : height;
            WidthFactor = sy > 0 ? widthFactor * sx / sy : widthFactor;
            Position = p.TransformBy(m);
        }
    }

    public class AttributeDefinition : DBText
    {
        public string Tag { get; set; } = "";
        public bool Constant { get; set; }

        // A definition shows its tag (a constant one its text).
        internal override string Shown => Constant ? TextString : Tag;
    }

    public class AttributeReference : DBText
    {
        public string Tag { get; set; } = "";

        // Tag, text, height, width factor and rotation of the definition, placed by the reference's transform.
        public void SetAttributeFromBlock(AttributeDefinition def, Matrix3d blockTransform)
        {
            Tag = def.Tag; TextString = def.TextString;
            Place(blockTransform, def.Position, def.Rotation, def.Height, def.WidthFactor);
        }
    }
}
