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
                ? new IniSection(file.Data.Sections.GetSectionData(sectionName))
                : null;

        public IniSection Add(string sectionName)
        {
            file.Data.Sections.AddSection(sectionName);
            return this[sectionName];
        }
    }

    public class IniSection
    {
        internal IniSection(SectionData section)
        {
            Keys = new IniKeyCollection(section.Keys);
        }

        public IniKeyCollection Keys { get; }
    }

    public class IniKeyCollection
    {
        private readonly KeyDataCollection keys;

        internal IniKeyCollection(KeyDataCollection keys)
        {
            this.keys = keys;
        }

        // The key of that name, or null when the section has none.
        public IniKey this[string keyName] =>
            keys.ContainsKey(keyName) ? new IniKey(keys.GetKeyData(keyName)) : null;

        public IniKey Add(string keyName)
        {
            keys.AddKey(keyName);
            return this[keyName];
        }
    }
}
