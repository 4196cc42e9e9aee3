/*
 * Extension methods that measure drawing entities. GeometricExtents unites the bounding boxes of a
 * set of ids, and Width and Height read the X and Y spans of a box.
 */
namespace ZWLibrary
{
    using System;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;
    using ZwSoft.ZwCAD.Geometry;

    static class ExtentsExtender
    {
        internal static Extents3d GeometricExtents(this ObjectIdCollection ids)
        {
            Editor ed = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
            try
            {
                using (Transaction t = ed.Document.TransactionManager.StartTransaction())
                {
                    // Starts as the default box; the first entity's extents replace it, and later
                    // ones grow it through AddExtents.
                    Extents3d resExt = new Extents3d();
                    foreach (ObjectId objId in ids)
                    {
                        // The direct cast throws for a non-entity id. The catch then prints the
                        // error and the method returns the default box.
                        Entity ent = (Entity)t.GetObject(objId, OpenMode.ForRead);
                        if (ent != null)
                        {
                            Extents3d entExt = ent.GeometricExtents;
                            Extents3d empty = new Extents3d();
                            if (resExt.IsEqualTo(empty))
                            {
                                resExt = entExt;
                            }
                            else
                            {
                                resExt.AddExtents(entExt);
                            }
                        }
                    }
                    t.Commit();
                    return resExt;
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            return new Extents3d();
        }

        internal static double Width(this Extents3d ext)
        {
            // For a box from (1,2) to (4,7), Width is 3 and Height is 5.
            return ext.MaxPoint.X - ext.MinPoint.X;
        }
        internal static double Height(this Extents3d ext)
        {
            return ext.MaxPoint.Y - ext.MinPoint.Y;
        }
    }
}
