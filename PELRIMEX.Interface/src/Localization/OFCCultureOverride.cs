using System;
using System.Globalization;
using System.Threading;
using PELRIMEX.Core.Utils;
using PELRIMEX.Interface.Properties;

namespace PELRIMEX.Interface.Localization
{
    /// <summary>
    /// Switches the current thread's culture, UI culture and Resources.Culture to the user's
    /// default locale while it is in effect. Restore puts back the values captured here, on the
    /// same thread. The same as PELRIMEX.MEP.Interface's OFCMEPCultureOverride, for this assembly's
    /// resources.
    /// </summary>
    public class OFCCultureOverride
    {
        private CultureInfo _objPrevCulture = null;
        private CultureInfo _objPrevUICulture = null;
        /// <summary>
        /// Starts as the thread's current culture, so if the user locale cannot be read or parsed,
        /// the override keeps the current culture.
        /// </summary>
        private readonly CultureInfo _objCultureOverride = Thread.CurrentThread.CurrentCulture;

        public OFCCultureOverride()
        {
            try
            {
                if (_objCultureOverride != null)
                {
                    string sLocale = PInvokeHelper.GetUserDefaultLocaleName();
                    if (!string.IsNullOrEmpty(sLocale))
                    {
                        try
                        {
                            // Any Spanish locale is taken as es-ES.
                            if (sLocale.Contains("es-"))
                                sLocale = "es-ES";

                            _objCultureOverride = CultureInfo.CreateSpecificCulture(sLocale);
                        }
                        catch { }
                    }

                    _objPrevCulture = Thread.CurrentThread.CurrentCulture;
                    _objPrevUICulture = Thread.CurrentThread.CurrentUICulture;

                    Thread.CurrentThread.CurrentCulture = _objCultureOverride;
                    Thread.CurrentThread.CurrentUICulture = _objCultureOverride;

                    Resources.Culture = _objCultureOverride;
                }
            }
            catch (Exception)
            {
            }
        }

        ~OFCCultureOverride()
        {
            Restore();
        }

        public void Restore()
        {
            try
            {
                if (_objPrevCulture != null && _objPrevUICulture != null)
                {
                    Thread.CurrentThread.CurrentCulture = _objPrevCulture;
                    Thread.CurrentThread.CurrentUICulture = _objPrevUICulture;
                    Resources.Culture = _objPrevUICulture;
                }
            }
            catch (Exception)
            {
            }
            // Restored once: the finalizer must not set the shared resource culture back later.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs useAction under the override and restores the culture afterwards, also when it throws.
        /// </summary>
        public static void Use(Action useAction)
        {
            if (useAction == null)
            {
                throw new ArgumentNullException("useAction");
            }

            OFCCultureOverride objCulture = new OFCCultureOverride();
            try
            {
                useAction();
            }
            finally
            {
                objCulture.Restore();
            }
        }
    }
}
