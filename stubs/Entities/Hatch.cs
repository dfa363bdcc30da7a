// ZWCAD stand-in: Hatch, its loops kept as the boundary ids given; extents from the loops' entities.
using System.Collections.Generic;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public enum HatchPatternType { UserDefined = 0, PreDefined = 1, CustomDefined = 2 }

    [System.Flags]
    public enum HatchLoopTypes { Default = 0, External = 1, Outermost = 16 }

    public class Hatch : Entity
    {
        List<ObjectId> loopIds = new List<ObjectId>();
        List<int> loopOf = new List<int>();
        List<HatchLoopTypes> loopTypes = new List<HatchLoopTypes>();
        // Transformations applied to the hatch since its loops were given.
        Matrix3d placement = Matrix3d.Identity;
        bool evaluated;

        public HatchPatternType PatternType { get; private set; } = HatchPatternType.PreDefined;
        public string PatternName { get; private set; } = "SOLID";
        public double PatternScale { get; set; } = 1;
        public double PatternAngle { get; set; }
        public bool PatternDouble { get; set; }
        public bool Associative { get; set; }

        public void SetHatchPattern(HatchPatternType patternType, string patternName)
        {
            if (string.IsNullOrEmpty(patternName)) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            PatternType = patternType; PatternName = patternName;
        }

        public void AppendLoop(HatchLoopTypes loopType, ObjectIdCollection dbObjIds)
        {
            if (dbObjIds == null || dbObjIds.Count == 0) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            // Only the boundary ids are kept and read back live later; ZWCAD's hatch copies the
            // boundary geometry into the loop.
            foreach (ObjectId id in dbObjIds) { loopIds.Add(id); loopOf.Add(loopTypes.Count); }
            loopTypes.Add(loopType);
            evaluated = false;
        }

        // Checks that every loop entity is in the drawing and bounds an area.
        public void EvaluateHatch(bool underEstimateNumLines)
        {
            // underEstimateNumLines is ignored and no pattern lines are made; this only checks the
            // boundaries, while ZWCAD's computes the pattern lines.
            if (loopTypes.Count == 0) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            foreach (var id in loopIds)
            {
                var e = id.Target as Entity;
                if (e == null || e.IsErased) throw new Runtime.Exception(ErrorStatus.InvalidInput);
                var unused = e.GeometricExtents;
            }
            evaluated = true;
        }

        public override Extents3d GeometricExtents
        {
            get
            {
                if (!evaluated) throw new Runtime.Exception(ErrorStatus.InvalidExtents);
                var ext = new Extents3d(); bool any = false;
                foreach (var id in loopIds)
                {
                    var e = id.Target as Entity;
                    if (e == null || e.IsErased) continue;
                    ext.AddExtents(e.GeometricExtents); any = true;
                }
                ext = EntityMath.NonEmpty(ext, any);
                ext.TransformBy(placement);
                return ext;
            }
        }

        public override void TransformBy(Matrix3d m)
        {
            placement = m * placement;
            Associative = false;
        }
    }
}
