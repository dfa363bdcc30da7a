/*
 * Builds the matrices between a view's eye coordinates and world coordinates; WorldToEye is simply
 * the inverse of EyeToWorld.
 */
using System;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.GraphicsInterface;

namespace ZWLibrary
{
    public static class ViewExtender
    {
        public static ZwSoft.ZwCAD.Geometry.Matrix3d EyeToWorld(this ZwSoft.ZwCAD.DatabaseServices.ViewTableRecord view)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            // Applied right to left: align the plane with the view direction, move its origin to
            // the target, then rotate by minus the twist about the view direction through the
            // target.
            return Matrix3d.Rotation(-view.ViewTwist, view.ViewDirection, view.Target) *
                   Matrix3d.Displacement(view.Target - Point3d.Origin) *
                   Matrix3d.PlaneToWorld(view.ViewDirection);
        }

        public static ZwSoft.ZwCAD.Geometry.Matrix3d WorldToEye(this ZwSoft.ZwCAD.DatabaseServices.ViewTableRecord view)
        {
            return view.EyeToWorld().Inverse();
        }
    }
}
