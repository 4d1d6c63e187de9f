/*
 * Holds connection and encryption settings for a database in one object. The constructor takes all
 * eight values at once, and the type exposes them only through read-only properties, so an
 * instance cannot be changed after it is built.
 */
namespace ExtraClasses
{
    public class AccessDatabaseData
    {
        private string programname = "";
        private string server = "";
        private string userid = "";
        private string databasename = "";
        private string password = "";

        private string cryptpassphrase = "";
        private string cryptsalt = "";
        /// <summary>
        /// The initial values on these fields are always replaced, because the only constructor
        /// assigns all eight fields. A null argument is stored as null rather than falling back to
        /// the empty string or true.
        /// </summary>
        private bool wordsize256 = true;

        public string ProgramName { get { return programname; } }

        public string Server { get { return server; } }

        public string UserID { get { return userid; } }

        public string DatabaseName { get { return databasename; } }

        public string Password { get { return password; } }

        public string Cryptpassphrase { get { return cryptpassphrase; } }

        public string Cryptsalt { get { return cryptsalt; } }

        public bool WordSize256 { get { return wordsize256; } }

        public AccessDatabaseData(string _programname,
                                    string _server,
                                    string _userid,
                                    string _databasename,
                                    string _password,
                                    string _cryptpassphrase,
                                    string _cryptsalt,
                                    bool _wordsize256)
        {
            programname = _programname;
            server = _server;
            userid = _userid;
            databasename = _databasename;
            password = _password;

            cryptpassphrase = _cryptpassphrase;
            cryptsalt = _cryptsalt; 
            wordsize256 = _wordsize256;
        }


    }
}
