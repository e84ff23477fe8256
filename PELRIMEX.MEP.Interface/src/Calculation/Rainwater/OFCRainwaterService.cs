/*
 * Opens the rainwater calculation window under the Brazilian Portuguese culture and afterwards
 * puts the previous thread cultures back. The thread's number formatting, the UI culture and the
 * resource lookup culture are all switched together before the dialog opens. The service also
 * exposes a static callback through which a document name can be supplied.
 */
using System.Globalization;
using System.Threading;

using PELRIMEX.MEP.Interface.Properties;
using PELRIMEX.MEP.Interface.UInterfaces.RainWater;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater
{
    public class OFCRainwaterService
    {
        /// <summary>
        /// Handlers receive the name by reference, so they can assign the current document's name
        /// into the caller's variable.
        /// </summary>
        public delegate void CurrentDocName(ref string sDocName);

        public static CurrentDocName OnCurrentDocName;

        /// <summary>
        /// Calcula e desenha vazões e condutores de chuva
        /// </summary>
        public static void OfcRainWater()
        {
            var oldCultureInfo = Thread.CurrentThread.CurrentCulture;
            var oldCultureUiInfo = Thread.CurrentThread.CurrentUICulture;
            var newCultureInfo = CultureInfo.CreateSpecificCulture("pt-BR");
            Thread.CurrentThread.CurrentCulture = newCultureInfo;
            Thread.CurrentThread.CurrentUICulture = newCultureInfo;
            // Setting Resources.Culture makes localized strings, such as the surface display
            // names, resolve in pt-BR while the window is open.
            Resources.Culture = newCultureInfo;

            // The window is shown modally here, and the culture is restored only after it closes.
            new RainwaterMainWindow().ShowDialog();

            // Restoration happens only when both saved cultures are non-null. The resource culture
            // is reset to the saved UI culture, not the formatting culture.
            if (oldCultureInfo != null && oldCultureUiInfo != null)
            {
                Thread.CurrentThread.CurrentCulture = oldCultureInfo;
                Thread.CurrentThread.CurrentUICulture = oldCultureUiInfo;
                Resources.Culture = oldCultureUiInfo;
            }
        }
    }
}
