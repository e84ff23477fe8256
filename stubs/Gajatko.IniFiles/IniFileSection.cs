// Stand-in for the Gajatko.IniFiles library: one section of an IniFile, its values read and
// written by key.
using IniParser.Model;

namespace Gajatko.IniFiles
{
    public class IniFileSection
    {
        private readonly IniData _objData;
        private readonly string _sName;

        internal IniFileSection(IniData objData, string sName)
        {
            _objData = objData;
            _sName = sName;
        }

        /// <summary>
        /// The value of the key; null when the section or the key does not exist.
        /// </summary>
        public string this[string sKey]
        {
            get
            {
                if (!_objData.Sections.ContainsSection(_sName))
                {
                    return null;
                }

                return _objData.Sections[_sName][sKey];
            }
            set
            {
                if (!_objData.Sections.ContainsSection(_sName))
                {
                    _objData.Sections.AddSection(_sName);
                }

                _objData.Sections[_sName][sKey] = value;
            }
        }
    }
}
