/*
 * Asks for a first point and then for an opposite corner dragged from it, and stores the rectangle
 * spanned by the two as the BBox that Selected returns. If either prompt is cancelled, Select logs
 * this and returns early, leaving _result unchanged (null on a fresh instance).
 */
using Library;
using Library.UserInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;


namespace ZWLibrary
{
  public class ByUserAreaSelect : IAreaSelector
  {
    private Logger _log;
    private string _prompt1;
    private string _prompt2;
    private BBox _result;

    public ByUserAreaSelect(string prompt1, string prompt2, ref Logger log)
    {
      _prompt1 = prompt1;
      _prompt2 = prompt2;
      _log = log;
      _result = null;
    }
    public BBox Selected()
    {
      return _result;
    }

    public void Select()
    {
      var ps1 = new PointSelector(_prompt1);
      if (ps1.Evaluate() != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
      {
        Log("Point not selected!");
        return;
      }
      Log($"Point selected: {ps1.Selected.ToString()}");

      var ps = new CornerSelector(_prompt2, ps1.Selected);
      if (ps.Evaluate() != ZwSoft.ZwCAD.Runtime.ErrorStatus.OK)
      {
        Log("Point not selected!");
        return;
      }
      Log($"Point selected: {ps.Selected.ToString()}");

      // The extents start as the single first point and grow to take in the corner, so the box
      // comes out the same whichever way the user drags.
      var extents = new Extents3d(ps1.Selected, ps1.Selected);
      extents.AddPoint(ps.Selected);

      _result = extents.ToBBox();
    }

    private void Log(string msg)
    {
      if (_log == null) { return; }
      _log.Print(msg);
    }
  }
}
