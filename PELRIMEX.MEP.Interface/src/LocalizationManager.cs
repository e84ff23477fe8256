using System.Globalization;
using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface
{
    /// <summary>
    /// The culture in which the windows of this assembly look up their localized texts
    /// (Properties.Resources).
    /// </summary>
    public static class LocalizationManager
    {
        public static CultureInfo UICulture
        {
            get { return Resources.Culture ?? CultureInfo.CurrentUICulture; }
            set { Resources.Culture = value; }
        }
    }
}
