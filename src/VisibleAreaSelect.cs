/*
 * Select does nothing, and Selected turns ActiveView.Extents into a BBox on every call, so no
 * prompt has to come first.
 */
using Library;
using Library.UserInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;


namespace ZWLibrary
{
  public class VisibleAreaSelect : IAreaSelector
  {
    public VisibleAreaSelect()
    {

    }

    public void Select()
    {
    }

    public BBox Selected()
    {
      var extents = ActiveView.Extents;

      return extents.ToBBox();
    }
  }
}
