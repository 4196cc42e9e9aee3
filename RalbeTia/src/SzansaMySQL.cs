/*
 * Wraps a MySQL connection to the codes database and offers one method per license operation:
 * lookup, search, activation, return, reset, lock, insert, and updates to the PreviousLic, state
 * and host fields. Reads build DBRecord objects from the codes table. Writes go through evaluate,
 * which opens the connection when needed, runs the command and closes it again. Most writes first
 * add a row to the log table through the same path. Database errors are shown in message boxes
 * rather than thrown, except in FindTheCode, which also rethrows.
 */
using System;
using System.Collections.Generic;

namespace RalbeTia
{
    using MySql.Data.MySqlClient;
    using System.Windows.Forms;
    using Library;
    using License;

    public class SzansaMySQL : DataBase
    {
        /// <summary>
        /// One connection per instance. The query methods open it when needed and close it
        /// afterwards, so one object can serve several operations in a row.
        /// </summary>
        protected MySqlConnection connection;

        public SzansaMySQL()
        {
            // Initialize is overridable, so a subclass such as TestDB supplies its own connection
            // settings through this call.
            Initialize();
        }

        protected override void Initialize()
        {
            MySqlConnectionStringBuilder CONBuilder = new MySqlConnectionStringBuilder();

            // The server name comes from the RALBETIA_DB_SERVER environment variable when it is
            // set; otherwise a fixed default is used.
            CONBuilder.Server = Environment.GetEnvironmentVariable("RALBETIA_DB_SERVER") ?? "203.0.113.10";
            CONBuilder.Port = 3306;
            CONBuilder.Database = "admin_codes_db";
            CONBuilder.UserID = "admin_user";
            CONBuilder.Password = "<password>";
            CONBuilder.CharacterSet = "utf8";
            // ConvertZeroDateTime makes the provider return DateTime.MinValue for zero dates
            // instead of failing. That value equals the default(DateTime) that the rest of the
            // code treats as never activated.
            CONBuilder.ConvertZeroDateTime = true;

            connection = new MySqlConnection(CONBuilder.ToString());
        }

        public override DataBase.ConectionStatus Connect()
        {
            try
            {
                this.connection.Open();
                return DataBase.ConectionStatus.eOk;
            }
            catch (MySqlException ms)
            {
                MessageBox.Show(ms.Message);

                // Known server error numbers map to ConectionStatus values. Number 0 also shows a
                // generic message, and any number not listed returns eUnexpectedError.
                switch (ms.Number)
                {
                    case 0: { MessageBox.Show("Cannot connect to server.  Contact administrator"); return DataBase.ConectionStatus.eFailedToConnect; }
                    case 1042: return DataBase.ConectionStatus.eServerNotRuning;
                    case 1044: return DataBase.ConectionStatus.eNoPermision;
                    case 1045: return DataBase.ConectionStatus.eAutorizationFailed;
                    case 1049: return DataBase.ConectionStatus.eNoSuchDataBase ;
                }

              Console.WriteLine(ms.Message);
              return DataBase.ConectionStatus.eUnexpectedError;
                
            }
        }

        public override bool Disconnect()
        {
            try
            {
                this.connection.Close();
                return true;
            }
            catch (MySqlException ms)
            {
                MessageBox.Show(ms.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns an empty DBRecord (IsInitialized is false) when no row matches, and null when a
        /// MySqlException occurs before the reader is created. If several rows matched, the last
        /// one read would be returned.
        /// </summary>
        public DBRecord AskForCode(string code)
        {
            DBRecord record = null;
            try
            {
                // The connection is opened only if it is not already open, so a connection left
                // open by another call is reused rather than opened twice.
                if (connection.State != System.Data.ConnectionState.Open)
                {
                    connection.Open();
                }

                string query = "SELECT * FROM codes WHERE Code=?Code";
                MySqlCommand cmd = new MySqlCommand(query, connection);
                cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;

                MySqlDataReader dataReader = cmd.ExecuteReader();
                record = new DBRecord();
                while (dataReader.Read())
                {
                    string recodedCode = dataReader["Code"].ToString();
                    string recodedPCID = dataReader["PCID"].ToString();
                    string recodedState = dataReader["State"].ToString();
                    string recodedPrev = dataReader["PreviousLic"].ToString();
                    string recodedHost = dataReader["HostName"].ToString();
                    string recodedHostHash = dataReader["HostHash"].ToString();
                    
                    DateTime recodedStartDate;
                    // A null at ordinal 3 leaves the start date as default(DateTime), which
                    // HaveBeedActivatedBefore and the evaluators read as never activated;
                    // otherwise Start_Date is read by name.
                    if (dataReader.IsDBNull(3))
                        recodedStartDate = new DateTime();
                    else
                        recodedStartDate = dataReader.GetDateTime("Start_Date");

                    record = new DBRecord(recodedCode, recodedState, recodedPCID, recodedStartDate, recodedPrev);
                    record.Host = recodedHost;
                    record.HostHash = recodedHostHash;
                    }
            }
            catch (MySqlException ms)
            {
                MessageBox.Show(ms.Message);
            }
            finally 
            { 
                  // Closing the connection also ends the open reader, which must be gone before
                  // another command can run on this connection.
                  connection.Close();
            }

            return record; //tu moze byc null
        }

        /// <summary>
        /// Binds the code to PCID and marks it Active. Start_Date is written only on the first
        /// activation, as a TimeStamp string of the current UTC time. A code that was activated
        /// before keeps its original start, which DBCodeCheck uses to work out expiry.
        /// </summary>
        public DBOperationStatus Activate(string code, string PCID)
        {
            DBRecord before = AskForCode(code);
            string query = "UPDATE `codes`  SET `PCID` = ?PCID,`State` = 'Active'";
            bool setStartDate = !before.HaveBeedActivatedBefore();
            if (setStartDate)
            {
                query += ",`Start_Date` = ?StartDate";
            }
            query += " WHERE `codes`.`Code` = ?Code";
                      

            MySqlCommand cmd = new MySqlCommand(query, connection);
            cmd.Parameters.Add("?PCID", MySqlDbType.VarChar).Value = PCID;
            if (setStartDate)
            {
                cmd.Parameters.Add("?StartDate", MySqlDbType.VarChar).Value = new TimeStamp(DateTime.UtcNow).ToString();
            }
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            // The log row is written before the update itself, so a logged operation does not show
            // that the update succeeded.
            log("activate", code);
            DBOperationStatus res = evaluate(cmd);

            return res;
        }

        public DBOperationStatus Reset(string code) 
        {
            // Same update as Return: PC, host name and host hash are cleared and State is set to
            // Free, while Start_Date and PreviousLic stay as they are.
            string query = "UPDATE `codes` SET `PCID` = '', `State` = 'Free', `HostName` = '', `HostHash` = '' WHERE `codes`.`Code` = ?Code";
            MySqlCommand cmd = new MySqlCommand(query, connection);
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            log("reset", code);
            DBOperationStatus res = evaluate(cmd);

            return res;
        }

        public DBOperationStatus Lock(string code)
        {
            string query = "UPDATE `codes` SET `State` = 'Locked' WHERE `codes`.`Code` = ?Code";
            MySqlCommand cmd = new MySqlCommand(query, connection);
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            log("lock", code);
            DBOperationStatus res = evaluate(cmd);

            return res;
        }

        public DBOperationStatus Return(string code) 
        {
            string query = "UPDATE `codes` SET `PCID` = '', `State` = 'Free', `HostName` = '', `HostHash` = '' WHERE `codes`.`Code` = ?Code";
            MySqlCommand cmd = new MySqlCommand(query, connection);
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            log("return", code);
            DBOperationStatus res = evaluate(cmd);

            return res;
        }

        /// <summary>
        /// Clears the binding to a computer but leaves State untouched, so an Updated code is still
        /// Updated after being returned.
        /// </summary>
        public DBOperationStatus ReturnUpdated(string code)
        {
            string query = "UPDATE `codes` SET `PCID` = '' , `HostName` = '', `HostHash` = '' WHERE `codes`.`Code` = ?Code";
            MySqlCommand cmd = new MySqlCommand(query, connection);
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            log("return updated code", code);
            DBOperationStatus res = evaluate(cmd);

            return res;
        }

        /// <summary>
        /// A null record from a failed lookup counts as not present, so Insert goes on to attempt
        /// the INSERT itself.
        /// </summary>
        private bool checkIfTheCodeIsAlreadyInDB(string code)
        {
            DBRecord before = AskForCode(code);

            if (before == null)
            {
                return false;
            }
            
            
            if (before.IsInitialized())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Refuses a code that is already stored with eError, the same status a failing INSERT
        /// gives. Only Code and State (Free) are written; the other columns take whatever the table
        /// supplies.
        /// </summary>
        public DBOperationStatus Insert(string code)
        {
            if (checkIfTheCodeIsAlreadyInDB(code))
            {
                return DBOperationStatus.eError;
            }

            MySqlCommand cmd = new MySqlCommand();
            cmd.Connection = connection;

            cmd.CommandText = "INSERT INTO codes (Code, State) VALUES(?Code,?State)";
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            cmd.Parameters.Add("?State", MySqlDbType.VarChar).Value = "Free";

            log("create: ", code);
            DBOperationStatus res = evaluate(cmd);

            return res;
        }

        /// <summary>
        /// Opens the connection if needed, runs the command and closes the connection, returning
        /// eOk. eOk means only that the command ran without a MySqlException, not that any row
        /// matched: an UPDATE for an unknown code also returns eOk. A MySqlException shows the
        /// command and message and returns eError.
        /// </summary>
        private DBOperationStatus evaluate(MySqlCommand cmd)
        {
            try
            {
                if (connection.State != System.Data.ConnectionState.Open)
                {
                    connection.Open();
                }

                 cmd.ExecuteNonQuery();
                 connection.Close();

                return DBOperationStatus.eOk;
            }
            catch (MySqlException ms)
            {
                MessageBox.Show("MySqlException: " + cmd.ToString());
                MessageBox.Show(ms.Message + cmd.ToString());
                return DBOperationStatus.eError; 
            }
        }

        /// <summary>
        /// Adds a row naming the operation and code to the log table. Callers ignore the returned
        /// status, so a failed log entry does not stop the operation that follows.
        /// </summary>
        public DBOperationStatus log(string operation, string code)
        {
            MySqlCommand cmd = new MySqlCommand();
            cmd.Connection = connection;

            cmd.CommandText = "INSERT INTO log(Operation,Code) VALUES(?Operation,?Code)";
            cmd.Parameters.Add("?Operation", MySqlDbType.VarChar).Value = operation;
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;

            DBOperationStatus res = evaluate(cmd);
            return res;
        }

        /// <summary>
        /// Overwrites Start_Date with the given date, unlike Activate, which sets it only when no
        /// start is stored.
        /// </summary>
        public DBOperationStatus SetActivationDate(string code, DateTime date)
        {
            string query = "UPDATE `codes` SET `Start_Date` = ?StartDate WHERE `codes`.`Code` = ?Code";
            MySqlCommand cmd = new MySqlCommand(query, connection);
            cmd.Parameters.Add("?StartDate", MySqlDbType.VarChar).Value = new TimeStamp(date).ToString();
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            log("SetStartDate", code);
            DBOperationStatus res = evaluate(cmd);

            return res;
        }

        /// <summary>
        /// Records oldCode as the predecessor of code. This write adds no log row.
        /// </summary>
        internal DBOperationStatus SaveUpdate(string code, string oldCode)
        {
           string query = "UPDATE `codes` SET `PreviousLic` = ?OldCode WHERE `codes`.`Code` = ?Code";
           MySqlCommand cmd = new MySqlCommand(query, connection);
           cmd.Parameters.Add("?OldCode", MySqlDbType.VarChar).Value = oldCode;
           cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
           DBOperationStatus res = evaluate(cmd);

           return res;
        }

        internal DBOperationStatus MarkAsUpdated(string code)
        {
            string query = "UPDATE `codes` SET `State` = 'Updated' WHERE `codes`.`Code` = ?Code";
            MySqlCommand cmd = new MySqlCommand(query, connection);
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            log("update", code);
            DBOperationStatus res = evaluate(cmd);

            return res;
        }

        /// <summary>
        /// Stores the host name as it is given; DBCodeActivator passes the masked form. The status
        /// from evaluate is not returned.
        /// </summary>
        internal void  SetHostMasked(string code, string hostName)
        {
            string query = "UPDATE `codes` SET `HostName` = ?HostName WHERE `codes`.`Code` = ?Code";
            MySqlCommand cmd = new MySqlCommand(query, connection);
            cmd.Parameters.Add("?HostName", MySqlDbType.VarChar).Value = hostName;
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            log("SethostName", "code: "+code+"host: "+hostName);
            evaluate(cmd);
        }

        /// <summary>
        /// Stores the host hash. As in SetHostMasked, the status from evaluate is dropped, and the
        /// log row uses the same operation name.
        /// </summary>
        internal void SetHostHash(string code, string hostHash)
        {
            string query = "UPDATE `codes` SET `HostHash` = ?HostHash WHERE `codes`.`Code` = ?Code";
            MySqlCommand cmd = new MySqlCommand(query, connection);
            cmd.Parameters.Add("?HostHash", MySqlDbType.VarChar).Value = hostHash;
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            log("SethostName", "code: " + code + "hosthash: " + hostHash);
            evaluate(cmd);
        }

        /// <summary>
        /// The match is on PreviousLic, not Code: every row whose predecessor is this code has its
        /// PreviousLic cleared.
        /// </summary>
        internal void ClearPreviousLices(string code)
        {
            string query = "UPDATE `codes` SET `PreviousLic` = '' WHERE `codes`.`PreviousLic` = ?Code";
            MySqlCommand cmd = new MySqlCommand(query, connection);
            cmd.Parameters.Add("?Code", MySqlDbType.VarChar).Value = code;
            log("ClearPreviousLices", "code: " + code);
            evaluate(cmd);
        }

        /// <summary>
        /// Returns every code that contains the pattern, because the pattern is wrapped in % on
        /// both sides; for example, "AB12" becomes "%AB12%". Percent and underscore characters
        /// inside the pattern act as LIKE wildcards. Unlike AskForCode, a MySqlException is shown
        /// and then rethrown.
        /// </summary>
        internal List<DBRecord> FindTheCode(string pattern)
        {
            List<DBRecord> retVal = new List<DBRecord>();
           
            try
            {
                if (connection.State != System.Data.ConnectionState.Open)
                {
                    connection.Open();
                }

                string query = "SELECT * FROM codes WHERE `codes`.`Code` LIKE ?Pattern";
                MySqlCommand cmd = new MySqlCommand(query, connection);
                cmd.Parameters.Add("?Pattern", MySqlDbType.VarChar).Value = "%" + pattern + "%";

                MySqlDataReader dataReader = cmd.ExecuteReader();
                while (dataReader.Read())
                {
                    string recodedCode = dataReader["Code"].ToString();
                    string recodedPCID = dataReader["PCID"].ToString();
                    string recodedState = dataReader["State"].ToString();
                    string recodedPrev = dataReader["PreviousLic"].ToString();
                    string recodedHost = dataReader["HostName"].ToString();
                    string recodedHostHash = dataReader["HostHash"].ToString();
                    DateTime recodedStartDate;
                    if (dataReader.IsDBNull(3))
                        recodedStartDate = new DateTime();
                    else
                        recodedStartDate = dataReader.GetDateTime("Start_Date");

                    DBRecord record = new DBRecord(recodedCode, recodedState, recodedPCID, recodedStartDate, recodedPrev);
                    record.Host = recodedHost;
                    record.HostHash = recodedHostHash;

                    retVal.Add(record);
                }
            }
            catch (MySqlException ms)
            {
                MessageBox.Show(ms.Message);
                throw ms;
            }
            finally
            {
                connection.Close();
            }

            return retVal;
        }
    }
}
