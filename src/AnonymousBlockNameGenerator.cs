using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Core = ZwSoft.ZwCAD.Internal;

namespace ZWLibrary
{
  /// <summary>
  /// Generate anonymous name for the new temporary block
  /// </summary>
  public class AnonymousBlockNameGenerator : INameGenerator
  {
    public string GetName(Transaction tr)
    {
      // The database completes "*U" to a unique anonymous name when the block is added.
      return "*U";
    }
  }
}
