/*
 * Runs the licence-code operations end to end against a live database. Codes are inserted through
 * CodePopulator, each request is turned into an evaluator by DBEvaluatorFactory and run by Run,
 * and the stored row is read back through SzansaMySQL to check its state, PC, host and the link
 * between an old code and its update. The static constructor sets RALBETIA_DB_SERVER to the local
 * server. The connection-error test points that variable at a host that cannot be resolved, and
 * its finally block restores it. The log table is read over a separate direct connection of the
 * tests' own.
 */
namespace RalbeTia.Tests
{
    using System;
    using System.Collections;
    using System.Windows.Forms;
    using License;
    using MySql.Data.MySqlClient;
    using Xunit;

    /// <summary>
    /// Each job against the MariaDB server that the test command starts with schema.sql loaded.
    /// Every test works on codes of its own.
    /// </summary>
    public class CodeDatabaseTests
    {
        /// <summary>
        /// One unseeded generator shared by all the helpers, so the codes differ from run to run.
        /// </summary>
        static readonly Random random = new Random();

        static CodeDatabaseTests()
        {
            // Runs once, before the first test touches a static member, so every test starts with
            // the server at 127.0.0.1. CheckReportsAConnectionErrorWhenTheServerCannotBeReached
            // restores this same value when it is done.
            Environment.SetEnvironmentVariable("RALBETIA_DB_SERVER", "127.0.0.1");
        }

        static string Group()
        {
            // 35 symbols: the alphabet without T, then the digits. A random group therefore never
            // starts with T, as the "T030" group given for the time-boxed code does.
            const string chars = "ABCDEFGHIJKLMNOPQRSUVWXYZ0123456789";
            char[] g = new char[4];
            for (int i = 0; i < 4; i++) { g[i] = chars[random.Next(chars.Length)]; }
            return new string(g);
        }

        static string NewCode(string second = null)
        {
            // Four groups of four joined by dashes, for example "K3ZP-0QAB-9XYW-EE21". A given
            // second group replaces the random one, which is how the tests ask for the "T030" and
            // "A030" codes.
            return Group() + "-" + (second ?? Group()) + "-" + Group() + "-" + Group();
        }

        static string Inserted(string second = null)
        {
            string code = NewCode(second);
            // Puts the code into the database as free and hands it back for the test to work on.
            CodePopulator.Insert(code);
            return code;
        }

        static DBRecord Record(string code)
        {
            // Each call builds its own SzansaMySQL and asks for the code, so assertions read the
            // row after the last operation run.
            return new SzansaMySQL().AskForCode(code);
        }

        static string Run(OperationRequest request)
        {
            // Every operation goes the same way. The factory picks the evaluator for the request,
            // Evaluate does the work, and Response gives the text that the tests search for fields
            // such as "_state: " and "es: ". An exception thrown inside Run reaches the caller,
            // and the Assert.Throws tests rely on that.
            DBEvaluator evaluator = DBEvaluatorFactory.Create(request);
            evaluator.Evaluate();
            return evaluator.Response();
        }

        static string Activated(string pc, string second = null)
        {
            string code = Inserted(second);
            // Activates for the given PC with host name "workstation" and drops the response. Many
            // tests start from such an active code.
            Run(new ActivationRequest(code, pc, "workstation"));
            return code;
        }

        [Fact]
        public void InsertPutsValidNewCodesInAsFree()
        {
            string one = Inserted();
            string two = NewCode(), three = NewCode();
            // The invalid entry in the middle is skipped, while the valid codes on both sides of
            // it are still inserted.
            CodePopulator.Insert(new ArrayList { two, "not-a-code", three });

            foreach (string code in new[] { one, two, three })
            {
                Assert.Equal(DBStates.eFree, Record(code).GetState());
            }
            // No row exists for the rejected text, so the record read back is not initialized.
            Assert.False(Record("not-a-code").IsInitialized());
            // A second insert of an existing code is refused with eError rather than overwriting
            // the row.
            Assert.Equal(DBOperationStatus.eError, new SzansaMySQL().Insert(one));
        }

        [Fact]
        public void UpdateLinksTheNewCodeToTheOldOneAndMarksTheOldUpdated()
        {
            string oldCode = Inserted(), newCode = NewCode();

            // The second argument names the code being replaced. The new row stores it as its
            // previous code, and the old row moves to eUpdated.
            CodePopulator.Insert(newCode, oldCode);

            Assert.Equal(oldCode, Record(newCode).GetPrevious());
            Assert.Equal(DBStates.eFree, Record(newCode).GetState());
            Assert.Equal(DBStates.eUpdated, Record(oldCode).GetState());
        }

        [Fact]
        public void CheckAnswersTheStateOfAKnownCode()
        {
            string code = Activated("pc1");

            string response = Run(new CheckRequest(code, "pc1"));

            Assert.Contains("_state: eActive", response);
            Assert.Contains("PCID: pc1", response);
            // The host is masked. "workstation" has 11 letters: the first two and last two are
            // kept and the 7 between become asterisks, giving "wo*******on".
            Assert.Contains("Host: wo*******on", response);
            // An "es: " field followed straight by a line break means the check gave no error
            // name.
            Assert.Contains("es: " + Environment.NewLine, response);
            // The first activation date is filled in, not left at DateTime's default.
            Assert.DoesNotContain("_firstActivation: 01/01/0001", response);
        }

        [Fact]
        public void CheckRefusesUnknownCodesOtherPcsAndExpiredTimeBoxedCodes()
        {
            Assert.Contains("es: CodeUnknownError", Run(new CheckRequest(NewCode(), "pc1")));
            Assert.Contains("es: InvalidPCError", Run(new CheckRequest(Activated("pc1"), "pc2")));

            string timeBoxed = Activated("pc1", "T030");
            Assert.Contains("_state: eActive", Run(new CheckRequest(timeBoxed, "pc1")));
            // Moving the activation date 31 days back turns the same "T030" code from active to
            // expired.
            new SzansaMySQL().SetActivationDate(timeBoxed, DateTime.UtcNow.AddDays(-31));
            Assert.Contains("es: LicenseExpiredError", Run(new CheckRequest(timeBoxed, "pc1")));

            string endless = Activated("pc1", "A030");
            // An "A030" code with its activation date set 3000 days back is still reported active.
            new SzansaMySQL().SetActivationDate(endless, DateTime.UtcNow.AddDays(-3000));
            Assert.Contains("_state: eActive", Run(new CheckRequest(endless, "pc1")));
        }

        [Fact]
        public void CheckReportsAConnectionErrorWhenTheServerCannotBeReached()
        {
            // Names a host under the reserved .invalid domain, which never resolves, so the
            // connection has to fail.
            Environment.SetEnvironmentVariable("RALBETIA_DB_SERVER", "no-such-host.invalid");
            try
            {
                string response = null;
                // Run is wrapped so that any form shown while the connection fails is closed by
                // the timer, and the call can return to the assertion.
                CloseModalBoxes(() => response = Run(new CheckRequest(NewCode(), "pc1")));
                Assert.Contains("es: ConectionError", response);
            }
            finally
            {
                // Restored even when the assertion fails, so later tests reach the local server
                // again.
                Environment.SetEnvironmentVariable("RALBETIA_DB_SERVER", "127.0.0.1");
            }
        }

        [Fact]
        public void ActivateTakesTheCodeForThePc()
        {
            string code = Inserted();

            string response = Run(new ActivationRequest(code, "pc1", "workstation"));

            DBRecord rec = Record(code);
            Assert.Equal(DBStates.eActive, rec.GetState());
            Assert.Equal("pc1", rec.PC);
            Assert.Equal("wo*******on", rec.Host);
            // HostHash is the MD5 of the full host name, while Host keeps only the masked form.
            Assert.Equal(Library.UI_MD5.GetMD5("workstation"), rec.HostHash);
            // Duration makes the difference absolute, so the stored start time may lie before or
            // after the test's clock by up to five minutes.
            Assert.True((DateTime.UtcNow - rec.StartTime).Duration() < TimeSpan.FromMinutes(5));
            Assert.Contains("es: " + Environment.NewLine, response);
        }

        [Fact]
        public void ActivateRefusesAnotherPc()
        {
            string code = Activated("pc1");

            Assert.Throws<InvalidPCError>(() => Run(new ActivationRequest(code, "pc2", "other")));
            // The refused activation leaves the row as the first PC took it.
            Assert.Equal("pc1", Record(code).PC);
        }

        [Fact]
        public void ActivatingAnUpdateCodeFollowsTheOldLicence()
        {
            // The old licence is in use: the update waits for it.
            string oldActive = Inserted(), update1 = NewCode();
            CodePopulator.Insert(update1, oldActive);
            Run(new ActivationRequest(oldActive, "pc1", "workstation"));
            Assert.Throws<CodeHasBeedUpdated>(() => Run(new ActivationRequest(update1, "pc1", "workstation")));
            // The refused update is not consumed and stays free.
            Assert.Equal(DBStates.eFree, Record(update1).GetState());

            // The old licence was never activated: it is returned and the update activates.
            string oldUnused = Inserted(), update2 = NewCode();
            CodePopulator.Insert(update2, oldUnused);
            Run(new ActivationRequest(update2, "pc1", "workstation"));
            Assert.Equal(DBStates.eActive, Record(update2).GetState());
            // Activating the update clears its link to the old code, and the old row stays
            // eUpdated.
            Assert.Equal("", Record(update2).GetPrevious());
            Assert.Equal(DBStates.eUpdated, Record(oldUnused).GetState());

            // The old licence was activated once: it must be given back first.
            string oldUsed = Activated("pc1"), update3 = NewCode();
            // The old code is returned before the update is inserted. It is free again but has
            // already been activated once.
            Run(new ReturnRequest(oldUsed, "pc1"));
            CodePopulator.Insert(update3, oldUsed);
            Assert.Throws<BeforeActivationReturnOldDocError>(() => Run(new ActivationRequest(update3, "pc1", "workstation")));
        }

        [Fact]
        public void ReturnFreesTheCode()
        {
            string code = Activated("pc1");

            Run(new ReturnRequest(code, "pc1"));

            DBRecord rec = Record(code);
            Assert.Equal(DBStates.eFree, rec.GetState());
            Assert.Equal("", rec.PC);
            Assert.Equal("", rec.Host);
            Assert.Equal("", rec.HostHash);
        }

        [Fact]
        public void ReturnHandlesLockedUpdatedOtherPcAndUnknownCodes()
        {
            string locked = Activated("pc1");
            // Locking moves the code to eReleased, as LockLocksTheCode shows. A return from the PC
            // that holds it still frees it.
            Run(new LockRequest(locked));
            Run(new ReturnRequest(locked, "pc1"));
            Assert.Equal(DBStates.eFree, Record(locked).GetState());

            string updated = Activated("pc1"), update = NewCode();
            CodePopulator.Insert(update, updated);
            // Returning a code that an update has replaced keeps it eUpdated but clears its PC and
            // host. It also clears the update's link to it.
            Run(new ReturnRequest(updated, "pc1"));
            Assert.Equal(DBStates.eUpdated, Record(updated).GetState());
            Assert.Equal("", Record(updated).PC);
            Assert.Equal("", Record(updated).Host);
            Assert.Equal("", Record(update).GetPrevious());

            string taken = Activated("pc1");
            // A return from another PC throws and leaves the code active.
            Assert.Throws<InvalidPCError>(() => Run(new ReturnRequest(taken, "pc2")));
            Assert.Equal(DBStates.eActive, Record(taken).GetState());

            // A code that was never inserted cannot be returned.
            Assert.Throws<CannotReturnUnknownCode>(() => Run(new ReturnRequest(NewCode(), "pc1")));
        }

        [Fact]
        public void ResetFreesTheCodeFromAnyPc()
        {
            string code = Activated("pc1");

            Run(new ResetRequest(code));

            DBRecord rec = Record(code);
            Assert.Equal(DBStates.eFree, rec.GetState());
            Assert.Equal("", rec.PC);
            Assert.Equal("", rec.Host);
        }

        [Fact]
        public void LockLocksTheCode()
        {
            string code = Activated("pc1");

            Run(new LockRequest(code));

            Assert.Equal(DBStates.eReleased, Record(code).GetState());
        }

        [Fact]
        public void FindListsTheCodesThatHoldTheText()
        {
            // a and b share their first group, so a search for that group with its dash has to
            // list both.
            string first = Group(), a = first + "-" + Group() + "-" + Group() + "-" + Group(), b = first + "-" + Group() + "-" + Group() + "-" + Group();
            CodePopulator.Insert(new ArrayList { a, b });

            string response = Run(new FindRequest(first + "-"));

            Assert.Contains(a, response);
            Assert.Contains(b, response);
            // A search text of only three characters is answered with InvalidCodeError instead of
            // a list.
            Assert.Contains("es: InvalidCodeError", Run(new FindRequest(first.Substring(0, 3))));
        }

        [Fact]
        public void EachOperationWritesItsLogRow()
        {
            string code = Inserted();
            Run(new ActivationRequest(code, "pc1", "workstation"));
            Run(new LockRequest(code));
            Run(new ResetRequest(code));
            Run(new ActivationRequest(code, "pc1", "workstation"));
            Run(new ReturnRequest(code, "pc1"));

            // The insert writes the first row, "create: ". Each operation then adds one row in the
            // order it was run, and the comparison checks that order.
            Assert.Equal(new[] { "create: ", "activate", "lock", "reset", "activate", "return" }, LoggedOperations(code));
        }

        static string[] LoggedOperations(string code)
        {
            // A connection of the test's own, separate from SzansaMySQL, used to read the log
            // table that the operations write.
            var builder = new MySqlConnectionStringBuilder { Server = "127.0.0.1", Database = "admin_codes_db", UserID = "admin_user", Password = "<password>" };
            using (var connection = new MySqlConnection(builder.ToString()))
            {
                connection.Open();
                // Ordering by Id returns the rows in the order they were written, and the code is
                // bound as the ?Code parameter.
                var cmd = new MySqlCommand("SELECT Operation FROM log WHERE Code = ?Code ORDER BY Id", connection);
                cmd.Parameters.AddWithValue("?Code", code);
                var list = new ArrayList();
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read()) { list.Add(reader.GetString(0)); }
                }
                return (string[])list.ToArray(typeof(string));
            }
        }

        /// <summary>
        /// Runs the action while a timer on this thread closes every modal box it opens.
        /// </summary>
        static void CloseModalBoxes(Action action)
        {
            // A Windows Forms timer ticks on this thread's message loop, and a modal form runs
            // such a loop. The ticks therefore still arrive while the action is blocked inside
            // one. Disposing the timer at the end stops them.
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // OpenForms is copied first because closing a form removes it from that
                    // collection during the loop.
                    foreach (Form form in new ArrayList(Application.OpenForms)) { form.Close(); }
                };
                timer.Start();
                action();
            }
        }
    }
}
