/*
 * Resolves the application's standard folders as strings ending in a backslash, built from special
 * folders or the entry assembly's location. Each property computes its path on first read, passes
 * it through StoredPath so all paths share one separator and case form, and caches it in a static
 * field; most also create the directory. ConfigurationPath reuses ExePath and UserPath reuses
 * DataPath, so they return the same strings.
 */
using System;
using System.IO;
using System.Reflection;

namespace ELBEREN.CoreStorage
{
	public static class ELBERENEnvironment
	{
		#region - konstanten -
		/// <summary>
		/// GetFolderPath results carry no trailing separator, hence the leading backslash; the
		/// trailing one lets callers append file names directly.
		/// </summary>
		private const string ROOTPATH_EXT						= @"\Netzmanager\";
		private const string DATAPATH_EXT						= @"\Netzmanager\";
		private const string TEMPDATAPATH_EXT					= @"\Netzmanager\tmp\";
		private const string CONFIGURATIONPATH_EXT				= @"Configuration\";
		private const string USERPATH_EXT						= @"";
		#endregion

		#region - member -
		/// <summary>
		/// Each stays null until its property is first read, then holds the resolved path; a
		/// non-null value skips all further work, including the directory check.
		/// </summary>
		private static string exepath = null;
		private static string rootpath = null;
		private static string programdatapath = null;
		private static string datapath = null;
		private static string tempdatapath = null;
		private static string docpath = null;
		private static string configurationpath = null;
		private static string userpath = null;
		#endregion

		#region - eigenschaften -

		public static string																	ExePath
		{
			get
			{
				if (exepath != null)
					return exepath;

				// The empty result when there is no entry assembly is not cached, so a later read
				// tries again.
				Assembly	ass = Assembly.GetEntryAssembly();
				if (ass == null)
					return "";

				string		exe = System.IO.Path.GetDirectoryName(ass.Location);
				exepath = StoredPath(exe);
				// GetDirectoryName drops the trailing separator, so one is added back; a drive
				// root such as "c:\" already ends in one.
				if (!exepath.EndsWith(@"\"))
					exepath += @"\";

				return exepath;
			}
		}

		/// <summary>
		/// root path
		/// </summary>
		public static string														RootPath
		{
			get
			{
				if (rootpath != null)
					return rootpath;

				string		root = null;

				// ProgramFiles
				root = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + ROOTPATH_EXT;

				// For example "C:\Program Files" becomes "c:\program files\netzmanager\" on Windows.
				rootpath = StoredPath(root);
				if (!Directory.Exists(rootpath))
					Directory.CreateDirectory(rootpath);

				return rootpath;
			}
		}

		/// <summary>
		/// program data directory path
		/// </summary>
		public static string														ProgramDataPath
		{
			get
			{
				if (programdatapath != null)
					return programdatapath;

				string		root = null;

				// This is the machine-wide folder, while DataPath uses the per-user one with the
				// same suffix, giving two separate folders.
				root = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + DATAPATH_EXT;

				programdatapath = StoredPath(root);
				if (!Directory.Exists(programdatapath))
					Directory.CreateDirectory(programdatapath);

				return programdatapath;
			}
		}

		/// <summary>
		/// data directory path
		/// </summary>
		public static string														DataPath
		{
			get
			{
				if (datapath != null)
					return datapath;

				string		root = null;

				// AppData
				root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + DATAPATH_EXT;

				datapath = StoredPath(root);
				if (!Directory.Exists(datapath))
					Directory.CreateDirectory(datapath);

				return datapath;
			}
		}

		/// <summary>
		/// tmp data directory path
		/// </summary>
		public static string														TempDataPath
		{
			get
			{
				if (tempdatapath != null)
					return tempdatapath;

				string		root = null;

				// AppData
				root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + TEMPDATAPATH_EXT;

				// Unlike the other data folders, this one is not created here, so code writing
				// into it must create it first.
				tempdatapath = StoredPath(root);

				return tempdatapath;
			}
		}

		/// <summary>
		/// document directory path
		/// </summary>
		public static string														DocumentPath
		{
			get
			{
				if (docpath != null)
					return docpath;

				docpath = StoredPath(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
				// GetFolderPath gives no trailing separator, so one is appended to match the other
				// properties.
				if (!docpath.EndsWith(@"\"))
					docpath += @"\";

				return docpath;
			}
		}


		/// <summary>
		/// configuration directory path
		/// </summary>
		public static string														ConfigurationPath
		{
			get
			{
				if (configurationpath != null)
					return configurationpath;

				configurationpath = ExePath;

				if (!Directory.Exists(configurationpath))
					Directory.CreateDirectory(configurationpath);

				return configurationpath;
			}
		}

		/// <summary>
		/// user directory path
		/// </summary>
		public static string														UserPath
		{
			get
			{
				if (userpath != null)
					return userpath;

				userpath = DataPath;
				if (!Directory.Exists(userpath))
					Directory.CreateDirectory(userpath);

				return userpath;
			}
		}
		#endregion

		#region - methoden -
		/// <summary>
		/// Paths are stored with backslashes only. Where the file system ignores case (Windows) they are lower-case too,
		/// so callers can compare them as plain strings; elsewhere each keeps the case the system gives.
		/// </summary>
		internal static string StoredPath(string path)
		{
			// On Windows, "C:/Data/Sub" becomes "c:\data\sub"; elsewhere "/home/x" keeps its case
			// and becomes "\home\x".
			return (Path.DirectorySeparatorChar == '\\' ? path.ToLower() : path).Replace('/', '\\');
		}
		#endregion
	}
}
