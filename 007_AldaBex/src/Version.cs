/*
 * Returns the product version recorded in the file of the assembly that contains this code.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace AldaBex
{
    public static class Version
    {
        public static string getVersion()
        {
            Assembly assemb = Assembly.GetExecutingAssembly();
            FileVersionInfo ver = FileVersionInfo.GetVersionInfo(assemb.Location);

            return ver.ProductVersion;
        }


    }


}
