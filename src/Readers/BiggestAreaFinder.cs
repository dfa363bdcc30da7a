/*
 * Find returns the first id of the collection given at construction; an empty collection makes the
 * index throw.
 */
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary.Readers
{
    class BiggestAreaFinder
    {
        ObjectIdCollection items;

        public BiggestAreaFinder(ObjectIdCollection items)
        {
            this.items = items;
        }

        public ObjectId Find()
        {
            return items[0];
        }

    }
}
