/*
 * Stores long strings under a key in an object's extension dictionary as an Xrecord of Text
 * entries, all inside the caller's transaction. Append splits the value with Split into pieces of
 * at most 45000 characters and appends them to the key's record, creating the dictionary and the
 * record when missing. Read returns the stored entries as strings in order, and Has reports
 * whether the key holds data.
 */
namespace ZWLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.Runtime;

    public class XRecord
    {
        // https://autocad.org/forum/index.php?topic=8233.0
        public static IEnumerable<string> Split(string str, int chunkSize)
        {
            List<string> result = new List<string>();

            // Each piece is chunkSize long except the last, which is cut to the remainder; e.g.
            // 100000 characters at 45000 give 45000, 45000 and 10000. An empty string gives no
            // pieces.
            for (var i = 0; i < str.Length; i += chunkSize)
            {
                if (i + chunkSize > str.Length)
                {
                    chunkSize = str.Length - i;
                }

                result.Add(str.Substring(i, chunkSize));
            }

            return result;
        }

        public static void Append(DBObject store, string key, string v, Transaction tr)
        {
            var t = store.ExtensionDictionary;
            if (store.ExtensionDictionary == ObjectId.Null)
            {
                store.CreateExtensionDictionary();
            }

            // Values longer than 45000 characters are stored as several consecutive Text entries.
            var chunks = Split(v, 45000);

            using (DBDictionary dict =
                    (DBDictionary)tr.GetObject(store.ExtensionDictionary,
                        OpenMode.ForWrite, false))
            {
                Xrecord xRecord;
                if (!dict.Contains(key))
                {
                    // A new record starts empty, so Read returns only the appended pieces.
                    ResultBuffer res = new ResultBuffer();
                    xRecord = new Xrecord();
                    xRecord.Data = res;
                    dict.SetAt(key, xRecord);
                    tr.AddNewlyCreatedDBObject(xRecord, true);
                    res.Dispose();
                }

                // Whether it was just created or already present, the record is reopened for write
                // through its dictionary entry.
                xRecord = tr.GetObject(dict.GetAt(key), OpenMode.ForWrite) as Xrecord;
                var old = xRecord.Data ?? new ResultBuffer();

                chunks.ToList().ForEach(s =>
                {
                    // New pieces go after existing entries, so Append adds to what the key holds;
                    // appending "ab" and then "cd" makes Read return ["ab", "cd"].
                    old.Add(new TypedValue((int)DxfCode.Text, s));
                });

                xRecord.Data = old;
                xRecord.Dispose();
            }
        }

        /// <summary>
        /// True only when the key's Xrecord exists and has data; a missing extension dictionary,
        /// key or data gives false.
        /// </summary>
        public static bool Has(DBObject store, string key, Transaction tr)
        {
            ObjectId extensionDictionId = store.ExtensionDictionary;
            if (extensionDictionId == ObjectId.Null)
            {
                return false;
            }
            else
            {
                DBDictionary dict =
                        (DBDictionary)tr.GetObject(extensionDictionId,
                            OpenMode.ForRead, false) as DBDictionary;

                if (dict == null)
                {
                    return false;
                }

                if (!dict.Contains(key))
                {
                    return false;
                }

                var resultBuff = (tr.GetObject(dict.GetAt(key), OpenMode.ForRead) as Xrecord).Data;

                if (resultBuff == null)
                {
                    return false;
                }
                resultBuff.Dispose();
            }

            return true;
        }

        /// <summary>
        /// The list is always created, so a missing dictionary, key or data gives an empty list
        /// rather than null.
        /// </summary>
        public static void Read(DBObject store, string key, Transaction tr, out List<string> result)
        {
            result = new List<string>();

            ObjectId extensionDictionId = store.ExtensionDictionary;
            if (extensionDictionId == ObjectId.Null)
            {
                return;
            }
            else
            {
                DBDictionary dict =
                    (DBDictionary)tr.GetObject(extensionDictionId, OpenMode.ForRead, false) as DBDictionary;

                if (dict == null)
                {
                    return;
                }

                if (!dict.Contains(key))
                {
                    return;
                }

                var resultBuff = (tr.GetObject(dict.GetAt(key), OpenMode.ForRead) as Xrecord).Data;

                if (resultBuff == null)
                {
                    return;
                }

                var iter = resultBuff.GetEnumerator();

                while (iter.MoveNext())
                {
                    // Each entry's value is turned into a string in stored order, so joining the
                    // results restores the appended text.
                    result.Add(iter.Current.Value.ToString());
                }
                resultBuff.Dispose();
            }
        }
    }
}
