/*
 * Returns the first name made of the prefix plus a counter from 1 that is not yet in the working
 * database's block table; with prefix "Tmp" and Tmp1 and Tmp2 taken, it returns Tmp3.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Core = ZwSoft.ZwCAD.Internal;

namespace ZWLibrary
{
  public class BlockUniqueNameGenerator : INameGenerator
  {
    private string _prefix;

    public BlockUniqueNameGenerator(string prefix)
    {
      _prefix = prefix;
    }
    public string GetName(Transaction tr)
    {
      var db = HostApplicationServices.WorkingDatabase;
      var block = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
      int curIndex = 1;
      while (true)
      {
        var name = _prefix + curIndex.ToString(); ;
        if (!block.Has(name)) { return name; }
        curIndex++;
      }
    }
  }
}
