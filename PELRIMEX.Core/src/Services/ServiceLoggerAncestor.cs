/*
 * Provides a process-wide logging hook. Each constructed subclass becomes the static current
 * logger, and the static TryLog methods forward to it or do nothing when none has been created.
 */
using System;

namespace PELRIMEX.Core.Services
{
    public abstract class ServiceLoggerAncestor
    {
        private static ServiceLoggerAncestor _objCurrent;

        public abstract void AppendMessage(string sMessage);

        public abstract void AppendError(Exception excError);

        public ServiceLoggerAncestor()
        {
            // The last logger constructed replaces any earlier one, which then stops receiving
            // messages.
            _objCurrent = this;
        }

        public static void TryLogMessage(string sMessage)
        {
            if (_objCurrent != null)
            {
                _objCurrent.AppendMessage(sMessage);
            }
        }

        public static void TryLogError(Exception excError)
        {
            if (_objCurrent != null)
            {
                _objCurrent.AppendError(excError);
            }
        }
    }
}
