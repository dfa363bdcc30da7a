// ZWCAD stand-in: text entities (MText, AttributeDefinition, AttributeReference) measured by the plain TextMetrics rule.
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

    public class AttributeDefinition : Entity
    {
        public string Tag { get; set; } = "";
        public string TextString { get; set; } = "";
        public Point3d Position { get; set; }
        public double Height { get; set; } = TextMetrics.DefaultHeight;
        public double WidthFactor { get; set; } = 1;
        public double Rotation { get; set; }
        public bool Constant { get; set; }

        // A definition shows its tag (a constant one its text).
        public override Extents3d GeometricExtents => TextBox.Extents(Position, Rotation, Constant ? TextString : Tag, Height, WidthFactor);
        public override void TransformBy(Matrix3d m)
        {
            double r = Rotation, h = Height, w = WidthFactor;
            Position = TextBox.Transform(m, Position, ref r, ref h, ref w);
            Rotation = r; Height = h; WidthFactor = w;
        }
    }

    public class AttributeReference : Entity
    {
        public string Tag { get; set; } = "";
        public string TextString { get; set; } = "";
        public Point3d Position { get; set; }
        public double Height { get; set; } = TextMetrics.DefaultHeight;
        public double WidthFactor { get; set; } = 1;
        public double Rotation { get; set; }

        // Tag, text, height, width factor and rotation of the definition, placed by the reference's transform.
        public void SetAttributeFromBlock(AttributeDefinition def, Matrix3d blockTransform)
        {
            Tag = def.Tag; TextString = def.TextString;
            double r = def.Rotation, h = def.Height, w = def.WidthFactor;
            Position = TextBox.Transform(blockTransform, def.Position, ref r, ref h, ref w);
            Rotation = r; Height = h; WidthFactor = w;
        }
        public override Extents3d GeometricExtents => TextBox.Extents(Position, Rotation, TextString, Height, WidthFactor);
        public override void TransformBy(Matrix3d m)
        {
            double r = Rotation, h = Height, w = WidthFactor;
            Position = TextBox.Transform(m, Position, ref r, ref h, ref w);
            Rotation = r; Height = h; WidthFactor = w;
        }
    }

    // Single-line text placed at its bottom-left point.
    internal static class TextBox
    {
        internal static Extents3d Extents(Point3d p, double rot, string text, double height, double widthFactor)
        {
            double w = TextMetrics.Width(TextMetrics.Lines(text), height) * widthFactor;
            return EntityMath.Box(new[] { p, EntityMath.Offset(p, rot, w, 0), EntityMath.Offset(p, rot, 0, height), EntityMath.Offset(p, rot, w, height) });
        }
        // Moves the point and turns and scales the text: height follows the text's Y direction, width factor the X/Y ratio.
        internal static Point3d Transform(Matrix3d m, Point3d p, ref double rot, ref double height, ref double widthFactor)
        {
            var x = EntityMath.Dir(rot).TransformBy(m);
            var y = EntityMath.Dir(rot + Math.PI / 2).TransformBy(m);
            double sx = x.Length, sy = y.Length;
            rot = EntityMath.AngleOf(x);
            if (sy > 0) { height *= sy; widthFactor *= sx / sy; }
            return p.TransformBy(m);
        }
    }
}
