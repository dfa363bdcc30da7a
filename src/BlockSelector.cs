/*
 * Prompts the user in the active document to pick a block reference and keeps the result, so
 * PickedPoint and Selected can be read after Evaluate returns. A cancel is turned into a
 * UserBreakError exception, and any other failed pick asks again.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Runtime;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary
{
  public class BlockSelector
  {
    PromptEntityResult _res;
    PromptEntityOptions _opt;

    public BlockSelector(string prompt, string rejectedMessage)
    {
      _opt = new PromptEntityOptions(prompt);
      _opt.SetRejectMessage(rejectedMessage);
      // Exact match is true, so only BlockReference itself is accepted, not types derived from it.
      _opt.AddAllowedClass(typeof(BlockReference), true);
    }

    public void Evaluate()
    {
      while (true)
      {
        var doc = Core.Application.DocumentManager.MdiActiveDocument;
        _res = doc.Editor.GetEntity(_opt);

        if (_res.Status == PromptStatus.OK) { break; }
        if (_res.Status == PromptStatus.Cancel) { throw new UserBreakError(); }
      }
    }

    public Point3d PickedPoint { get => _res.PickedPoint; }
    public ObjectId Selected { get => _res.ObjectId; }
  }
}
