/*
 * Returns the product version string stored in the version resource of the assembly that holds
 * this code.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Data.Entity;

namespace EvbeRel.Params {
	public static class Version {

        public static string getVersion() {

            Assembly lAssembly = Assembly.GetExecutingAssembly();
            FileVersionInfo lFileVersionInfo = FileVersionInfo.GetVersionInfo(lAssembly.Location);

            // This is read from the file's version resource, so it may differ from the assembly
            // version.
            return lFileVersionInfo.ProductVersion;    
        }   
    }
}
