/*
 * Pairs a key string and a salt string, set once by the constructor and exposed only through
 * read-only properties.
 */
namespace ExtraClasses
{
    public class cryptoData
    {
        private string key;
        private string salt;
        public cryptoData(string _key, string _salt)
        {
            key = _key;
            salt = _salt;
        }

        public string Key
        {
            get { return key; }
        }
        public string Salt
        {
            get { return salt; }
        }
    }
}
