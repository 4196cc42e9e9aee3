/*
 * Extension methods for view matrices. EyeToWorld maps eye coordinates to world by placing the
 * view plane along the view direction, shifting it to the target and rotating by the negative
 * twist about the direction. WorldToEye inverts that matrix.
 */
namespace ZWLibrary 
{
    using System;

    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.Geometry;
    using ZwSoft.ZwCAD.ApplicationServices;

    public static class ViewExtender
    {
        public static Matrix3d EyeToWorld(this ViewTableRecord view)
        {
            // WorldToEye goes through this method, so a null view throws ArgumentNullException
            // from either one.
            if (view == null) throw new ArgumentNullException("view");
            return 
                Matrix3d.Rotation(-view.ViewTwist, view.ViewDirection, view.Target) *
                Matrix3d.Displacement(view.Target - Point3d.Origin) *
                Matrix3d.PlaneToWorld(view.ViewDirection);
        }

        public static Matrix3d WorldToEye(this ViewTableRecord view)
        {
            return view.EyeToWorld().Inverse();
        }
    }
}
