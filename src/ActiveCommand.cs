/*
 * Keeps one shared transaction and the current space record for the working database, both created
 * lazily on first access. Reading ActiveSpace starts the transaction if needed and opens the
 * current space for write inside it. Commit ends the transaction and clears both, so the next
 * access starts afresh.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;


namespace ZWLibrary
{
    public class ActiveCommand
    {
        #region 字段
        /// <summary>
        /// Cached current space record, valid only while _tr is open, which is why Commit clears it
        /// along with the transaction.
        /// </summary>
        private static BlockTableRecord _space = null;
        private static Transaction _tr = null;
        #endregion


        #region 公共静态属性
        public static BlockTableRecord ActiveSpace
        {
            get
            {
                if (_space == null)
                {
                    initSpace();
                }
                return _space;
            }
        }

        private static Database db
        {
            get { return HostApplicationServices.WorkingDatabase; }
        }
        private static void initSpace()
        {
            _space = tr.GetObject(db.CurrentSpaceId,
                OpenMode.ForWrite) as BlockTableRecord;
        }

        public static Transaction tr
        {
            get
            {
                if (_tr == null)
                {
                    _tr = db.TransactionManager.StartTransaction();
                }
                return _tr;
            }
        }
        #endregion

        public static void Commit()
        {
            tr.Commit();
            tr.Dispose();
            _tr = null;
            _space = null;
        }

    }
}
