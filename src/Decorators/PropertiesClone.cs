/*
 * Copies display properties from one drawing entity onto another, with overloads for polylines and
 * hatches that first copy the shared entity properties and then their own. Each overload returns
 * without change when either argument is null.
 */
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary.Decorators
{
    public class PropertiesClone
    {
        public static void Format(Entity to, Entity from)
        {
            if (from == null) return;
            if (to == null) return;

            // After the general copy, linetype, color, lineweight and transparency are assigned
            // again explicitly from the source.
            to.SetPropertiesFrom(from);

            to.Linetype = from.Linetype;
            to.Color = from.Color;
            to.LineWeight = from.LineWeight;
            to.Transparency = from.Transparency;
        }

        public static void Format(Polyline to, Polyline from)
        {
            if (from == null || to == null) return;
            // The casts select the Entity overload, because without them the call would resolve
            // back to this Polyline overload and recurse endlessly.
            Format((Entity)to, (Entity)from);

            to.ConstantWidth = from.ConstantWidth;
            to.Plinegen = from.Plinegen;
        }

        public static void Format(Hatch to, Hatch from)
        {
            if (from == null || to == null) return;
            Format((Entity)to, (Entity)from);
            to.PatternScale = from.PatternScale;
            to.PatternAngle = from.PatternAngle;
            to.PatternDouble = from.PatternDouble;
            // Applies the name with the source's pattern type (predefined, user-defined or custom).
            to.SetHatchPattern(from.PatternType, from.PatternName);
        }
    }
}
