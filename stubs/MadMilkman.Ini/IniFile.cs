// Stand-in for the MadMilkman.Ini library, which no package registry here serves. It holds only the members that
// LiveUpdateCOM's IniUtils calls, and hands the reading and writing of the file on to the package
// ini-parser-netstandard. Section and key names match without regard to case, as in Windows INI files, and keys are
// written as plain key=value lines.
using System.Text;
using IniParser;
using IniParser.Model;

namespace MadMilkman.Ini
{
    public class IniOptions
    {
    }

    public class IniFile
    {
        private IniData data = new IniDataCaseInsensitive();

        public IniFile(IniOptions options)
        {
            Sections = new IniSectionCollection(this);
        }

        public IniSectionCollection Sections { get; }

        internal IniData Data => data;

        // Throws when the file is missing or can't be read.
        public void Load(string filePath)
        {
            data = Parser().ReadFile(filePath, Encoding.UTF8);
        }

        // Writes with the settings of the parser that loaded the file.
        public void Save(string filePath)
        {
            Parser().WriteFile(filePath, data, new UTF8Encoding(false));
        }

        private static FileIniDataParser Parser()
        {
            var parser = new FileIniDataParser();
            parser.Parser.Configuration.CaseInsensitive = true;
            parser.Parser.Configuration.AssigmentSpacer = "";
            return parser;
        }
    }
}
