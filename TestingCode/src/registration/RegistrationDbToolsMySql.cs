/*
 * Static helpers that read and write the RegistrationNumber table in MySQL for registration codes,
 * each opening its own connection from the given connection string. Queries fill a DataSet, close
 * the connection, then inspect the first row or the row count. Failures come back as return values
 * rather than exceptions: -1 or an empty string for lookups, boolandinvalid.Invalid for existence
 * checks, and a log call or MessageBox elsewhere. Adding a code relies on getNextRegoID for its
 * ID, and incrementing relies on GetCountForRegoIDandProgname for the current count.
 */
using ExtraClasses;
using Google.Apis.Calendar.v3.Data;
using System;
using System.Collections.Immutable;
using System.Data;
using System.Data.SqlTypes;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Channels;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace registration
{
    class RegistrationDbToolsMySql
    {

        /// <summary>
        /// Returns the highest ID among rows for progname, or -1 when there are none or when a
        /// query or conversion fails.
        /// </summary>
        public static long getLastRegoIDInDB(string progname, string mqConString)
        {

            long returnID = -1;

            try
            {
                using var con = new MySql.Data.MySqlClient.MySqlConnection(mqConString);

                con.Open();
                var dt = new DataSet();
                var da = new MySql.Data.MySqlClient.MySqlDataAdapter("Select max(ID) as maxid from RegistrationNumber where ProgramName = @ProgramName ", con);
                da.SelectCommand.Parameters.AddWithValue("@ProgramName", progname);
                da.Fill(dt);
                con.Close();

                var dattab = dt.Tables[0];
                foreach (DataRow dr in dattab.Rows)
                {
                    var newrego = dr["maxid"].ToString();
                    // max over no rows still yields one row holding NULL, which ToString turns
                    // into an empty string, so a program with no codes falls through to -1. Only
                    // the first row is examined.
                    if (newrego != "") 
                    { 
                        returnID = Convert.ToInt32(newrego); 
                        return returnID; 
                    }
                    break;
                }

            }
            catch (Exception ex)
            {
                // Any failure is passed to the shared message helper with this method's name, and
                // then -1 is returned.
                Messaging.HandleErrorMessage.writeDataToLogFileAndShowMessage(
                                                                                "Database error",
                                                                                "Connection or conversion problem.  " ,
                                                                                MethodBase.GetCurrentMethod().Name.ToString(),
                                                                                ex.Message);
                return -1;
            }

            return returnID;

            
        }

        public static string getLastRegoInDB(string progname, string mqConString)
        {


            // When that call fails it returns -1, and the query below then looks for ID -1.
            long lastid = getLastRegoIDInDB(progname, mqConString); 

            try
            {
                using var con = new MySql.Data.MySqlClient.MySqlConnection(mqConString);
                con.Open();
                var dt = new DataSet();
                var da = new MySql.Data.MySqlClient.MySqlDataAdapter("Select * from RegistrationNumber where ID = " + lastid.ToString() + " ", con);
                da.Fill(dt);
                con.Close();

                var dattab = dt.Tables[0];
                foreach (DataRow dr in dattab.Rows)
                {
                    // Only the first row's RegoNumber is used; an empty or null value gives an
                    // empty string.
                    var newrego = dr["RegoNumber"].ToString();
                    if (newrego != "")
                    {
                        return newrego;
                    }
                    break;
                }

            }
            catch (Exception ex)
            {
                Messaging.HandleErrorMessage.writeDataToLogFileAndShowMessage(
                                                                                "Database error",
                                                                                "Connection or conversion problem.  " ,
                                                                                MethodBase.GetCurrentMethod().Name.ToString(),
                                                                                ex.Message);
                return "";
            }

            return "";


        }

        /// <summary>
        /// Returns one more than the highest ID in the whole table, across every program; for
        /// example, a maximum of 41 gives 42.
        /// </summary>
        public static long getNextRegoID(string mqConString)
        {
            long newid_long = 0;

            try
            {
                using var con = new MySql.Data.MySqlClient.MySqlConnection(mqConString);
                con.Open();
                var dt = new DataSet();
                var da = new MySql.Data.MySqlClient.MySqlDataAdapter("Select max(ID) as maxid from RegistrationNumber", con);
                da.Fill(dt);
                con.Close();

                var dattab = dt.Tables[0];
                foreach (DataRow dr in dattab.Rows)
                {
                    var newid = dr["maxid"].ToString();
                    // An empty table makes max return NULL, so newid_long stays 0 and 0 becomes
                    // the first ID.
                    if (newid == "")
                        newid = "0";
                    else
                    {
                        newid_long = Convert.ToInt32(newid) + 1;
                        newid = newid_long.ToString();
                    }

                    break;
                }

            }
            catch ( Exception ex )
            {
                Messaging.HandleErrorMessage.writeDataToLogFileAndShowMessage(
                                                                                "Database error",
                                                                                "Connection or conversion problem.  " ,
                                                                                MethodBase.GetCurrentMethod().Name.ToString(),
                                                                                ex.Message);
                // -1 signals failure; addRegoNumberToDatabase checks for a negative result and
                // stops.
                return -1;
            }

            return newid_long;
        }

        /// <summary>
        /// Checks the format before touching the database, then reports whether the code exists for
        /// any program. Invalid covers both a malformed code and a database error, so callers
        /// cannot read it as not found.
        /// </summary>
        public static boolandinvalid DoesRegoIDExist(string rego, string mqConString)
        {
            if (rego == "") 
                return boolandinvalid.Invalid;

            // The expected shape is five groups of four letters or digits joined by dashes, e.g.
            // ABCD-1234-EFGH-5678-IJKL, which is 24 characters with dashes at indexes 4, 9, 14 and
            // 19.
            if (rego.Length != 24) 
                return boolandinvalid.Invalid;

            if (!(((rego[4] == '-') && (rego[9] == '-')) && (rego[14] == '-')) || (rego[19] != '-')) 
                return boolandinvalid.Invalid;

            // The regex repeats the dash positions and also limits every group to ASCII letters
            // and digits.
            if (!Regex.IsMatch(rego, @"^[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}-[a-zA-Z0-9]{4}$"))
                return boolandinvalid.Invalid;



            try
            {
                using var con = new MySql.Data.MySqlClient.MySqlConnection(mqConString);
                con.Open();
                var dt = new DataSet();
                var da = new MySql.Data.MySqlClient.MySqlDataAdapter("Select * from RegistrationNumber where RegoNumber = '" + rego + "'", con);
                da.Fill(dt);
                con.Close();

                var dattab = dt.Tables[0];
                // Any matching row counts; the code's ProgramName is not checked here.
                if (dattab.Rows.Count > 0)
                    return boolandinvalid.True;

            }
            catch (Exception ex)
            {
                var s = ex.Message;
                return boolandinvalid.Invalid;
            }

            return boolandinvalid.False;


        }

        /// <summary>
        /// Like DoesRegoIDExist, but requires the code and the program name on the same row. It
        /// checks only length and dash positions, so groups with other characters pass through to
        /// the query.
        /// </summary>
        public static boolandinvalid DoRegoIDandPrognameExist(string rego, string programName, string mqConString)
        {
            if (rego == "")
                return boolandinvalid.Invalid;

            if (rego.Length != 24)
                return boolandinvalid.Invalid;

            if (!(((rego[4] == '-') && (rego[9] == '-')) && (rego[14] == '-')) || (rego[19] != '-'))
                return boolandinvalid.Invalid;

            try
            {
                using var con = new MySql.Data.MySqlClient.MySqlConnection(mqConString);
                con.Open();
                var dt = new DataSet();
                var da = new MySql.Data.MySqlClient.MySqlDataAdapter("Select * from RegistrationNumber where RegoNumber = @RegoNumber and ProgramName = @ProgramName ", con);
                da.SelectCommand.Parameters.AddWithValue("@RegoNumber", rego);
                da.SelectCommand.Parameters.AddWithValue("@ProgramName", programName);
                da.Fill(dt);
                con.Close();

                var dattab = dt.Tables[0];
                if (dattab.Rows.Count > 0)
                    return boolandinvalid.True;

            }
            catch (Exception ex)
            {
                var s = ex.Message;
                return boolandinvalid.Invalid;
            }

            return boolandinvalid.False;

        }

        /// <summary>
        /// Returns the RegoNumber of the last row returned for the program. The query has no ORDER
        /// BY, so which row is last follows the order the server sends. Errors and no rows both
        /// give an empty string.
        /// </summary>
        public static string GetLastRego(string programName, string mqConString)
        {

            try
            {
                using var con = new MySql.Data.MySqlClient.MySqlConnection(mqConString);
                con.Open();
                var dt = new DataSet();
                var da = new MySql.Data.MySqlClient.MySqlDataAdapter("Select * from RegistrationNumber where ProgramName = @ProgramName ", con);
                da.SelectCommand.Parameters.AddWithValue("@ProgramName", programName);
                da.Fill(dt);
                con.Close();

                var dattab = dt.Tables[0];
                if (dattab.Rows.Count > 0)
                {
                    DataRow dr = dattab.Rows[dattab.Rows.Count - 1];
                    var rego = dr["RegoNumber"].ToString();
                    return rego;
                }
            }
            catch (Exception ex)
            {
                var s = ex.Message;
                return "";
            }

            return "";

        }

        /// <summary>
        /// Read then write: the current Count comes from a separate query, and the update stores
        /// that value plus one, e.g. 3 becomes 4.
        /// </summary>
        public static void incrementRegoNumberCounterInDb(string rego, string programName, string mqConString)
        {
            var count = GetCountForRegoIDandProgname(rego, programName, mqConString); 

            try
            {
                using (MySql.Data.MySqlClient.MySqlConnection con = new MySql.Data.MySqlClient.MySqlConnection(mqConString))
                {
                    using (MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand("", con))
                    {
                        cmd.CommandText = "update RegistrationNumber set Count = @Count where RegoNumber = @RegoNumber and ProgramName = @ProgramName ";
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Parameters.AddWithValue("@Count", count + 1); 
                        cmd.Parameters.AddWithValue("@RegoNumber", rego);
                        cmd.Parameters.AddWithValue("@ProgramName", programName);
                        con.Open();

                        // Zero affected rows means no row matched the code and program. The count
                        // lookup returned -1 in that case, and the user sees a message instead of
                        // an exception.
                        if (cmd.ExecuteNonQuery() == 0)
                        {
                            MessageBox.Show("There is a problem with this instruction. " + MethodBase.GetCurrentMethod().Name.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("There is a problem with this instruction. " + MethodBase.GetCurrentMethod().Name.ToString() + " " + ex.Message);
            }

        }

        /// <summary>
        /// Returns the Count of the first row matching both code and program, or -1 when none
        /// matches or the read fails. A NULL Count becomes an empty string that Convert.ToInt32
        /// rejects, landing in the catch.
        /// </summary>
        public static int GetCountForRegoIDandProgname(string rego, string programName, string mqConString)
        {

            try
            {
                using var con = new MySql.Data.MySqlClient.MySqlConnection(mqConString);
                con.Open();
                var dt = new DataSet();
                var da = new MySql.Data.MySqlClient.MySqlDataAdapter("Select * from RegistrationNumber where RegoNumber = @RegoNumber and ProgramName = @ProgramName ", con);
                da.SelectCommand.Parameters.AddWithValue("@RegoNumber", rego);
                da.SelectCommand.Parameters.AddWithValue("@ProgramName", programName);
                da.Fill(dt);
                con.Close();

                var dattab = dt.Tables[0];
                if (dattab.Rows.Count > 0)
                {
                    DataRow dr = dattab.Rows[0];
                    var count = dr["Count"].ToString();
                    return Convert.ToInt32(count);
                }
            }
            catch (Exception ex)
            {
                var s = ex.Message;
                // Unlike the other lookups in this class, this failure path shows a MessageBox to
                // the user.
                MessageBox.Show("There is a problem with this instruction. " + MethodBase.GetCurrentMethod().Name.ToString() + " " + s);
                return -1;
            }

            return -1;

        }

        public static void addRegoNumberToDatabase(string rego, string programname, string mqConString)
        {

            // The new ID is computed before the insert, on its own connection. A negative result
            // means the lookup failed, and the method returns without inserting.
            var newid_long = getNextRegoID(mqConString);
            if (newid_long < 0)
                return;

            var newid = newid_long.ToString(); 

            try
            {
                using (MySql.Data.MySqlClient.MySqlConnection con = new MySql.Data.MySqlClient.MySqlConnection(mqConString))
                {
                    using (MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand("", con))
                    {
                        cmd.CommandText = "INSERT INTO RegistrationNumber (ID, RegoNumber, DateAdded, DateUpdated, ProgramName, Count) VALUES (@ID, @RegoNumber, @DateAdded, @DateUpdated, @ProgramName, @Count) ";
                        cmd.CommandType = System.Data.CommandType.Text;
                        cmd.Parameters.AddWithValue("@ID", newid);
                        cmd.Parameters.AddWithValue("@RegoNumber", rego);
                        // Both dates are formatted with microseconds from separate DateTime.Now
                        // calls, so they can differ by a tiny amount; a new code starts with Count
                        // 1.
                        cmd.Parameters.AddWithValue("@DateAdded", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffffff"));
                        cmd.Parameters.AddWithValue("@DateUpdated", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.ffffff"));
                        cmd.Parameters.AddWithValue("@ProgramName", programname);
                        cmd.Parameters.AddWithValue("@Count", 1);
                        con.Open();
                        // An insert that affects no rows shows a message to the user rather than
                        // throwing.
                        if (cmd.ExecuteNonQuery() == 0)
                        {
                            MessageBox.Show("Someone else has already edited this record, since you started.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("There is a problem with this instruction. " + MethodBase.GetCurrentMethod().Name.ToString() + " " + ex.Message);
            }


        }


        


    }
}
