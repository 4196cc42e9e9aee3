/*
 * Adds license codes to the codes table and, for a code issued as an upgrade, links it to the code
 * it replaces. Each public static entry point creates its own populator with a SzansaMySQL
 * instance, runs the private steps in order and then disconnects. A code is written only after
 * Code.IsValid accepts it, and the database side refuses a code that is already stored.
 */
namespace RalbeTia
{
    using License;
    using Library;
    using System.Collections;

    public class CodePopulator
    {
        SzansaMySQL _dbserver;

        private CodePopulator()
        {
            _dbserver = new SzansaMySQL();
        }

        private void Disconnect()
        {
            _dbserver.Disconnect();
        }

        /// <summary>
        /// Validation runs before any database work, so a code rejected by Code.IsValid returns
        /// eInvalidCode without touching the table; otherwise the status comes from
        /// SzansaMySQL.Insert, which gives eError for a duplicate.
        /// </summary>
        private DBOperationStatus insert(string code)
        {
            Code newCode = new Code(code);
            if (!newCode.IsValid()) { return DBOperationStatus.eInvalidCode; }
            return (_dbserver.Insert(code));
        }


        public static DBOperationStatus Insert(string code)
        {
            CodePopulator populator = new CodePopulator();
            populator.insert(code);
            populator.Disconnect();

            return DBOperationStatus.eOk;
        }

        public static DBOperationStatus Insert(ArrayList codes)
        {
            string log = "dodane kody: ";

            CodePopulator populator = new CodePopulator();
            foreach (string code in codes)
            {
                DBOperationStatus result = populator.insert(code);
                if (result == DBOperationStatus.eOk)
                {
                    log += ",   " + code;
                }
            }

            populator.Disconnect();
            return DBOperationStatus.eOk;
        }


        /// <summary>
        /// Two writes in a fixed order: first the new code's PreviousLic is set to oldCode, and
        /// only if that succeeds is the old code's State set to Updated. The first status that is
        /// not eOk is returned.
        /// </summary>
        private DBOperationStatus markAsUpdate(string newCode, string oldCode)
        {
            DBOperationStatus ret = _dbserver.SaveUpdate(newCode, oldCode);
            
            if (ret != DBOperationStatus.eOk)
            {
                return ret;
            }
            
            ret = _dbserver.MarkAsUpdated(oldCode);
            if (ret != DBOperationStatus.eOk)
            {
                return ret;
            }

            return DBOperationStatus.eOk;
        }

        public static DBOperationStatus Insert(string newCode, string oldCode)
        {
            CodePopulator populator = new CodePopulator();
            populator.insert(newCode);
            populator.markAsUpdate(newCode,oldCode);
            populator.Disconnect();

            return DBOperationStatus.eOk;
        }

    }
}
