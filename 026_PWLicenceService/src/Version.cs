/*
 * Reads the ProductVersion from the file version resource of the running service assembly.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace PWLicenceService
{
    static public class Version
    {
        static public string getVersion()
        {
            return System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }
    }
}
