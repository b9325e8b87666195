/*
 * Returns the ProductVersion recorded in the file version info of the executing assembly's file on
 * disk.
 */
using System.Diagnostics;
using System.Reflection;

namespace EvbeRel.Extended {
	public static class Version {
		public static string getVersion() {
			Assembly _assemblyAPI = Assembly.GetExecutingAssembly();
			FileVersionInfo fileVersionInfoAPI = FileVersionInfo.GetVersionInfo(_assemblyAPI.Location);
			return fileVersionInfoAPI.ProductVersion;
		}
	}
}
