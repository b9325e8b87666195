/*
 * Writes messages to a Windows event log through one shared instance, and SetLog does nothing
 * until Set has created that instance. Each entry gets a rising event ID. ExceptionApi joins an
 * exception chain into one string for such messages.
 */
using PWLicenceService.Enums;
using System;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;

namespace PWLicenceService.Apis
{
    public class EventLogApi
    {
        private int eventId;

        /// <summary>
        /// Instance of Event Viewer
        /// </summary>
        private static EventLogApi Instance { get; set; }

        /// <summary>
        /// Event Viewer Component
        /// </summary>
        private EventLog EventLog { get; set; }

        private EventLogApi()
        { }

        /// <summary>
        /// Initailize the API 
        /// </summary>
        /// <param name="eventLog"></param>
        public static void Set(EventLog eventLog)
        {
            if (Instance == null)
                Instance = new EventLogApi();

            // Calling Set again keeps the instance and its event ID counter but swaps the target
            // log.
            Instance.EventLog = eventLog;
        }

        /// <summary>
        /// Write in the Event Viewer
        /// </summary>
        /// <param name="message"></param>
        /// <param name="eventLogEntryType"></param>
        public static void SetLog(string message, EventLogEntryType eventLogEntryType)
        {
            try
            {
                // Before Set is called the message is dropped, and the catch below swallows any
                // write failure, so SetLog never throws to its caller.
                if (Instance != null)
                {
                    Instance.EventLog.WriteEntry(message, eventLogEntryType, Instance.eventId++);
                }
            }
            catch (Exception)
            {

            }
        }
    }

    public static class ExceptionApi
    {
        public static string ExceptionMessage(Exception ex)
        {
            string message = "";
            message = ex.Message;
            var ex2 = ex;
            int n = 0;

            // n is tested before it grows, so at most ten inner messages are added; a chain outer,
            // A, B gives "outer A B".
            while (ex2.InnerException != null && n++ < 10)
            {
                ex2 = ex2.InnerException;
                message = message + " " + ex2.Message;
            }

            return message;
        }
    }
}
