/*
 * Creates and looks up groups in the active drawing's group dictionary. Create makes a group from
 * the given ids under a generated name and registers it. Get opens an existing group by id and
 * returns null on failure.
 */
namespace ZWLibrary
{
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;

    public class GroupFactory
    {
        public static Group Create(ObjectIdCollection items)
        {
            Database acCurDb = Application.DocumentManager.MdiActiveDocument.Database;
            Transaction trans = acCurDb.TransactionManager.StartTransaction();
            using (trans)
            {
                Group acGroup = new Group();
                // An empty collection still yields a group, just one with no members.
                if (items.Count > 0)
                {
                    acGroup.Append(items);
                }
                DBDictionary gDict = (DBDictionary)trans.GetObject(acCurDb.GroupDictionaryId, OpenMode.ForWrite);
                // The name is chosen before SetAt so the dictionary key and the group's Name
                // agree.
                string gName = getEmptyName(gDict);
                acGroup.Name = gName;
                gDict.SetAt(gName, acGroup);
                trans.AddNewlyCreatedDBObject(acGroup, true);
                trans.Commit();
                return acGroup;
            }
        }

        public static Group Get(ObjectId groupId)
        {
            try
            {
                Transaction trans = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
                using (trans)
                {


                    Group gr = (Group)trans.GetObject(groupId, OpenMode.ForRead, false);
                    trans.Commit();
                    return gr;
                }
            }
            catch (System.Exception ex)
            {
                // An erased group and any other error both give null.
                if (ex.Message.Equals("eWasErased"))
                {
                    return null;
                }
            }
            return null;
        }
     

        #region Services
        
        /// <summary>
        /// Starts counting at the dictionary size and steps up until the name is free. With 3
        /// groups and "*A3" taken, "*A4" is returned.
        /// </summary>
        private static string getEmptyName(DBDictionary gd)
        {
            int i = gd.Count;
            while (true)
            {
                if (gd.Contains("*A" + i.ToString()))
                {
                    i += 1;
                    continue;
                }
                break;
            }
            return "*A" + i.ToString();
        }

        #endregion
    }
}
