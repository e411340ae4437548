/*
 * Wraps an EVDERIA.Common.Log in a process-wide singleton that writes to a fixed file under the
 * common application data folder. Callers go through Instance, and every method forwards to the
 * one shared writer.
 */
using System;
using System.IO;
using EVDERIA.Common;

namespace EVDERIA.Com {
    public class Log {
        // Static Members

        static EVDERIA.Common.Log _log = null;
        /// <summary>
        /// Static initializers run in textual order, so _log is set to null before this constructor
        /// assigns it; swapping the two declarations would leave _log null.
        /// </summary>
        static Log _instance = new Log();

        const string FILE_NAME = @"ValvaVexNetwork.log";

        private Log() {
            // Resolves to CommonApplicationData\Ixdavia\Logs\ValvaVexNetwork.log.
            _log = new EVDERIA.Common.Log(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Ixdavia\Logs"), FILE_NAME));
        }

        public static Log Instance {
            get {
                return _instance;
            }
        }

        public void LogAction(string action) {
            _log.Write(action);
        }

        public void LogError(string error) {
            _log.Write(@"ERROR - " + error);
        }

        public void LogException(string error, Exception e) {
            Write(error, e);
        }

        internal void Write(string error) {
            _log.Write(error);
        }

        internal void Write(string error, Exception e) {
            _log.Write(error, e);
        }
    }
}
