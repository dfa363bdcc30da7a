/*
 * Prompts in the active document again and again until the user picks a curve or cancels,
 * returning OK or CancelAll; PickedPoint and Selected then read the stored result.
 */
using Library;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;

namespace ZWLibrary
{
  public class CurveSelector
  {
    PromptEntityResult _res;
    PromptEntityOptions _opt;

    public CurveSelector(string prompt, string rejectedMessage)
    {
      _opt = new PromptEntityOptions(prompt);
      _opt.SetRejectMessage(rejectedMessage);
      // Exact match is false, so any type derived from Curve, such as lines, arcs or polylines, is
      // accepted.
      _opt.AddAllowedClass(typeof(Curve), false);
    }

    public ErrorStatus Evaluate()
    {
      while (true)
      {
        var doc = Core.Application.DocumentManager.MdiActiveDocument;
        _res = doc.Editor.GetEntity(_opt);

        if (_res.Status == PromptStatus.OK) { break; }
        if (_res.Status == PromptStatus.Cancel) { return ErrorStatus.CancelAll; }
      }

      return ErrorStatus.OK;
    }

    public Point3d PickedPoint { get => _res.PickedPoint; }
    public ObjectId Selected { get => _res.ObjectId; }
  }
}
