/*
 * Extension methods that change an existing group through its database object, each in its own
 * transaction on the active drawing. Explode dissolves a group by removing its group-dictionary
 * entry and erasing it, leaving the member entities in place. Exclude drops chosen members, while
 * Rename, SetDescription and SetSelectable set one property each. Apart from Has, which reads the
 * passed object's members directly, the methods use the passed Group only for its id and name and
 * make the change on the object opened for write.
 */
namespace ZWLibrary
{
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;

    public static class GroupExpander
    {
        public static void Explode(this Group group)
        {
            if (group == null)
            {
                return;
            }
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;
            Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
            using (acTrans)
            {
                try
                {
                    // Both the dictionary and the group are opened for write before anything
                    // changes. On a failure the error is printed and the transaction is disposed
                    // without Commit, so nothing is applied.
                    DBDictionary gd = (DBDictionary)acTrans.GetObject(acCurDb.GroupDictionaryId, OpenMode.ForWrite);
                    Group gr = (Group)acTrans.GetObject(group.ObjectId, OpenMode.ForWrite);
                    // The entry is removed under the group's current name, so that name must still
                    // match its dictionary key.
                    gd.Remove(group.Name);
                    gr.Erase();
                    acTrans.Commit();
                    return;

                }
                catch (System.Exception ex)
                {
                    ZWPrinter.Print(ex);
                    return;
                }
            }
        }
        public static bool Has(this Group group, ObjectId id)
        {
            // Reads the member ids on every call, so using this inside a loop re-reads the full
            // member list each time.
            ObjectIdCollection ids = new ObjectIdCollection(group.GetAllEntityIds());
            return ids.Contains(id);
        }
        public static void Exclude(this Group group, ObjectIdCollection ids)
        {
            if (ids == null)
            {
                return;
            }
            if (group == null)
            {
                return;
            }
            Transaction acTrans = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (acTrans)
            {
                try
                {
                    Group gr = (Group)acTrans.GetObject(group.ObjectId, OpenMode.ForWrite);
                    foreach (ObjectId id in ids)
                    {
                        // Only ids already in the group are removed; the others are skipped.
                        if (gr.Has(id))
                        {
                            gr.Remove(id);
                        }
                    }
                    acTrans.Commit();
                    return;

                }
                catch (System.Exception ex)
                {
                    ZWPrinter.Print(ex);
                    return;
                }
            }
        }

        /// <summary>
        /// Takes any object, uses its text and drops leading asterisks before validating, so "*A3"
        /// is checked as "A3". Null or a name the validator rejects gives false.
        /// </summary>
        internal static bool NameIsValid(object p)
        {
            try
            {
                if (p == null)
                {
                    return false;
                }
                string name = p.ToString();
                name = name.TrimStart('*');
                SymbolUtilityServices.ValidateSymbolName(name, false);
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        internal static void Rename(this Group gr, string newName)
        {
            Transaction acTrans = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (acTrans)
            {
                // openErased is false here. A null result commits the empty transaction and
                // returns without a change.
                DBObject dbObj = acTrans.GetObject(gr.ObjectId,
                                                   OpenMode.ForWrite, false);
                if (dbObj == null)
                {
                    acTrans.Commit();
                    return;
                }

                Group sel = (Group)dbObj;
                sel.Name = newName;
                acTrans.Commit();
            }
        }

        internal static void SetDescription(this Group gr, string newDescription)
        {
            Transaction acTrans = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (acTrans)
            {
                // Same open-and-check pattern as Rename; only Description changes.
                DBObject dbObj = acTrans.GetObject(gr.ObjectId,
                                                   OpenMode.ForWrite, false);
                if (dbObj == null)
                {
                    acTrans.Commit();
                    return;
                }

                Group sel = (Group)dbObj;
                sel.Description = newDescription;
                acTrans.Commit();
            }
        }

        internal static void SetSelectable(this Group gr, bool selectable)
        {
            Transaction acTrans = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using (acTrans)
            {
                 // Same open-and-check pattern as Rename; only Selectable changes.
                 DBObject dbObj = acTrans.GetObject(gr.ObjectId,
                                                   OpenMode.ForWrite, false);
                if (dbObj == null)
                {
                    acTrans.Commit();
                    return;
                }

                Group sel = (Group)dbObj;
                sel.Selectable = selectable;
                acTrans.Commit();
            }
        }
    }
}
