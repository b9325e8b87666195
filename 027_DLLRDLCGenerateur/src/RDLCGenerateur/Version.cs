/*
 * Reads the product version recorded in the file of the currently executing assembly and returns
 * it as a string.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace RDLCGenerateur
{
    public static class Version
    {
        public static string getVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assembly.Location);
            return fvi.ProductVersion;
        }

    }
}
