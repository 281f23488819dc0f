using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;

namespace Jalvavik.Fuse.SoldaTor
{
	public static class GlobalStrings
	{
		#region Delcarations

		/// <summary>
		/// Static fields start in text order, so this one has to stay above the login caption that
		/// appends to it. Moved below it, that caption would be just " Login".
		/// </summary>
		public static string FUSE_WINDOW_CAPTIONS				=	"Jalvavik FUSE";
		public static string JALVAVIK_FUSE_LOGIN				=	FUSE_WINDOW_CAPTIONS + " Login";

		/// <summary>
		/// This runs when the class is first used and creates Personal\Jalvavik\FUSE at once. An
		/// I/O error here surfaces as a TypeInitializationException.
		/// </summary>
		private static string jalvavikPath					= getOrCreatePath(Environment.GetFolderPath(Environment.SpecialFolder.Personal), 
																										"Jalvavik", "FUSE");

		/// <summary>
		/// This is the folder of the running executable with its separator kept: for
		/// C:\Fuse\Fuse.exe it is "C:\Fuse\". It must stay above DEFAULT_FIRMWARE_BASE_PATH, which
		/// is built from it.
		/// </summary>
		public static string ApplicationPath					=	Application.ExecutablePath.Substring(0, 
																											Application.ExecutablePath.LastIndexOf(Path.DirectorySeparatorChar))
																												+ Path.DirectorySeparatorChar;

		public static string DEFAULT_FIRMWARE_BASE_PATH = ApplicationPath
																										+ "DefaultFirmware" + Path.DirectorySeparatorChar;

		public static string MEDIA_LIB_BUTTON_TOOL_TIP		=	"Click to browse the library.";

		public static string PHRASE_SAMPLER_TOOL_TIP			=	"Phrase Sampler Controls";

		public static string BAND_TOOL_TIP								=	"Play/Stop Band Track";

		public static string CURRENT_VERSION							=	"Version 1.0.1";

		public static string COPYRIGHT_TEXT								=	"©2010 Jalvavik Musical Instruments Corporation. " +
																											"All rights reserved. JALVAVIK, the JALVAVIK logo and "			+
																											"JALVAVIK FUSE are trademarks of Jalvavik Musical "					+
																											"Instruments Corporation in the United States and/or "	+
																											"other countries.";

		// The MeLib password we use for encrypting/decrypting user's credentials in the flat files on their
		// local machine
		public static string FUSE_App_ID							=	"YOUR_APP_ID_HERE";

		#region AmpFuse absolute paths to load and save firmware files.

		// AmpData dir for ampFuseProAmpdata fw files.
		private static string _ampFuseFiles = null;

		// Backup dir for ampFuseProAmpdata folder backups.
		private static string _backupPath = null;

		// All directory names under AppData that house the media files.
		private static string _audioDirectory = null,
																	_midiDirectory = null,
																	_digitalAudioDir = null,
																	_presetsDirectory = null,
																	_updatesDirectory = null,
																	_updateArchivesDirectory = null;

		#endregion

		#endregion

		/// <summary>
		/// Returns the path to Documents per language.
		/// </summary>
		/// <returns></returns>
		private static string GetLocalizedDocuments()
		{
			// Documents folder name in Localized OSX is always a static string, even after language change
			// so we need absolute path to system's documents folder to 
			// create all FUSE associated folder files on local file system after every login.
			Process proc = new Process();
			proc.StartInfo.FileName = "osascript";
			proc.StartInfo.Arguments = "-e 'path to documents folder'";
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.RedirectStandardOutput = true;
			proc.Start();

			StreamReader strmReader = proc.StandardOutput;
			string mac_output = strmReader.ReadToEnd();
			string[] aux = mac_output.Split(':');
			string localizedDocuments = aux[aux.Length - 2];
			return localizedDocuments;
		}


		#region Properties

		/// <summary>
		/// Every read creates the folder again if it was removed. Setting it creates nothing; it
		/// clears the cached sub-folders so each is rebuilt under the new root on its next read.
		/// </summary>
		public static string FuseDocumentsPath
		{
			get { return getOrCreatePath(jalvavikPath);}
			set {
				jalvavikPath = value;
				// the sub-folders lie under the new path from now on
				_ampFuseFiles = _backupPath = _audioDirectory = _midiDirectory = _digitalAudioDir = null;
				_presetsDirectory = _updatesDirectory = _updateArchivesDirectory = null;
			}
		}

		public static string AmpFuseFilesPath
		{
			// The folder is created and cached on first read. If it is deleted later, the cached
			// path is still returned and the folder is not created again until FuseDocumentsPath
			// is set.
			get {
				if(_ampFuseFiles == null) {
					_ampFuseFiles = getOrCreatePath(FuseDocumentsPath, "AmpData");
				}
				return _ampFuseFiles;
			}
		}

		public static string BackupPath
		{
			get {
				if(_backupPath == null) {
					_backupPath = getOrCreatePath(FuseDocumentsPath, "Backups");
				}
				return _backupPath;
			}
		}

		public static string AudioFilesPath
		{
			get {
				if(_audioDirectory == null) {
					_audioDirectory = getOrCreatePath(FuseDocumentsPath, "Audio");
				}
				return _audioDirectory;
			}
		}

		public static string MidiFilesPath
		{
			get {
				if(_midiDirectory == null) {
					// This is built on AudioFilesPath, so reading it creates and caches the Audio
					// folder as well.
					_midiDirectory = getOrCreatePath(AudioFilesPath, "MIDI");
				}
				return _midiDirectory;
			}
		}

		public static string DigitalAudioFilesPath
		{
			get {
				if(_digitalAudioDir == null) {
					_digitalAudioDir = getOrCreatePath(AudioFilesPath, "WaveMP3");
				}
				return _digitalAudioDir;
			}
		}

		public static string PresetFilesPath
		{
			get {
				if(_presetsDirectory == null) {
					_presetsDirectory = getOrCreatePath(FuseDocumentsPath, "Presets");
				}
				return _presetsDirectory;
			}
		}

		public static string UpdateFilesPath
		{
			get {
				if(_updatesDirectory == null) {
					_updatesDirectory = getOrCreatePath(FuseDocumentsPath, "Updates");
				}
				return _updatesDirectory;
			}
		}

		public static string ArchivedUpdatesPath
		{
			get {
				if(_updateArchivesDirectory == null) {
					_updateArchivesDirectory = getOrCreatePath(UpdateFilesPath, "Archives");
				}
				return _updateArchivesDirectory;
			}
		}

		#endregion


		/// <summary>
		/// Only one level is undone, because replaced text is not scanned again: "&amp;amp;amp;"
		/// becomes "&amp;amp;" and "&amp;amp;amp;amp;" becomes "&amp;amp;amp;". "&amp;amp;apos;"
		/// becomes a plain apostrophe, and any other "&amp;amp;" is left as it is. A null input
		/// throws.
		/// </summary>
		public static string FixDoubleEncodedXml(string originalXml)
		{
			// Both ampToGrid and ampFuseGui were managing to save a double '&' for several types of escaped XML char sequences leading to invalid
			// inputs to xmlParse, such as '&' -> '&amp;' -> '&amp;amp;'.  This fixes this.

			string fixedXmlDoc = Regex.Replace(originalXml,
																					 "&amp;(?<entityContent>(amp)|(quot)|(apos)|(lt)|(gt)|(#x?[0-9a-fA-F]+));",
																					 (Match match) =>
																					 {
																						 string entityContent = match.Groups["entityContent"].Value;
																						 return entityContent == "apos" ? "'" : "&" + entityContent + ";";
																					 }
																				  );

			return fixedXmlDoc;
		}

		/// <summary>
		/// Combines the segments into a path, creating each directory along the way that doesn't exist yet.
		/// </summary>
		private static string getOrCreatePath(params string[] pathSegments)
		{
			// Each segment is combined onto the path so far and created if absent: ("D:\Docs",
			// "Jalvavik", "FUSE") checks D:\Docs, then D:\Docs\Jalvavik, then
			// D:\Docs\Jalvavik\FUSE. With no segments the result is null and nothing is created.
			string path = null;
			foreach(string segment in pathSegments) {
				path = path == null ? segment : Path.Combine(path, segment);
				if(!Directory.Exists(path)) {
					Directory.CreateDirectory(path);
				}
			}
			return path;
		}
	}
}
