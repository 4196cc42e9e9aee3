/*
 * Turns group ids into display records. GetGroups opens a transaction on the active drawing, lists
 * every group, reads each one into a record and commits. The filtered overload reuses that result
 * and keeps the records whose Name matches the wildcard filter.
 */
using System;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;

namespace GM.Services
{
    class DataReader
    {
        private ObjectIdCollection _groups;
        private Transaction _tr;


        public DataReader(
            ObjectIdCollection groups,
            Transaction tr )
        {
            _groups = groups;
            _tr = tr;
        }

        internal Model.GroupsDataToDisplay GetData()
        {
            Model.GroupsDataToDisplay dataToDisplay = new Model.GroupsDataToDisplay();
            foreach ( ObjectId id in _groups )
            {
                // Each id is opened in the caller's transaction, so that transaction must stay
                // open until GetData returns.
                dataToDisplay.Add( new Model.GroupDataToDisplay( id, _tr ) );
            }

            return dataToDisplay;
        }

        public static Model.GroupsDataToDisplay GetGroups()
        {

            try
            {
                var tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
                using ( tr )
                {
                    Model.AllGroups allgr = new Model.AllGroups( tr );
                    var data = new Services.DataReader( allgr.Ids, tr ).GetData();
                    tr.Commit();


                    return data;
                }
            }
            catch( System.Exception )
            {
                // Any failure while reading yields an empty list, so the grid shows no groups
                // instead of an error.
                return new Model.GroupsDataToDisplay();
            }
        }

        public static Model.GroupsDataToDisplay GetGroups( string filter )
        {
            var data = GetGroups();
            return new Model.GroupsDataToDisplay( data.FindAll( n => QUATEZO.stringExtender.WCMatch( n.Name, filter ) ) );

        }
    }
}
