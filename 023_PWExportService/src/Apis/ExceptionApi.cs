/*
 * Logs service errors both to the console and to the PWExportService log, which sits in the folder
 * of the executing assembly. The Exception overload logs the exception's full ToString text as the
 * detail.
 */
using System;
using System.IO;
using System.Reflection;
using Utils.API;

namespace PWExportService.Apis
{
    /// <summary>
    /// Journal des erreurs du service : PWExportService.log à côté de l'exe (et la console)
    /// </summary>
    public static class ExceptionApi
    {
        private static readonly LogApi _Log = new LogApi(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "PWExportService");

        public static void Log(string message, Exception exception, string method)
        {
            Log(message, exception.ToString(), method);
        }

        public static void Log(string message, string detail, string method)
        {
            Console.WriteLine("{0} : {1} : {2}", method, message, detail);
            // The method name prefixes the message so each log entry shows which operation failed.
            _Log.ecrire(method + " : " + message, detail);
        }
    }
}
