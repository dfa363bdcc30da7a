/*
 * A grid that ties each row to a drawing object by storing the object's handle string in a hidden
 * ID column. Rows are added by handle and looked up by scanning all rows and comparing handle
 * strings. Selections are turned back into ObjectIds through ZWObjectId. The grid also remembers a
 * cell's text before editing so callers can compare old and new values, and treats Enter as ending
 * the edit.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZWLibrary
{
    public class Entities_Grid : DataGridView
    {
        public static string ID = "ID";

        public string _mem { get; set; }

        protected bool IsInitialized()
        {
            if (ColumnCount == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Call from the begin-edit handler; an empty cell is stored as an empty string, so
        /// GetOldText reflects this edit even when the cell had no value.
        /// </summary>
        public void BeforeEdit(DataGridViewCellCancelEventArgs e)
        {
            if (this[e.ColumnIndex, e.RowIndex].Value == null)
            {
                _mem = "";
                return;
            }

            _mem = this[e.ColumnIndex, e.RowIndex].Value.ToString();
        }

        public string GetOldText()
        {
            return _mem;
        }

        public virtual void InitColumns()
        {
            ensureIDColumn();
        }

        /// <summary>
        /// InitColumns must run before Add, Has or GetRow, since they index the ID column by name.
        /// </summary>
        protected virtual void ensureIDColumn()
        {
            Columns.Add(ID, "");
            Columns[ID].Visible = false;
        }

        /// <summary>
        /// Erased objects are rejected with an exception rather than listed.
        /// </summary>
        public virtual int Add(DBObject obj)
        {
            if (obj.IsErased)
            {
                throw new System.SystemException("e. Was erased");
            }

            return Add(obj.ObjectId.Handle.ToString());
        }

        public virtual int Add(string handle)
        {
            int rowId = Rows.Add();
            this.Rows[rowId].Cells[ID].Value = handle;
            return rowId;
        }

        public virtual bool Has(DBObject obj)
        {
            return Has(obj.ObjectId);
        }

        /// <summary>
        /// Linear scan over all rows; rows with an empty ID cell are skipped.
        /// </summary>
        public virtual bool Has(ObjectId id)
        {
            foreach (DataGridViewRow row in Rows)
            {
                if (row.Cells[ID].Value != null)
                {
                    if (row.Cells[ID].Value.ToString().Equals(id.Handle.ToString()))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Maps each handle to its row index; Dictionary.Add throws if two rows carry the same
        /// handle.
        /// </summary>
        public Dictionary<string, int> GetHandlesMap()
        {
            Dictionary<string, int> dict = new Dictionary<string, int>();
            foreach (DataGridViewRow row in Rows)
            {
                if (row.Cells[ID].Value != null)
                {
                    dict.Add(row.Cells[ID].Value.ToString(), row.Index);
                }
            }

            return dict;
        }

        protected void UpdateId(DataGridViewRow dataGridViewRow, ObjectId objectId)
        {
            string handle = objectId.Handle.ToString();
            dataGridViewRow.Cells[ID].Value = handle;
        }

        public DataGridViewRow GetRow(ObjectId objectId)
        {
            return GetRow(objectId.Handle.ToString());
        }

        public DataGridViewRow GetRow(string handle)
        {
            foreach (DataGridViewRow row in Rows)
            {
                if (row.Cells[ID].Value != null)
                {
                    if (row.Cells[ID].Value.ToString().Equals(handle))
                    {
                        return row;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Several selected cells in one row yield the same id, so duplicates are dropped. Rows
        /// with no handle give a null id and are skipped.
        /// </summary>
        public ObjectIdCollection GetSelected()
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            if (Rows.Count == 0)
            {
                return ids;
            }

            foreach (DataGridViewCell selectedCell in SelectedCells)
            {
                ObjectId id = GetId(selectedCell);
                if (!id.IsNull)
                {
                    if (!ids.Contains(id))
                        ids.Add(id);
                }
            }

            return ids;
        }

        protected ObjectId GetId(DataGridViewCell cell)
        {
            return GetId(Rows[cell.RowIndex]);
        }

        protected ObjectId GetId(DataGridViewRow row)
        {
            DataGridViewCell cell = row.Cells[ID];
            if (cell.Value == null)
                return ObjectId.Null;

            ZWObjectId zwid = new ZWObjectId(cell.Value.ToString());
            return zwid.Id;
        }

        /// <summary>
        /// If no row holds oldId, GetRow returns null and the exception from UpdateId is swallowed,
        /// so the call does nothing.
        /// </summary>
        public virtual void Replace(ObjectId oldId, ObjectId newId)
        {
            try
            {
                DataGridViewRow row = GetRow(oldId);
                UpdateId(row, newId);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Consumes Enter after committing the edit, so the key is not passed on to the grid's
        /// default handling.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter)
            {
                EndEdit();
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }
        public void Clear()
        {
            Rows.Clear();
        }
    }
}
