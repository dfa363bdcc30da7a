/*
 * Opens the item for read in the caller's transaction. A polyline's area is read through
 * PolylineAreaReader; any other entity, or an object that is not an entity, gives 0.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary.services.AreaReaders
{
    public class AnyEntityAreaReader : IAreaReader
    {
        private ObjectId item;
        private Transaction tr;

        public AnyEntityAreaReader(ObjectId item, Transaction tr)
        {
            this.item = item;
            this.tr = tr;
        }

        public double Area()
        {
            var ent = tr.GetObject(item, OpenMode.ForRead) as Entity;
            if (ent is Polyline) return new PolylineAreaReader(ent as Polyline).Area();
            return 0;
        }
    }
}
