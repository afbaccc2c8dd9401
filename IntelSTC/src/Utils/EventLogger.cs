/*
 * Writes exception details to the Windows event log under a given source, and builds an installer
 * that registers such a source in the Application log. LogEvent formats the exception with
 * GetExtendedExceptionText and then writes it. MakeInstaller is separate and provides the
 * installer for the source.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Intel.STC.Utils
{
    public class EventLogger
    {
        /// <summary>
        /// Writes to an event log.
        /// </summary>
        public static void LogEvent(string source, Exception ex, EventLogEntryType elet, int id)
        {
            // Every exception from formatting or writing is swallowed, so logging never throws to
            // the caller and its own failures go unreported.
            try
            {
                string message = GetExtendedExceptionText(ex).ToString();
                EventLog.WriteEntry(source, message, elet, id);
            }
            catch (Exception) { }
        }
 
        /// <summary>
        /// Gets the exception message + inner exception messages.
        /// </summary>
        /// <param name="ex">exception to convert into debug text</param>
        /// <returns>the complete exception/inner exception tree
        ///          as a multiple line text value</returns>
        private static StringBuilder GetExtendedExceptionText(Exception ex)
        {
            // Sections appear in a fixed order: type and message, source, target site, the inner
            // chain, then the outer stack trace. An empty source or stack trace is left out, and
            // so is a null target site.
            StringBuilder msgBuilder = new StringBuilder();
            Exception innerException = null;
 
            // A null exception yields an empty builder, so LogEvent writes an empty message.
            if (ex == null)
            {
                return msgBuilder;
            }
 
            msgBuilder.Append("Exception:" + Environment.NewLine);
            msgBuilder.Append("\t" + ex.GetType().ToString() + "(" + ex.Message + ")" + Environment.NewLine);
 
            if (!string.IsNullOrEmpty(ex.Source))
            {
                msgBuilder.Append("Exception Source:" + Environment.NewLine);
                msgBuilder.Append("\t" + ex.Source + Environment.NewLine);
            }
 
            if (ex.TargetSite != null)
            {
                msgBuilder.Append("Target Site:" + Environment.NewLine);
                msgBuilder.Append("\t" + ex.TargetSite + Environment.NewLine);
            }
 
            if (ex.InnerException != null)
            {
                msgBuilder.Append("Inner Exception:" + Environment.NewLine);
 
                innerException = ex.InnerException;
                while (innerException != null)
                {
                    // Each inner exception is appended through its ToString, which includes its
                    // type, message and stack trace. The loop walks down until InnerException is
                    // null.
                    msgBuilder.Append(innerException + Environment.NewLine);
                    innerException = innerException.InnerException;
                }
            }
 
            if (!string.IsNullOrEmpty(ex.StackTrace))
            {
                msgBuilder.Append("Stack Trace:" + Environment.NewLine);
                msgBuilder.Append(ex.StackTrace + Environment.NewLine);
            }
 
            return msgBuilder;
        }

        /// <summary>
        /// Create the log installer.
        /// </summary>
        public static EventLogInstaller MakeInstaller(string source)
        {
            EventLogInstaller eli = new EventLogInstaller();
            eli.Source = source;
            // Registers the source under the standard Application log.
            eli.Log = "Application";
            return eli;
        }
    }
}
