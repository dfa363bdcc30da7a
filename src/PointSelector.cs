/*
 * Wraps the editor's point prompt for the active document and keeps its result for Selected;
 * Evaluate maps only a cancelled prompt to CancelAll.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;
using Library;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;


namespace ZWLibrary
{
  public class PointSelector
  {
    PromptPointResult _result;
    PromptPointOptions _opts;

    public Point3d Selected { get => _result.Value; }

    public PointSelector(string msg)
    {
      _opts = new PromptPointOptions(msg);
    }

    /// <summary>
    /// With a base point, a rubber-band line is drawn from p0, and AllowNone lets Enter end the
    /// prompt, which Evaluate also reports as OK.
    /// </summary>
    public PointSelector(string msg, Point3d p0)
    {
      _opts = new PromptPointOptions(msg);
      _opts.BasePoint = p0;
      _opts.UseBasePoint = true;
      _opts.AllowNone = true;
    }

    public PointSelector(PromptPointOptions opts)
    {
      _opts = opts;
    }
    public ErrorStatus Evaluate()
    {
      var doc = Core.Application.DocumentManager.MdiActiveDocument;
      _result = doc.Editor.GetPoint(_opts);
      if (_result.Status == PromptStatus.Cancel) { return ErrorStatus.CancelAll; }
      return ErrorStatus.OK;
    }
  }
}
