/*
 * Queries the active drawing for groups. GetByItems finds groups through the persistent reactors
 * of the given entities, GetByItem scans the whole group dictionary for one entity, and Count
 * reports the dictionary size. Lookup errors are printed and give null, except in Count, which
 * gives 0. An extension method also appends an id array to an ObjectIdCollection.
 */
namespace ZWLibrary
{
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;

    public class Groups
    {
        public static ObjectIdCollection GetByItems(ObjectIdCollection ids)
        {
            ObjectIdCollection groupIds = new ObjectIdCollection();
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database acCurDb = doc.Database;
                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    foreach (ObjectId id in ids)
                    {
                        // Ids that are not entities are skipped by the as cast.
                        Entity ent = acTrans.GetObject(id, OpenMode.ForRead) as Entity;
                        if (ent != null)
                        {
                            // A group is found through the reactors on each member entity, so no
                            // dictionary scan is needed here. There is no check for ids already
                            // added, so a group shared by several of the given entities is added
                            // once for each of them.
                            ObjectIdCollection reactors = ent.GetPersistentReactorIds();
                            if (reactors != null)
                            {
                                foreach (ObjectId reactorId in reactors)
                                {
                                    DBObject dbobj = acTrans.GetObject(reactorId, OpenMode.ForRead);
                                    if (dbobj is Group)
                                    {
                                        groupIds.Add(dbobj.ObjectId);
                                    }
                                }
                            }

                        }
                    }
                    acTrans.Commit();

                }
                // On failure the catch returns null, not the partial list.
                return groupIds;
            }

            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            return null;
        }

        public static ObjectIdCollection GetByItem(ObjectId id)
        {
            ObjectIdCollection resGroups = new ObjectIdCollection();
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database acCurDb = doc.Database;
                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    DBDictionary grDict = (DBDictionary)acTrans.GetObject(acCurDb.GroupDictionaryId, OpenMode.ForRead);
                    // Opens every group in the dictionary and asks whether it contains id, using
                    // the Has extension.
                    foreach (DBDictionaryEntry entry in grDict)
                    {
                        ObjectId grId = entry.Value;
                        Group grObj = (Group)acTrans.GetObject(grId, OpenMode.ForRead);
                        if (grObj.Has(id))
                        {
                            resGroups.Add(grId);
                        }
                    }
                    acTrans.Commit();
                }
                return resGroups;

            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            return null;
        }

        public static int Count()
        {
            int res = 0;
            try
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                Database acCurDb = doc.Database;
                Transaction acTrans = acCurDb.TransactionManager.StartTransaction();
                using (acTrans)
                {
                    DBDictionary grDict = (DBDictionary)acTrans.GetObject(acCurDb.GroupDictionaryId, OpenMode.ForRead);
                    // Counts the dictionary entries; any error is swallowed and 0 is returned.
                    res = grDict.Count;
                    acTrans.Commit();
                }
                return res;
            }
            catch { }
            return res;
        }
    }
    public static class ObjectIdCollectionExtender
    {
        /// <summary>
        /// Adds every id in order with no duplicate check.
        /// </summary>
        public static void Add(this ObjectIdCollection coll, ObjectId[] ids)
        {
            foreach (ObjectId id in ids)
            {
                coll.Add(id);
            }
        }
    }
}
