/*
 * Keeps a single registered flag in a static field. Each new instance overwrites it for the whole
 * process, and IsProgramRegistered reads false until some instance has been constructed.
 */
using ExtraClasses;
using Google.Apis.Calendar.v3.Data;
using System.Collections.Immutable;
using System.Data.SqlTypes;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Remoting.Channels;
using System.Windows.Forms;

namespace ExtraClasses
{
    public class ProgramRegistration
    {

        private static bool _isProgramRegistered;

        public ProgramRegistration(bool isProgramRegistered)
        {
            _isProgramRegistered = isProgramRegistered;
        }

        public static bool IsProgramRegistered { get { return _isProgramRegistered; } }



    }
}
