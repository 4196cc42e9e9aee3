/*
 * Wraps one block reference id and acts on it in the active drawing, each action in its own
 * transaction. Explode copies the reference's exploded pieces into the current space and hands
 * back their new ids. Erase deletes the reference itself, so calling Explode and then Erase
 * replaces a block with its loose parts.
 */
namespace ZWLibrary
{
    using ZwSoft.ZwCAD.EditorInput;
    using ZwSoft.ZwCAD.ApplicationServices;
    using ZwSoft.ZwCAD.DatabaseServices;

    internal class Block
    {
        private ObjectId _id;

        public Block(ObjectId id)
        {
            _id = id;
        }


        /// <summary>
        /// A null or otherwise invalid id gives false; Erase uses this to return early instead of
        /// opening the id.
        /// </summary>
        internal bool IsInitialized()
        {
            if (!_id.IsValid)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exploding a block reference only produces new in-memory objects. Each must be appended
        /// to the current space and registered with the transaction before it has a database id,
        /// which is why the id is read after AddNewlyCreatedDBObject. The reference itself is left
        /// in place.
        /// </summary>
        internal void Explode(out ObjectIdCollection items)
        {
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Transaction tr = db.TransactionManager.StartTransaction();
            using (tr)
            {
                // items is set before the lookup, so the caller gets an empty collection when no
                // reference is opened.
                items = new ObjectIdCollection();
                BlockTableRecord btrWork = tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
                BlockReference br = (BlockReference)tr.GetObject(_id, OpenMode.ForRead, false);
                if (br != null)
                {
                    using (DBObjectCollection collection = new DBObjectCollection())
                    {
                        br.Explode(collection);
                        foreach (DBObject acDbObj in collection)
                        {
                            Entity newEnt = acDbObj as Entity;
                            btrWork.AppendEntity(newEnt);
                            tr.AddNewlyCreatedDBObject(acDbObj, true);
                            items.Add(acDbObj.ObjectId);
                        }
                    }
                }
                tr.Commit();
            }
        }

        internal void Erase()
        {
            if (!IsInitialized())
            {
                return;
            }
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            Transaction tr = db.TransactionManager.StartTransaction();
            using (tr)
            {
                BlockReference br = (BlockReference)tr.GetObject(_id, OpenMode.ForWrite, false);
                if (br != null)
                {
                    br.Erase();
                }
                tr.Commit();
            }
        }
    }
}
