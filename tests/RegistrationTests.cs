/*
 * Exercises the registration-number helpers against a live MariaDB database, an unreachable
 * server, the alert windows and the dump-file writer. The constructor empties the
 * RegistrationNumber table before each test, and Row reads a stored row back as one string for
 * comparison. When a lookup fails, CloseAlert finds the alert it raised on another thread and
 * closes it. That lets a test read the alert text and lets the next test start with no window
 * open.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Messaging;
using MySql.Data.MySqlClient;
using registration;
using Xunit;

/// <summary>
/// Registration numbers in the running MariaDB, and the error path when it cannot be reached.
/// </summary>
public class RegistrationTests
{
    /// <summary>
    /// The REGISTRATION_DB environment variable overrides the local default, so the same tests can
    /// run against another server.
    /// </summary>
    static readonly string db = Environment.GetEnvironmentVariable("REGISTRATION_DB") ?? "Server=localhost;Database=registration;Uid=rego;Pwd=rego;";
    const string prog = "TestProg";
    const string rego = "AB12-CD34-EF56-GH78-JK90";
    /// <summary>
    /// CloseAlert matches the alert windows by this caption.
    /// </summary>
    const string alert = "Alert from TestingCode (by Northwind Software Ltd)";

    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts with an empty table;
    /// parallel runs are turned off for the assembly, so this deletion cannot race with another
    /// test.
    /// </summary>
    public RegistrationTests()
    {
        using (MySqlConnection con = new MySqlConnection(db))
        {
            con.Open();
            new MySqlCommand("DELETE FROM RegistrationNumber", con).ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Returns number, program and count joined by spaces, for example "AB12-CD34-EF56-GH78-JK90
    /// TestProg 1"; with no matching row, ExecuteScalar gives null.
    /// </summary>
    static string Row(long id)
    {
        using (MySqlConnection con = new MySqlConnection(db))
        {
            con.Open();
            MySqlCommand cmd = new MySqlCommand("SELECT concat(RegoNumber, ' ', ProgramName, ' ', Count) FROM RegistrationNumber WHERE ID = @ID", con);
            cmd.Parameters.AddWithValue("@ID", id);
            return (string)cmd.ExecuteScalar();
        }
    }

    [Fact]
    public void NumbersAreAddedWithTheNextIdAndACountOfOne()
    {
        // With an empty table the next ID is 0, and inserts take consecutive IDs, so the two rows
        // below get 0 and 1 and the next ID becomes 2.
        Assert.Equal(0, RegistrationDbToolsMySql.getNextRegoID(db));
        RegistrationDbToolsMySql.addRegoNumberToDatabase(rego, prog, db);
        RegistrationDbToolsMySql.addRegoNumberToDatabase("ZZ12-CD34-EF56-GH78-JK90", "Other", db);
        Assert.Equal(rego + " " + prog + " 1", Row(0));
        Assert.Equal("ZZ12-CD34-EF56-GH78-JK90 Other 1", Row(1));
        Assert.Equal(2, RegistrationDbToolsMySql.getNextRegoID(db));
    }

    [Fact]
    public void LookupsSayTrueFalseOrInvalid()
    {
        RegistrationDbToolsMySql.addRegoNumberToDatabase(rego, prog, db);
        Assert.Equal(boolandinvalid.True, RegistrationDbToolsMySql.DoesRegoIDExist(rego, db));
        Assert.Equal(boolandinvalid.False, RegistrationDbToolsMySql.DoesRegoIDExist("AB12-CD34-EF56-GH78-JK99", db));
        Assert.Equal(boolandinvalid.True, RegistrationDbToolsMySql.DoRegoIDandPrognameExist(rego, prog, db));
        Assert.Equal(boolandinvalid.False, RegistrationDbToolsMySql.DoRegoIDandPrognameExist(rego, "Other", db));
    }

    [Fact]
    public void MalformedNumbersAreInvalid()
    {
        // The cases are an empty string, too few groups, and dashes in the wrong places; both
        // lookups report them as Invalid instead of querying.
        foreach (string bad in new[] { "", "AB12-CD34", "AB12CD34-EF56-GH78-JK90-", "AB12-CD34-EF5-6GH78-JK90" })
        {
            Assert.Equal(boolandinvalid.Invalid, RegistrationDbToolsMySql.DoesRegoIDExist(bad, db));
            Assert.Equal(boolandinvalid.Invalid, RegistrationDbToolsMySql.DoRegoIDandPrognameExist(bad, prog, db));
        }
        // Only the first lookup restricts the groups to letters and digits.
        Assert.Equal(boolandinvalid.Invalid, RegistrationDbToolsMySql.DoesRegoIDExist("AB1'-CD34-EF56-GH78-JK90", db));
        Assert.Equal(boolandinvalid.False, RegistrationDbToolsMySql.DoRegoIDandPrognameExist("AB1'-CD34-EF56-GH78-JK90", prog, db));
    }

    [Fact]
    public void TheLastNumberOfAProgramIsFound()
    {
        // A program with no rows yields -1 for the ID and an empty string from both number
        // lookups.
        Assert.Equal(-1, RegistrationDbToolsMySql.getLastRegoIDInDB(prog, db));
        Assert.Equal("", RegistrationDbToolsMySql.getLastRegoInDB(prog, db));
        Assert.Equal("", RegistrationDbToolsMySql.GetLastRego(prog, db));
        RegistrationDbToolsMySql.addRegoNumberToDatabase("AA11-CD34-EF56-GH78-JK90", prog, db);
        RegistrationDbToolsMySql.addRegoNumberToDatabase("BB22-CD34-EF56-GH78-JK90", "Other", db);
        RegistrationDbToolsMySql.addRegoNumberToDatabase("CC33-CD34-EF56-GH78-JK90", prog, db);
        RegistrationDbToolsMySql.addRegoNumberToDatabase("DD44-CD34-EF56-GH78-JK90", "Other", db);
        // The TestProg rows have IDs 0 and 2, so the result is 2, not 3, which belongs to the
        // later "Other" row.
        Assert.Equal(2, RegistrationDbToolsMySql.getLastRegoIDInDB(prog, db));
        Assert.Equal("CC33-CD34-EF56-GH78-JK90", RegistrationDbToolsMySql.getLastRegoInDB(prog, db));
        Assert.Equal("CC33-CD34-EF56-GH78-JK90", RegistrationDbToolsMySql.GetLastRego(prog, db));
    }

    [Fact]
    public void TheCounterRises()
    {
        RegistrationDbToolsMySql.addRegoNumberToDatabase(rego, prog, db);
        RegistrationDbToolsMySql.incrementRegoNumberCounterInDb(rego, prog, db);
        RegistrationDbToolsMySql.incrementRegoNumberCounterInDb(rego, prog, db);
        // The count starts at 1 on insert, and two increments bring it to 3.
        Assert.Equal(3, RegistrationDbToolsMySql.GetCountForRegoIDandProgname(rego, prog, db));
    }

    /// <summary>
    /// Waits for the alert that ShowMessage shows on its own thread, closes it there and waits
    /// for that thread to end.
    /// </summary>
    static string CloseAlert(string method)
    {
        // Polls every 50 ms for up to 10 seconds, since the alert appears asynchronously on its
        // own thread.
        Stopwatch sw = Stopwatch.StartNew();
        Form shown = null;
        while (shown == null && sw.ElapsedMilliseconds < 10000)
        {
            Thread.Sleep(50);
            // The form must have a handle before Invoke can be used on it, and its text must start
            // with the method name so that an alert from a different call is not taken.
            shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == alert && f.IsHandleCreated && ((string)Ui.Field(f, "msgbox_text")).StartsWith(method));
        }
        // Returns null when no matching alert appeared within the time limit.
        if (shown == null)
            return null;
        string text = (string)Ui.Field(shown, "msgbox_text");
        // The form belongs to the alert's thread, so Close is marshalled there; closing it
        // directly from the test thread would be a cross-thread call.
        shown.Invoke(new Action(shown.Close));
        ((Thread)typeof(ShowMessage).GetField("t", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.Join(10000);
        return text;
    }

    [Fact]
    public void AnUnreachableServerGivesMinusOneOrEmptyAndLogsTheError()
    {
        // A server that takes connections and never answers, so each lookup fails after the
        // connection timeout; the alert of the inner lookup is closed before the outer one fails.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        // Port 0 lets the system pick a free port, which is then read back. The short connection
        // timeout keeps each failing lookup to a few seconds.
        string unreachable = "Server=127.0.0.1;Port=" + ((IPEndPoint)silent.LocalEndpoint).Port + ";Database=registration;Uid=rego;Pwd=rego;Connection Timeout=4;";
        try
        {
            Assert.Equal(-1, RegistrationDbToolsMySql.getLastRegoIDInDB(prog, unreachable));
            // The failure is written to the log file as well as shown in an alert.
            string log = File.ReadAllText(HandleErrorMessage.LogFile);
            Assert.StartsWith("Database error", log);
            Assert.Contains("getLastRegoIDInDB", log);
            Assert.StartsWith("getLastRegoIDInDB - Connection or conversion problem.", CloseAlert("getLastRegoIDInDB"));

            string inner = null;
            // getLastRegoInDB calls the ID lookup internally. That inner alert is found and closed
            // on a background thread while the outer call is still blocked on its own connection
            // attempt.
            Thread closer = new Thread(() => inner = CloseAlert("getLastRegoIDInDB")) { IsBackground = true };
            closer.Start();
            Assert.Equal("", RegistrationDbToolsMySql.getLastRegoInDB(prog, unreachable));
            // Waits for the inner alert to be closed before its text is checked, so that inner is
            // set.
            closer.Join();
            Assert.NotNull(inner);
            Assert.Contains("getLastRegoInDB", File.ReadAllText(HandleErrorMessage.LogFile));
            Assert.StartsWith("getLastRegoInDB", CloseAlert("getLastRegoInDB"));
        }
        finally
        {
            // Stopping the listener releases the port even when an assertion fails.
            silent.Stop();
        }
    }

    [Fact]
    public void AnAlertDoesNotBlockItsCaller()
    {
        Stopwatch sw = Stopwatch.StartNew();
        ShowMessage.ShowMessageBox("method", "message", "error");
        // Returning within two seconds shows that ShowMessageBox does not wait for the alert to be
        // closed.
        Assert.True(sw.ElapsedMilliseconds < 2000);
        // The alert text joins method, message and error with " - ".
        Assert.Equal("method - message - error", CloseAlert("method"));
    }

    [Fact]
    public void AnOldDumpIsReplacedOnlyInASubfolderOfTheLocalAppData()
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TestingCodeTests");
        Directory.CreateDirectory(folder);
        string dump = Path.Combine(folder, "dump.txt");
        string other = Path.Combine(folder, "dump.log");
        string outside = Path.Combine(Path.GetTempPath(), "TestingCodeDump.txt");
        // Each file starts as "old", and the writer is then asked to replace it with "new".
        foreach (string file in new[] { dump, other, outside })
        {
            File.WriteAllText(file, "old");
            ShowMessage.WriteToFileCreateAppDataTxtFile(new StringBuilder("new"), file);
        }
        // Only the .txt file inside the LocalAppData subfolder is rewritten. The .log file beside
        // it and the .txt file in the temp folder keep "old".
        Assert.Equal("new", File.ReadAllText(dump));
        Assert.Equal("old", File.ReadAllText(other));
        Assert.Equal("old", File.ReadAllText(outside));
    }
}
