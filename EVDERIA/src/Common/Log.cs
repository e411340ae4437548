/*
 * Sends text to a size-rolled log file through NLog, honouring the EvderiaLoggingEnabled setting.
 * The constructor builds a new NLog configuration from Config's layout and size limits and
 * installs it process-wide; since the logger is static, every Log instance writes to the file
 * configured most recently.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;
namespace EVDERIA.Common
{
    public class Log
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private bool _enabled;

        public Log(string fileName)
        {
            // Records progress for the event log message: "0" means reading the setting failed,
            // "1" means configuring NLog failed.
            string line = "0";
            if (String.IsNullOrEmpty(fileName))
                throw new ArgumentNullException("fileName");

            try
            {
                _enabled = Config.EvderiaLoggingEnabled;
                line = "1";

                ConfigLogger(fileName);
            }
            catch (Exception e)
            {
                EventLog.WriteEntry(string.Format("Can't open log file: '{0}'\n{1}\nline:{2}", fileName == null ? "NULL" : fileName, e.Message, line), e);
                _enabled = false;
                throw e;
            }


        }

        private void ConfigLogger(string filename)
        {
            // Step 1. Create configuration object 
            LoggingConfiguration config = new LoggingConfiguration();

            // Step 2. Create targets and add them to the configuration 

            //File Target
            FileTarget fileTarget = new FileTarget();
            config.AddTarget("file", fileTarget);
            // Step 3. Set target properties 
            fileTarget.FileName = filename;
            fileTarget.Layout = Config.LogLayout;
            fileTarget.MaxArchiveFiles = Config.MaxLogFiles;
            fileTarget.ArchiveAboveSize = Config.MaxLogSize;
            fileTarget.Footer = " ";



            // Step 4. Define rules 
            LoggingRule rule = new LoggingRule("*", LogLevel.Debug, fileTarget);
            config.LoggingRules.Add(rule);

            // Step 5. Activate the configuration 

            LogManager.Configuration = config;
        }

        public void Write(string text, Exception e)
        {
            string exc = string.Format("{0}\n{1}\n{2}", text, e.Message, e.StackTrace);
            this.Write(exc);
        }

        public void Write(string text)
        {
            // When disabled, nothing is logged, including the exception text built by the other
            // overload.
            if (!_enabled)
                return;
            logger.Error(text);
        }


    }
}
