using System;
using System.IO;
using System.Net.Http;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Management;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;

namespace com.garravan.Client.Utils
{
	/// <summary>
	/// Input/Output helper.
	/// </summary>
	public class IOHelper
	{
		/// <summary>
		/// Converting a local path to a UNC path is not supported on this platform.
		/// </summary>
		/// <param name="path">The local path to convert into a UNC path</param>
		/// <exception cref="PlatformNotSupportedException">Always thrown.</exception>
		public static string ToUncPath(string path)
		{
			throw new PlatformNotSupportedException();
		}

		/// <summary>
		/// Determines whether a file path is on a remote drive.
		/// </summary>
		/// <param name="path">The file path to check if it is on a remote drive.</param>
		/// <returns>True if the file path is a network drive; otherwise, false.</returns>
		/// <remarks>Reference: http://bytes.com/topic/c-sharp/answers/774310-c-how-check-file-local-network</remarks>
		public static bool FilePathIsRemote(string path)
		{
			// null gets its own exception type so callers can tell it apart from an empty string.
			if (null == path)
				throw new ArgumentNullException();

			if (string.IsNullOrEmpty(path))
				throw new ArgumentException("An empty path was specified.");

			string[] prefixes = new string[] { @"\\" };
			for (int i = 0; i < prefixes.Length; i++)
			{
				string prefix = prefixes[i];
				// A UNC path such as \\server\share\file is treated as remote before the rooted
				// check, with no access to the share.
				if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
					return true;
			}

			if (!Path.IsPathRooted(path))
				throw new ArgumentException("The path provided must be absolute/rooted.");

			// For "C:\data\a.txt" the root is "C:\", and that drive is what gets classified.
			string pathRoot = Path.GetPathRoot(path);
			// A root that does not exist, such as an unmapped drive letter, throws instead of
			// returning false.
			if (Directory.Exists(pathRoot))
			{
				DriveInfo driveInfo = new DriveInfo(pathRoot);
				if (DriveType.Network == driveInfo.DriveType)
					return true;
			}
			else
				throw new DriveNotFoundException();

			return false;
		}

		/// <summary>
		/// Granting control to everyone is not supported on this platform.
		/// </summary>
		/// <exception cref="PlatformNotSupportedException">Always thrown.</exception>
		public static void GrantControlToWorld(string path)
		{
			throw new PlatformNotSupportedException();
		}

		static internal void GrantControlToWorldInternal(string path)
		{
		}

		/// <summary>
		/// Marks a file hidden, keeping its other attributes.
		/// </summary>
		/// <param name="path">The file to hide.</param>
		public static void HideFile(string path)
		{
			File.SetAttributes(path, File.GetAttributes(path) | FileAttributes.Hidden);
		}

		/// <summary>
		/// Getting the name of the "Everyone" group is not supported on this platform.
		/// </summary>
		/// <exception cref="PlatformNotSupportedException">Always thrown.</exception>
		public static string GetEveryoneAccountNameString()
		{
			throw new PlatformNotSupportedException();
		}

		/// <summary>
		/// Gets the assembly file version as a string from the specified assembly.
		/// </summary>
		/// <param name="assembly">Assembly.</param>
		public static string GetAssemblyFileVersion(Assembly assembly)
		{
			string result = "";

			try
			{
				// A missing or non-numeric FileVersion makes the Version constructor throw, and an
				// empty string is returned.
				Version vers = new Version(FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion);

				// Check that the string conversion will not throw an exception
				// (requirement for the Version.ToString() method):
				if (vers.Major >= 0 && vers.Minor >= 0 &&
					vers.Build >= 0 && vers.Revision >= 0 &&
					vers.Major <= 99999 && vers.Minor <= 99999 &&
					vers.Build <= 99999 && vers.Revision <= 99999)
					result = vers.ToString(4);
			}
			catch (Exception)
			{
			}

			return result;
		}
	}
}
