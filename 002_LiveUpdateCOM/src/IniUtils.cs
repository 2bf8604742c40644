/*
 * Reads and writes single keys in an INI file through the MadMilkman.Ini library, reloading the
 * file from disk on every call so nothing is cached between calls. Reads go through GetKey, which
 * substitutes an empty, unattached key whenever the file, section or key cannot be found or
 * loaded. The typed getter then returns the caller's default if the text will not parse. Writes go
 * through SetINIString, which loads the file, adds the section and key when absent, stores the
 * trimmed text and saves; the TrySet variants wrap it and drop any exception.
 */
using MadMilkman.Ini;
using System;
using System.Windows.Forms;

namespace LiveUpdateCOM
{
  public class IniUtils
  {
    private static IniKey GetKey(string FileName, string SectionName, string sKeyName)
    {
      IniFile settingsFile = new IniFile(new IniOptions());

      try
      {
        // 2021-04-06 Fix issue writing to ini file, this fixes many download errors
        settingsFile.Load(FileName);

        IniSection section = settingsFile.Sections[SectionName];
        // A null section or key is treated as absent and routed to a blank key, so callers fall
        // back to their default instead of failing.
        if (section == null)
        {
          return GetBlankIniKey(settingsFile, sKeyName);
        }

        IniKey key = section.Keys[sKeyName];
        if (key == null) 
        {
          return GetBlankIniKey(settingsFile, sKeyName);
        }
        else
        {
          return key;
        }
      }
      catch (System.Exception /* ex */)
      {
        // Any load or lookup failure, such as an unreadable file, also ends in a blank key, so
        // readers never see the exception.
        return GetBlankIniKey(settingsFile, sKeyName);
      }
    }

    private static IniKey GetBlankIniKey(IniFile settingsFile, string sKeyName)
    {
      // The key is created against the loaded file but not added to any section here, so it is
      // never written back.
      var key = new IniKey(settingsFile, sKeyName);
      key.Value = "";
      return key;
    }

    public static string GetINIString(string FileName, string SectionName, string sKeyName, string defaultValue)
    {
      if (GetKey(FileName, SectionName, sKeyName).TryParseValue<string>(out string v))
      {
        return v;
      }
      else
      {
        return defaultValue;
      }
    }

    public static float GetINIValue(string FileName, string SectionName, string sKeyName, float defaultValue)
    {
      if (GetKey(FileName, SectionName, sKeyName).TryParseValue<float>(out float v))
      {
        return v;
      }
      else
      {
        return defaultValue;
      }
    }

    public static DateTime GetINIDate(string FileName, string SectionName, string sKeyName, DateTime defaultValue = default)
    {
      if (GetKey(FileName, SectionName, sKeyName).TryParseValue<DateTime>(out DateTime v))
      {
        return v;
      }
      else
      {
        return defaultValue;
      }
    }

    public static bool GetINIBoolean(string FileName, string SectionName, string sKeyName, bool defaultValue = false)
    {
      //booleans should be stored as booleans, not as strings.
      if (GetKey(FileName, SectionName, sKeyName).TryParseValue<bool>(out bool v))
      {
        return v;
      }
      else
      {
        return defaultValue;
      }
    }
    public static void SetINIString(string FileName, string SectionName, string sKeyName, string KeyValue, bool VerifyFlag = false)
    {
      // Unlike the readers, this lets load and save failures reach the caller.
      IniFile settingsFile = new IniFile(new IniOptions());
      // 2021-04-06 Fix issue writing to ini file, this fixes many download errors
      settingsFile.Load(FileName);

      // The section and key are created when missing, so the first write to a new name succeeds;
      // the value is trimmed before storing, so leading and trailing spaces are lost.
      IniSection section = settingsFile.Sections[SectionName] ?? settingsFile.Sections.Add(SectionName);
      IniKey key = section.Keys[sKeyName];
      if (key == null)
      {
        key = section.Keys.Add(sKeyName);
      }
      key.Value = KeyValue.Trim();

      settingsFile.Save(FileName);
    }
    public static void SetINIValue(string FileName, string SectionName, string sKeyName, object KeyValue, bool VerifyFlag = false)
    {
      SetINIString(FileName, SectionName, sKeyName, KeyValue.ToString(), VerifyFlag);
    }

    public static void SetINIBoolean (string FileName, string SectionName, string sKeyName, bool KeyValue, bool VerifyFlag = false)
    {
      SetINIString(FileName, SectionName, sKeyName, KeyValue ? "true" : "false", VerifyFlag);
    }

    public static void SetINIDate (string FileName, string SectionName, string sKeyName, DateTime KeyValue, bool VerifyFlag = false)
    {
      // The date is formatted with the current culture, so the month abbreviation depends on the
      // machine's language settings.
      SetINIString(FileName, SectionName, sKeyName, KeyValue.ToString("MMM-dd-yyyy HH:mm:ss"), VerifyFlag);
    }

    public static void TrySetINIString (string FileName, string SectionName, string sKeyName, string KeyValue, bool VerifyFlag = false)
    {
      try
      {
        SetINIString(FileName, SectionName, sKeyName, KeyValue, VerifyFlag);
      }
      catch (System.Exception /* ex */)
      { }
    }
    public static void TrySetINIValue (string FileName, string SectionName, string sKeyName, object KeyValue, bool VerifyFlag = false)
    {
      // KeyValue.ToString() runs before the try in TrySetINIString, so a null KeyValue still
      // throws here.
      TrySetINIString(FileName, SectionName, sKeyName, KeyValue.ToString(), VerifyFlag);
    }

    public static void TrySetINIBoolean (string FileName, string SectionName, string sKeyName, bool KeyValue, bool VerifyFlag = false)
    {
      TrySetINIString(FileName, SectionName, sKeyName, KeyValue ? "true" : "false", VerifyFlag);
    }

    public static void TrySetINIDate (string FileName, string SectionName, string sKeyName, DateTime KeyValue, bool VerifyFlag = false)
    {
      TrySetINIString(FileName, SectionName, sKeyName, KeyValue.ToString("MMM-dd-yyyy HH:mm:ss"), VerifyFlag);
    }
  }
}
