/*
 * Reads and writes single values in INI files through MadMilkman.Ini, loading the file again on
 * every call. Reads go through GetKey, which hands back a blank key instead of failing when the
 * file, section or key is missing or loading throws. The typed getters then return their default
 * whenever TryParseValue reports failure. Writes load the file, create the section and key as
 * needed, store the trimmed text and save the whole file. The boolean, date and object setters
 * turn their value into text first, and the Try variants swallow any exception from that path.
 */
using System;
using MadMilkman.Ini;

namespace LiveUpdateCOM
{
	public class IniUtils
	{
		/// <summary>
		/// Nothing is cached, so each call reads the current file contents. Any failure to load or
		/// find the key gives a blank key rather than an exception.
		/// </summary>
		private static IniKey GetKey(string FileName, string SectionName, string sKeyName)
		{
			var settingsFile = new IniFile(new MadMilkman.Ini.IniOptions());

			try
			{
				settingsFile.Load(FileName);
				var section = settingsFile.Sections[SectionName];
				if (section == null) return GetBlankIniKey(settingsFile, sKeyName);
				var key = section.Keys[sKeyName];
				if (key == null) return GetBlankIniKey(settingsFile, sKeyName);
				return key;
			}
			catch (Exception )
			{
				return GetBlankIniKey(settingsFile, sKeyName);
			}
		}

		/// <summary>
		/// The key is tied to the file object but is not added to any section here, so it only
		/// carries an empty value for parsing.
		/// </summary>
		private static IniKey GetBlankIniKey(IniFile settingsFile, string sKeyName)
		{
			var key = new IniKey(settingsFile, sKeyName);
			key.Value = "";
			return key;
		}

		public static string GetINIString(
			string FileName
			,string SectionName
			,string sKeyName
			,string defaultValue = ""
			)
		{
			string keyResult;
			if (!GetKey(FileName, SectionName, sKeyName).TryParseValue(out keyResult))
				return defaultValue;
			return keyResult;
		}

		public static float GetINIValue(
			string FileName
			,string SectionName
			,string sKeyName
			,float defaultValue
			)
		{
			float keyResult;
			if (!GetKey(FileName, SectionName, sKeyName).TryParseValue(out keyResult)) 
				return defaultValue;
			return keyResult;
		}

		public static DateTime GetINIDate(
			string FileName
			,string SectionName
			,string sKeyName
			,DateTime defaultValue = default
			)
		{
			DateTime keyResult;
			// With the default argument, a missing or unparsable date comes back as DateTime's
			// default, the earliest representable value.
			if (!GetKey(FileName, SectionName, sKeyName).TryParseValue(out keyResult)) 
				return defaultValue ;
			return keyResult;
		}

		public static bool GetINIBoolean(
			string FileName
			,string SectionName
			,string sKeyName
			,bool defaultValue
			)
		{
			bool keyValue;
			if (!GetKey(FileName, SectionName, sKeyName).TryParseValue(out keyValue)) 
				return defaultValue ;
			return keyValue;
		}

		public static void SetINIString(
			string FileName
			,string SectionName
			,string sKeyName
			,string KeyValue
			,bool VerifyFlag = false
			)
		{
			// Unlike the getters, loading is not guarded, so a missing or unreadable file throws
			// to the caller.
			var settingsFile = new IniFile(new MadMilkman.Ini.IniOptions());
			settingsFile.Load(FileName);
			// The ?? adds the section when it is absent; the next line looks it up again by name
			// to add a missing key.
			var key = (settingsFile.Sections[SectionName] ?? settingsFile.Sections.Add(SectionName)).Keys[sKeyName];
			if (key == null) key = settingsFile.Sections[SectionName].Keys.Add(sKeyName);
			// Leading and trailing spaces are dropped, and a null value throws before the file is
			// saved.
			key.Value = KeyValue.Trim();
			// The whole file is rewritten, not just the changed key.
			settingsFile.Save(FileName);
		}

		public static void SetINIValue(
			string FileName
			,string SectionName
			,string sKeyName
			,object KeyValue
			,bool VerifyFlag = false
			)
		{
			// A null KeyValue throws on ToString before any file access.
			SetINIString(FileName, SectionName, sKeyName, KeyValue.ToString(), VerifyFlag);
		}

		public static void SetINIBoolean(
			string FileName
			,string SectionName
			,string sKeyName
			,bool KeyValue
			,bool VerifyFlag = false
			)
		{
			// Stores lowercase "false" or "true" rather than bool.ToString's capitalised text.
			SetINIString(FileName, SectionName, sKeyName, (KeyValue == false ? "false" : "true"), VerifyFlag);
		}

		public static void SetINIDate(
			string FileName
			,string SectionName
			,string sKeyName
			,DateTime KeyValue
			,bool VerifyFlag = false
			)
		{
			// Writes an abbreviated month name from the current culture, a two-digit day, a
			// four-digit year and 24-hour time.
			SetINIString(FileName, SectionName, sKeyName, KeyValue.ToString("MMM-dd-yyyy HH:mm:ss"), VerifyFlag);
		}

		public static void TrySetINIString(
			string FileName
			, string SectionName
			, string sKeyName
			, string KeyValue
			, bool VerifyFlag = false
			)
		{
			try
			{
				// Any exception from loading, adding or saving is discarded, so the caller cannot
				// tell whether the write happened.
				SetINIString(FileName, SectionName, sKeyName, KeyValue, VerifyFlag);
			}
			catch (Exception )
			{
			}
		}

		public static void TrySetINIValue(
			string FileName
			,string SectionName
			,string sKeyName
			,object KeyValue
			,bool VerifyFlag = false
			)
		{
			TrySetINIString(FileName, SectionName, sKeyName, KeyValue.ToString(), VerifyFlag);
		}

		public static void TrySetINIBoolean(
			string FileName
			,string SectionName
			,string sKeyName
			,bool KeyValue
			, bool VerifyFlag = false
			)
		{
			TrySetINIString(FileName, SectionName, sKeyName, (KeyValue == false ? "false" : "true"), VerifyFlag);
		}

		public static void TrySetINIDate(
			string FileName
			,string SectionName
			,string sKeyName
			,DateTime KeyValue
			,bool VerifyFlag = false
			)
		{
			TrySetINIString(FileName, SectionName, sKeyName, KeyValue.ToString("MMM-dd-yyyy HH:mm:ss"), VerifyFlag);
		}
	}
}
