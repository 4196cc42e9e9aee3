/*
 * Changes the current view in the active drawing. Objects zooms to the combined geometric extents
 * of a set of ids. Groups gathers the entity ids of every given group and passes them to Objects.
 * Extents converts world extents into eye coordinates and sets the view's width, height and centre
 * from them. Scale queues a ZOOM Scale command string, and ByWindow fits the view to two corner
 * points, a centre point or the drawing extents.
 */
namespace ZWLibrary
{
    using System;

    using ZwSoft.ZwCAD.Geometry;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.EditorInput;
    using ZwSoft.ZwCAD.Internal;

    class Zoom
    {
        internal static void Objects(ObjectIdCollection ids)
        {
            // An empty set, including groups with no entities, returns with the view unchanged.
            if (ids.Count == 0) return;

            var ext = ids.GeometricExtents();

            Extents(ext);
        }

        internal static void Groups(ObjectIdCollection groups)
        {
            var ids = new ObjectIdCollection();
            foreach (ObjectId group in groups)
            {
                var gObjects = GroupFactory.Get(group).GetAllEntityIds();
                ids.Add(gObjects);
            }

            Objects(ids);
        }

        internal static void Extents(Extents3d ext)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;

            using (ViewTableRecord view = ed.GetCurrentView())
            {
                // Extents are measured in the view plane. Example: in a plan view with target at
                // origin and no twist, the transform is identity, so extents (0,0)-(10,4) give
                // width 10, height 4 and centre (5,2).
                ext.TransformBy(view.WorldToEye());
                view.Width = ext.MaxPoint.X - ext.MinPoint.X;
                view.Height = ext.MaxPoint.Y - ext.MinPoint.Y;
                view.CenterPoint = new Point2d(
                    (ext.MaxPoint.X + ext.MinPoint.X) / 2,
                    (ext.MaxPoint.Y + ext.MinPoint.Y) / 2);

                ed.SetCurrentView(view);
            }
        }

        internal static void Scale(double factor)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;

            CmdEcho mem = new CmdEcho();

            // The decimal separator is fixed to "." and grouping is removed whatever the user's
            // culture. Example: factor 2.5 gives "_ZOOM _S 2.5x " instead of "2,5x" under a comma
            // culture.
            var ni = new System.Globalization.NumberFormatInfo();
            ni.NumberDecimalSeparator = ".";
            ni.NumberDecimalDigits = new ZWVariable("LUPREC").GetAsInt();
            ni.NumberGroupSeparator = "";

            string Command = "_ZOOM _S " + factor.ToString(ni) + "x ";

            // SendStringToExecute only queues the command; the zoom happens after the current code
            // returns to the editor.
            doc.SendStringToExecute(Command, true, false, true);
        }

        static void ByWindow(
            Point3d pMin, 
            Point3d pMax,
            Point3d pCenter, 
            double dFactor)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Int32 vport = Convert.ToInt32(Application.GetSystemVariable("CVPORT"));

            // When both corners are the origin, the window defaults to the model extents in model
            // space, to the paper extents in paper space with CVPORT 1, and to the model extents
            // inside another viewport.
            if (db.TileMode == true)
            {
                if (pMin.Equals(new Point3d()) == true && pMax.Equals(new Point3d()) == true)
                {
                    pMin = db.Extmin;
                    pMax = db.Extmax;
                }
            }
            else
            {
                if (vport == 1)
                {
                    if (pMin.Equals(new Point3d()) == true && pMax.Equals(new Point3d()) == true)
                    {
                        pMin = db.Pextmin;
                        pMax = db.Pextmax;
                    }
                }
                else
                {
                    if (pMin.Equals(new Point3d()) == true && pMax.Equals(new Point3d()) == true)
                    {
                        pMin = db.Extmin;
                        pMax = db.Extmax;
                    }
                }
            }

            using (Transaction tran = db.TransactionManager.StartTransaction())
            {
                using (ViewTableRecord view = doc.Editor.GetCurrentView())
                {
                    // Get the WCS -> DCS transformation matrix
                    Matrix3d matWCS2DCS;
                    matWCS2DCS  = Matrix3d.PlaneToWorld(view.ViewDirection);
                    matWCS2DCS  = Matrix3d.Displacement(view.Target - Point3d.Origin) * matWCS2DCS;
                    matWCS2DCS  = Matrix3d.Rotation(-view.ViewTwist, view.ViewDirection, view.Target) * matWCS2DCS;

                    // Calc new window corners if pCenter is not Origin
                    Double rWidth;
                    Double rHeight;
                    Point2d pNewCentPt;
                    // A non-origin centre replaces both corners with a window the size of the
                    // current view centred there.
                    if (pCenter.DistanceTo(Point3d.Origin) != 0)
                    {
                        pMin = new Point3d(pCenter.X - (view.Width / 2), pCenter.Y - (view.Height / 2), 0);
                        pMax = new Point3d((view.Width / 2) + pCenter.X, (view.Height / 2) + pCenter.Y, 0);
                    }

                    Extents3d maxExtents;
                    // A temporary line's bounds put the two corners into min/max order. Example:
                    // pMin (10,5) and pMax (2,8) give extents (2,5)-(10,8).
                    using (var line = new Line(pMin, pMax))
                    {
                        maxExtents = new Extents3d(
                            line.Bounds.Value.MinPoint,
                            line.Bounds.Value.MaxPoint);
                    }

                    // Get the view aspect ratio
                    Double rAspect = view.Width / view.Height;

                    // The product built above matches ViewExtender.EyeToWorld, so its inverse maps
                    // world points into display coordinates for the extents and the centre.
                    matWCS2DCS = matWCS2DCS.Inverse();
                    maxExtents.TransformBy(matWCS2DCS);
                    if (pCenter.DistanceTo(Point3d.Origin) != 0)
                    {
                        rWidth = view.Width;
                        rHeight = view.Height;
                        // The centre is given in world coordinates and converted to display
                        // coordinates, whatever the factor.
                        pCenter = pCenter.TransformBy(matWCS2DCS);
                        pNewCentPt = new Point2d(pCenter.X, pCenter.Y);
                    }
                    else
                    {
                        rWidth = maxExtents.MaxPoint.X - maxExtents.MinPoint.X;
                        rHeight = maxExtents.MaxPoint.Y - maxExtents.MinPoint.Y;
                        pNewCentPt = new Point2d(
                            ((maxExtents.MaxPoint.X) + (maxExtents.MinPoint.X)) * 0.5,
                            ((maxExtents.MaxPoint.Y) + (maxExtents.MinPoint.Y)) * 0.5);
                    }

                    // Check if the new width fits in current window
                    // And adjust view size and scale factor accordingly
                    if (rWidth > (rHeight * rAspect)) rHeight = rWidth / rAspect;

                    // If a scale factor is available then apply
                    if (dFactor != 0.0)
                    {
                        view.Height = rHeight * dFactor;
                        view.Width = rWidth * dFactor;
                    }

                    // Set the center of the view
                    view.CenterPoint = pNewCentPt;

                    // Set the current view to the new view object
                    doc.Editor.SetCurrentView(view);
                }
                tran.Commit();

            }
        }
    }
}
