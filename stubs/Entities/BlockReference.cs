// ZWCAD stand-in: BlockReference with its attribute references and dynamic/flexi property collections.
using System;
using System.Collections;
using System.Collections.Generic;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public class BlockReference : Entity
    {
        ObjectId blockId;
        List<ObjectId> attributes = new List<ObjectId>();
        List<KeyValuePair<string, object>> dynamicProps = new List<KeyValuePair<string, object>>();
        List<KeyValuePair<string, object>> smartProps = new List<KeyValuePair<string, object>>();

        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position; blockId = blockTableRecord;
            if (Definition != null) { dynamicProps.AddRange(Definition._dynamicProps); smartProps.AddRange(Definition._smartProps); }
        }

        public Point3d Position { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1, 1, 1);
        public double Rotation { get; set; }
        public ObjectId BlockTableRecord => blockId;
        /// <summary>
        /// Returns the same id as BlockTableRecord, while in ZWCAD a dynamic reference whose shape
        /// was changed has an anonymous block as BlockTableRecord and the dynamic definition here.
        /// </summary>
        public ObjectId DynamicBlockTableRecord => blockId;
        public bool IsDynamicBlock => dynamicProps.Count > 0;
        public string Name => Definition?.Name ?? "";
        public AttributeCollection AttributeCollection => new AttributeCollection(this, attributes);
        public DynamicBlockReferencePropertyCollection DynamicBlockReferencePropertyCollection => new DynamicBlockReferencePropertyCollection(dynamicProps);
        public DynamicBlockReferencePropertyCollection SmartBlockReferencePropertyCollection => new DynamicBlockReferencePropertyCollection(smartProps);

        DatabaseServices.BlockTableRecord Definition => blockId.Target as DatabaseServices.BlockTableRecord;

        public Matrix3d BlockTransform
        {
            get
            {
                var origin = Definition?.Origin ?? Point3d.Origin;
                return Matrix3d.Displacement(Position.GetAsVector()) * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin)
                    * EntityMath.Scaling(ScaleFactors) * Matrix3d.Displacement(new Vector3d(-origin.X, -origin.Y, -origin.Z));
            }
        }

        // The definition's entities as detached copies placed by BlockTransform (attribute definitions that are not Constant are left out).
        IEnumerable<Entity> Placed()
        {
            var def = Definition;
            if (def == null) yield break;
            var m = BlockTransform;
            foreach (ObjectId id in def)
            {
                var ent = id.Target as Entity;
                if (ent == null || ent.IsErased || (ent is AttributeDefinition ad && !ad.Constant)) continue;
                var copy = (Entity)ent.Clone();
                if (copy is BlockReference br) br.attributes.Clear();
                copy.TransformBy(m);
                yield return copy;
            }
        }

        public void Explode(DBObjectCollection entitySet)
        {
            foreach (var e in Placed()) entitySet.Add(e);
        }

        public override Extents3d GeometricExtents
        {
            get
            {
                var ext = new Extents3d(); bool any = false;
                foreach (var e in Placed())
                {
                    Extents3d x;
                    try { x = e.GeometricExtents; } catch (Runtime.Exception) { continue; }
                    ext.AddExtents(x); any = true;
                }
                return EntityMath.NonEmpty(ext, any);
            }
        }

        // Moves, turns and scales the reference; its attributes (when it is in a drawing) go with it.
        public override void TransformBy(Matrix3d m)
        {
            var s = ScaleFactors;
            var ax = (EntityMath.Dir(Rotation) * s.X).TransformBy(m);
            var ay = (EntityMath.Dir(Rotation + Math.PI / 2) * s.Y).TransformBy(m);
            var az = (Vector3d.ZAxis * s.Z).TransformBy(m);
            Position = Position.TransformBy(m);
            Rotation = EntityMath.AngleOf(ax);
            ScaleFactors = new Scale3d(ax.Length, (ax.X * ay.Y - ax.Y * ay.X) >= 0 ? ay.Length : -ay.Length, az.Z);
            if (ObjectId.IsNull) return;
            foreach (var id in AttributeCollection) (id.GetObject(OpenMode.ForWrite) as AttributeReference)?.TransformBy(m);
        }
    }

    public class AttributeCollection : IEnumerable<ObjectId>
    {
        readonly BlockReference owner;
        readonly List<ObjectId> ids;
        internal AttributeCollection(BlockReference owner, List<ObjectId> ids) { this.owner = owner; this.ids = ids; }

        // Adds the attribute to the reference's drawing, owned by the reference.
        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            if (owner.Database == null || owner.ObjectId.IsNull) throw new Runtime.Exception(ErrorStatus.InvalidInput);
            var id = owner.Database.AddObject(attribute, owner.ObjectId);
            ids.Add(id);
            return id;
        }
        public IEnumerator<ObjectId> GetEnumerator()
        {
            foreach (var id in ids.ToArray())
            {
                var o = id.Target;
                if (o != null && !o.IsErased) yield return id;
            }
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DynamicBlockReferencePropertyCollection
    {
        readonly List<KeyValuePair<string, object>> props;
        internal DynamicBlockReferencePropertyCollection(List<KeyValuePair<string, object>> props) { this.props = props; }
        public int Count => props.Count;
        public DynamicBlockReferenceProperty this[int index]
        {
            get { if (index < 0 || index >= props.Count) throw new ArgumentOutOfRangeException(nameof(index)); return new DynamicBlockReferenceProperty(props, index); }
        }
    }

    public class DynamicBlockReferenceProperty
    {
        readonly List<KeyValuePair<string, object>> props;
        readonly int index;
        internal DynamicBlockReferenceProperty(List<KeyValuePair<string, object>> props, int index) { this.props = props; this.index = index; }
        public string PropertyName => props[index].Key;
        public object Value
        {
            get => props[index].Value;
            // The setter stores any object with no check of type, read-only state or allowed
            // values, which ZWCAD enforces by throwing.
            set => props[index] = new KeyValuePair<string, object>(props[index].Key, value);
        }
    }
}
