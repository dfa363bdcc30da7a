/*
 * Base for in-CAD tests marked with the TestMethod attribute. Initialize, Evaluate and Finalize
 * are overridable steps that by default return OK or print the case. Add appends entities to the
 * current space under tr, and EraseDrawn erases whatever is in ids.
 */
using ZWLibrary;
using Library;
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using static ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWTests
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class TestMethod : Attribute
    {
        public TestMethod() { }
    }

    public class T_TestCase
    {
        public virtual ZwSoft.ZwCAD.Runtime.ErrorStatus Initialize() { return ZwSoft.ZwCAD.Runtime.ErrorStatus.OK; }
        public virtual void Evaluate() { Print(this); }
        public virtual ZwSoft.ZwCAD.Runtime.ErrorStatus Finalize() { return ZwSoft.ZwCAD.Runtime.ErrorStatus.OK; }

        public void Print(object obj) { ZWPrinter.Print(obj.ToString()); }

        public ObjectIdCollection ids = new ObjectIdCollection();
        protected Transaction tr;

        protected void startTransaction()
        {
            var transMgr = DocumentManager.MdiActiveDocument.Database.TransactionManager;
            tr = transMgr.StartTransaction();
        }
        protected void EraseDrawn()
        {
            new Entities(ids).Erase(tr);
        }

        protected void Add(Entity ent)
        {

            // tr must already have been started by startTransaction. Add does not record the new
            // id in ids, so callers must add it themselves for EraseDrawn to remove the entity.
            var db = HostApplicationServices.WorkingDatabase;
            BlockTableRecord space = tr.GetObject(db.CurrentSpaceId,
                OpenMode.ForWrite) as BlockTableRecord;

            space.AppendEntity(ent);
            tr.AddNewlyCreatedDBObject(ent, true);
        }

    }
}
