/*
 * A command that reads display data for every group in the active drawing, then prints the record
 * count and how long the read took.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Runtime;
using ZWLibrary;

using ZwSoft.ZwCAD.DatabaseServices;

using Exception = System.Exception;

namespace GM
{
    public class Test_cmd
    {
        [CommandMethod( "TTest" )]
        public static void Run()
        {
            var tr = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            using ( tr )
            {
                Model.AllGroups allgr = new Model.AllGroups( tr );

                var dtnow = System.DateTime.Now;
                var data = new Services.DataReader( allgr.Ids, tr ).GetData();
                // The timed span covers both the dictionary enumeration inside Ids and GetData,
                // because Ids is evaluated after the start time is taken.
                var timeelapsed = System.DateTime.Now - dtnow;


                ZWPrinter.Print( "Odczytano: " + data.Count.ToString() + " elementów" );
                ZWPrinter.Print( "W czasie: " + timeelapsed.ToString() );

                tr.Commit();
            }
        }
    }
}
