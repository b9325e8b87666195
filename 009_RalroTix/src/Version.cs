/*
 * getVersion uses FileVersionInfo to return the product version recorded in the file of the
 * assembly that contains this class.
 */
using System;
using System.Reflection;
using System.Diagnostics;

namespace RalroTix
{
    public static class Version
    {
        public static String getVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            return fileVersionInfo.ProductVersion;
        }
    }
}
