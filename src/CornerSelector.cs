/*
 * Wraps the editor's corner prompt, which drags a rectangle from a base point, and keeps its
 * result for Selected. Only a Cancel status maps to CancelAll; any other status returns OK.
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
  public class CornerSelector
  {
    PromptCornerOptions _opts;
    protected PromptPointResult _result;

    public CornerSelector() : this("") { }

    public Point3d Selected { get => _result.Value; }

    public CornerSelector(string msg) : this(msg, Point3d.Origin) { }

    public CornerSelector(string msg, Point3d p0)
    {
      _opts = new PromptCornerOptions(msg, p0);
    }

    /// <summary>
    /// Changes the rectangle's anchor on the stored options, so it must be set before Evaluate to
    /// take effect.
    /// </summary>
    public Point3d Base { set => _opts.BasePoint = value; }

    public virtual ErrorStatus Evaluate()
    {
      var doc = Core.Application.DocumentManager.MdiActiveDocument;
      _result = doc.Editor.GetCorner(_opts);
      if (_result.Status == PromptStatus.Cancel) { return ErrorStatus.CancelAll; }
      return ErrorStatus.OK;
    }
  }
}
