/*
 * Represents bytes as text by mapping each byte value to the character at that index in the
 * myascii256 alphabet, so one byte becomes one character. The constructors build that symbol
 * string from raw bytes, from base64 text, from text already in symbol form, or by handing plain
 * text and a passphrase to EncryptionHelper. Mystringbytes reverses the mapping. The static
 * helpers convert between hex strings, byte arrays and symbol strings, with charToByte as the
 * shared reverse lookup.
 */
using System;
using System.Reflection.Emit;
using System.Text;
using static System.Net.WebRequestMethods;

namespace ExtraClasses
{
    public class MyEncryptedSymbolString
    {

        private string mystring;

        public const string myascii256 = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZБГгДдЁёЖжЗзИиЙйЛлПпФфЦцЧчШшЩщЪъЭэЮюЯяαβγδεζηθιλμνξοπρστᾠφχψΓΔΘΛΞΣΦΧΨΩʆʇʉʊʋʌʍʎʏʐʑʓʕʖʘʚʛʝʞʠʡʢʣʤʥʦʧʨʩʪʫʬʭȣȤȥȦȧȨȩȪȬȲȳȴȵȶȷȸȺȻȼȽȾȿɀɃɄɅɆɇɈɉᵫᵬᵭᵮᵰᵱᵲᵴᵵᵶᵷᵹᵺᵻᵼᵽᵾᶀᶁᶂᶃᶄᶅᶆᶇᶈᶉᶊᶋᶌᶍᶎᶏᶐᶑᶒᶓᶔᶕᶖᶗᶘᶙᶚ!@#$%^&*+=_(){}|\\/„,?<>~‡†”“‘’;:\\\"";
        public const string myascii64 = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ$#";

        public string Mystring { get { return mystring; } }

        public string MystringBase64 { get { return Convert.ToBase64String(Mystringbytes); } }

        public MyEncryptedSymbolString(byte[] b)
        {  
            mystring = "";
            for ( int i = 0; i < b.Length; i++ )
            {
                // A byte of value n becomes myascii256[n], appended one character per byte.
                mystring += MyEncryptedSymbolString.myascii256[b[i]];
            }
        }

        public MyEncryptedSymbolString(string s, modemysymbolstring modemysymbolstring)
        {
            // base256 mode takes s as already being symbol text; any other mode decodes s as
            // base64 first and maps the resulting bytes to symbols.
            if (modemysymbolstring == modemysymbolstring.base256)
                mystring = (string)s.Clone();
            else
            {
                var b = Convert.FromBase64String(s);
                mystring = "";
                for (int i = 0; i < b.Length; i++)
                {
                    mystring += MyEncryptedSymbolString.myascii256[b[i]];
                }
            }
        }

        public MyEncryptedSymbolString(string s, string passphrase)
        {
            // Only the symbol string of the helper's result is kept, and null is passed as the
            // third argument.
            mystring = EncryptionHelper.EncryptMySymbols(s, passphrase, null).Mystring;
        }


        public int Length { get { return mystring.Length; } }

        public override string ToString()
        {
            return mystring;
        }

        public string Decrypt(string passphrase, byte[] salt = null)
        {
            return EncryptionHelper.DecryptMySymbols(this, passphrase, salt);
        }
        public string Decrypt(string passphrase, string salt)
        {
            // The salt here must be symbol text, since it is turned into bytes with the same
            // reverse lookup used for the encrypted string.
            return EncryptionHelper.DecryptMySymbols(this, passphrase, getByteArrayFromSymbolString(salt));
        }

        public byte[] Mystringbytes
        {
            get
            {
                var a1 = new byte[mystring.Length];
                for (int i = 0; i < mystring.Length; i++)
                {
                    a1[i] = charToByte(mystring[i]);

                }
                return a1;
            }
        }

        public static byte[] StringToByteArrayFastest(string hex)
        {
            // An odd-length input is padded with a trailing zero digit, so "abc" is read as "abc0"
            // and gives the bytes 0xAB and 0xC0.
            if (hex.Length % 2 == 1)
                hex += "0";

            var arr = new byte[hex.Length >> 1];

            for (int i = 0; i < hex.Length >> 1; ++i)
            {
                arr[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));
            }

            return arr;
        }

        public static int GetHexVal(char hex)
        {
            int val = (int)hex;

            // Digits (below 58) subtract 48, uppercase letters (below 97) subtract 55, and
            // lowercase letters subtract 87. For example, 'F' is 70 - 55 = 15 and 'a' is 97 - 87 =
            // 10.
            return val - (val < 58 ? 48 : (val < 97 ? 55 : 87));
        }

        public static string ByteArrayToString(byte[] ba)
        {
            System.Text.StringBuilder hex = new System.Text.StringBuilder(ba.Length * 2);

            foreach (byte b in ba)
                hex.AppendFormat("{0:x2}", b);
            return hex.ToString();
        }

        public static string ByteArrayToStringBC(byte[] ba)
        {
            return BitConverter.ToString(ba).Replace("-", "");
        }

        public static byte[] HexStringToByteArray(string hex)
        {
            var hexlength = hex.Length;
            var bytes = new byte[hexlength / 2];
            // every two characters in the hex string is a byte.
            for (int i = 0; i < hexlength; i += 2) bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }

        public static string getSymbolStringFromHex(string myhexstring)
        {
            var b = StringToByteArrayFastest(myhexstring);

            string passwordsymbol = "";
            for (int i = 0; i < b.Length; i++)
            {
                passwordsymbol += MyEncryptedSymbolString.myascii256[b[i]];
            }

            return passwordsymbol;
        }

        public static string getHexStringFromSymbolString(string mysymbolstring)
        {
            var encryptedstringbytes = getByteArrayFromSymbolString(mysymbolstring);

            return MyEncryptedSymbolString.ByteArrayToString(encryptedstringbytes);
        }

        public static byte[] getByteArrayFromSymbolString(string mysymbolstring)
        {
            var a1 = new byte[mysymbolstring.Length];
            for (int i = 0; i < mysymbolstring.Length; i++)
            {
                a1[i] = charToByte(mysymbolstring[i]);

            }
            return a1;
        }

        public static byte charToByte(char c)
        {
            // Linear search over the first 256 alphabet positions. A character not found returns
            // 0, which is also the byte for the symbol at index 0.
            for (int i = 0; i < 256; i++)
            {
                if (myascii256[i] == c)
                    return (byte)i;
            }
            return 0;
        }

    }
}
