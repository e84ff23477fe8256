using System;
using System.Globalization;
using System.Threading;
using PELRIMEX.Core.Utils;
using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Localization
{
    /// <summary>
    /// Switches the current thread's culture, UI culture and Resources.Culture to the user's
    /// default locale while it is in effect. Restore puts back the values captured here, on the
    /// same thread.
    /// </summary>
    public class OFCMEPCultureOverride
    {
        private CultureInfo _objPrevCulture = null!;
        private CultureInfo _objPrevUICulture = null!;
        /// <summary>
        /// Starts as the thread's current culture, so if the user locale cannot be read or parsed,
        /// the override keeps the current culture.
        /// </summary>
        private readonly CultureInfo _objCultureOverride = Thread.CurrentThread.CurrentCulture;

        public OFCMEPCultureOverride()
        {
            try
            {
                if (_objCultureOverride != null)
                {
                    string? locale = PInvokeHelper.GetUserDefaultLocaleName();
                    if (!string.IsNullOrEmpty(locale))
                    {
                        try
                        {
                            // Para solucionar incidencia en la que forzaba a poner inglés al detectar
                            // es-ES y es-MX, donde es-ES lo cambiaba a en-US y creaba un CultureInfo
                            // de en-US en lugar de lo correcto que es ES (es-ES).
                            if (locale.Contains("es-"))
                                locale = "es-ES";

                            // An invalid locale name throws here; the empty catch keeps the
                            // fallback culture from line 166.
                            _objCultureOverride = CultureInfo.CreateSpecificCulture(locale);
                        }
                        catch { }
                    }

                    // The previous values are captured just before the switch, so Restore reverts
                    // exactly what this instance changed.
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

        /// <summary>
        /// The finalizer runs on the finalizer thread, so Restore there affects that thread rather
        /// than the one that was switched. Use calls Restore explicitly to avoid this.
        /// </summary>
        ~OFCMEPCultureOverride()
        {
            Restore();
        }

        public void Restore()
        {
            try
            {
                // Null previous cultures mean the constructor failed before the switch, so there
                // is nothing to undo.
                if (_objPrevCulture != null && _objPrevUICulture != null)
                {
                    Thread.CurrentThread.CurrentCulture = _objPrevCulture;
                    Thread.CurrentThread.CurrentUICulture = _objPrevUICulture;
                    // Resources goes back to the previous UI culture, not the formatting culture,
                    // because it selects localized strings.
                    Resources.Culture = _objPrevUICulture;
                }
            }
            catch (Exception)
            {
            }
        }

        public static void Use(Action useAction)
        {
            if (useAction == null)
            {
                throw new ArgumentNullException(nameof(useAction));
            }

            var culture = new OFCMEPCultureOverride();
            try
            {
                useAction();
            }
            finally
            {
                // The finally block restores the culture even when the dialog throws. The
                // finalizer is suppressed so it does not apply it a second time later.
                culture.Restore();
                GC.SuppressFinalize(culture);
            }
        }
    }
}
