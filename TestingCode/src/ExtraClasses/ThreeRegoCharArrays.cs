/*
 * Holds three character arrays given to the constructor. The getters return those same arrays, so
 * changes made through one reference show up everywhere.
 */
using System.Runtime.Remoting.Channels;
using System.Windows.Forms;

namespace ExtraClasses
{
    public class ThreeRegoCharArrays
    {

        private char[] v1;
        private char[] v2;
        private char[] v3;


        public char[] V1 { get { return v1; } }

        public char[] V2 { get { return v2; } }

        public char[] V3 { get { return v3; } }
        
        public ThreeRegoCharArrays (char[] _v1, char[] _v2, char[] _v3)
        {

            v1 = _v1;
            v2 = _v2;
            v3 = _v3;
        }


    }
}
