// Part of the stand-in for the MadMilkman.Ini library (see IniFile.cs).
using IniParser.Model;

namespace MadMilkman.Ini
{
    public class IniSectionCollection
    {
        private readonly IniFile file;

        internal IniSectionCollection(IniFile file)
        {
            this.file = file;
        }

        // The section of that name, or null when the file has none.
        public IniSection this[string sectionName] =>
            file.Data.Sections.ContainsSection(sectionName)
                ? new IniSection(file, file.Data.Sections.GetSectionData(sectionName))
                : null;

        public IniSection Add(string sectionName)
        {
            file.Data.Sections.AddSection(sectionName);
            return this[sectionName];
        }
    }

    public class IniSection
    {
        internal IniSection(IniFile file, SectionData section)
        {
            Keys = new IniKeyCollection(file, section.Keys);
        }

        public IniKeyCollection Keys { get; }
    }

    public class IniKeyCollection
    {
        private readonly IniFile file;
        private readonly KeyDataCollection keys;

        internal IniKeyCollection(IniFile file, KeyDataCollection keys)
        {
            this.file = file;
            this.keys = keys;
        }

        // The key of that name, or null when the section has none.
        public IniKey this[string keyName] =>
            keys.ContainsKey(keyName) ? new IniKey(file, keys.GetKeyData(keyName)) : null;

        public IniKey Add(string keyName)
        {
            keys.AddKey(keyName);
            return this[keyName];
        }
    }
}
