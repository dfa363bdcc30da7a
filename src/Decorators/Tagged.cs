/*
 * Marks database objects with a text tag stored as extended data under one application name, and
 * tests for such a tag. Mark builds a buffer holding the application name and then the tag, and
 * passes it to XData.Save with the transaction given at construction. IsMarked reads that
 * application's data back through XData.Get and scans its text entries.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;

namespace ZWLibrary.Decorators
{
    public class Tagged
    {
        private string _appname;
        private Transaction _tr;

        public Tagged(string appname, Transaction tr)
        {
            _appname = appname;
            _tr = tr;
        }

        public ErrorStatus Mark(DBObject dBObject, string tag)
        {
            if (dBObject == null) return ErrorStatus.NullEntityPointer;

            var rb = new ResultBuffer();
            rb.Add(new TypedValue(Convert.ToInt32(DxfCode.ExtendedDataRegAppName), _appname));
            rb.Add(new TypedValue(Convert.ToInt32(DxfCode.ExtendedDataAsciiString), tag));
            return XData.Save(dBObject, rb, _appname, _tr);
        }

        public bool IsMarked(DBObject dBObject, string tag)
        {
            if (dBObject == null) return false;

            var rb = XData.Get(dBObject, _appname);
            if (rb == null) return false;

            foreach (TypedValue tv in rb)
            {
                if (tv.TypeCode == Convert.ToInt32(DxfCode.ExtendedDataAsciiString))
                {
                    // The comparison ignores case under the invariant culture, so "Done" matches
                    // "DONE", and any text entry in the data can match.
                    if (tv.Value != null && String.Compare(tv.Value.ToString(), tag, StringComparison.InvariantCultureIgnoreCase) == 0)
                        return true;
                }
            }
            return false;
        }
    }
}
