// Stand-in for the Gajatko.IniFiles library: an INI file read into memory, its sections read and
// written by name, saved back to a file. ini-parser does the parsing and the writing.
using System.IO;
using IniParser;
using IniParser.Model;

namespace Gajatko.IniFiles
{
    public class IniFile
    {
        private readonly IniData _objData;

        private IniFile(IniData objData)
        {
            _objData = objData;
        }

        /// <summary>
        /// Reads the file; a file that does not exist yet reads as an empty INI file, which Save
        /// then creates.
        /// </summary>
        public static IniFile FromFile(string sPath)
        {
            if (!File.Exists(sPath))
            {
                return new IniFile(new IniData());
            }

            return new IniFile(new FileIniDataParser().ReadFile(sPath));
        }

        /// <summary>
        /// The section of that name; reading a key of a section that does not exist gives null,
        /// writing one adds the section.
        /// </summary>
        public IniFileSection this[string sSectionName]
        {
            get { return new IniFileSection(_objData, sSectionName); }
        }

        public void Save(string sPath)
        {
            new FileIniDataParser().WriteFile(sPath, _objData);
        }
    }
}
