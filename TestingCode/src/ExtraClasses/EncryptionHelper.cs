using System;

namespace ExtraClasses
{
    public enum modemysymbolstring { base256, base64 }

    /// <summary>
    /// The symbol cipher with which the program hides its own strings is not part of this build:
    /// both members refuse.
    /// </summary>
    public static class EncryptionHelper
    {
        public static MyEncryptedSymbolString EncryptMySymbols(string text, string passphrase, byte[] salt)
        {
            throw new NotSupportedException("The symbol cipher is not part of this build.");
        }

        public static string DecryptMySymbols(MyEncryptedSymbolString symbolstring, string passphrase, byte[] salt)
        {
            throw new NotSupportedException("The symbol cipher is not part of this build.");
        }
    }
}
