/*
 * Collects the object ids of every entry in the active drawing's group dictionary, reading through
 * a transaction the caller supplies.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

using Exception = System.Exception;
using ZwSoft.ZwCAD.EditorInput;

using ZWLibrary;

using GM.Model;
using Library;

namespace GM.Model
{
    public class AllGroups
    {
        private Transaction tr;

        public AllGroups( Transaction tr )
        {
            this.tr = tr;
        }

        /// <summary>
        /// Builds a new collection on each read, and an empty dictionary gives an empty collection.
        /// The transaction must still be open.
        /// </summary>
        public ObjectIdCollection Ids
        {
            get
            {
                Database db = Application.DocumentManager.MdiActiveDocument.Database;
                ObjectIdCollection coll = new ObjectIdCollection();

                foreach ( DBDictionaryEntry entry in
                                              ( DBDictionary )tr.GetObject( db.GroupDictionaryId, OpenMode.ForRead ) )
                {
                    ObjectId id = entry.Value;
                    coll.Add( id );
                }

                return coll;
            }
        }
    }
}
