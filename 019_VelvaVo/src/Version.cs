/*
 * Returns the product version stored in the executing assembly's file version resource.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace VelvaVo
{
    public static class Version
    {
        public static string getVersion()
        {
          return  FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }
    }
}
