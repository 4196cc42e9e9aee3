/*
 * Connects to a MySQL server on the local machine with the same database, account and connection
 * options as SzansaMySQL, by overriding Initialize.
 */
namespace RalbeTia
{
    using MySql.Data.MySqlClient;
    class TestDB: SzansaMySQL
    {

        public TestDB()
        {
            Initialize();
        }

        protected override void Initialize()
        {
            MySqlConnectionStringBuilder CONBuilder = new MySqlConnectionStringBuilder();

            CONBuilder.Server = "127.0.0.1";
            CONBuilder.Port = 3306;
            CONBuilder.Database = "admin_codes_db";
            CONBuilder.UserID = "admin_user";
            CONBuilder.Password = "<password>";
            CONBuilder.CharacterSet = "utf8";
            CONBuilder.ConvertZeroDateTime = true;

            connection = new MySqlConnection(CONBuilder.ToString());

        }
    }
}
