/*
 * Writes entries to the Windows event log under the source named by Config.EVENT_LOG_NAME,
 * wrapping System.Diagnostics.EventLog, whose name this class hides inside the namespace. Nothing
 * is written when that source is not registered, and every exception is swallowed, so logging
 * never fails a caller.
 */
using System;
using System.Diagnostics;

namespace EVDERIA.Common
{
    public class EventLog
    {
        public EventLog()
        {

        }
        /// <summary>
        /// Error entry: text, then the exception's message and stack trace, each on its own line.
        /// </summary>
        public static void WriteEntry(string text, Exception e)
        {
            WriteToEventLog(string.Format("{0}\n{1}\n{2}\n", text, e.Message, e.StackTrace), EventLogEntryType.Error);
        }


        public static void WriteEntry(string text)
        {
            WriteToEventLog(text, EventLogEntryType.Information);
        }

        public static void WriteToEventLog(string strErrDetail, EventLogEntryType type)
        {
            System.Diagnostics.EventLog evlog = new System.Diagnostics.EventLog();
            string strLogName;
            try
            {
                strLogName = Config.EVENT_LOG_NAME;

                if (!System.Diagnostics.EventLog.SourceExists(strLogName))
                    return;

                evlog.Source = strLogName;
                evlog.WriteEntry(strErrDetail, type);

                return;
            }
            catch
            {
            }
            finally
            {
                evlog.Dispose();
                evlog = null;
            }
        }



    }
}
