/*
 * Returns the product version stored in the file resource of the assembly that contains this code.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace BelriRen
{
	public static class Version
	{
		public static string getVersion()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
			return fileVersionInfo.ProductVersion;
		}
	}
}
