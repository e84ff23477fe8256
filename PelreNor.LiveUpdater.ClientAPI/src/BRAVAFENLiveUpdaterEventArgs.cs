using System;

namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Represents an event custom Args class used for the OnBeforeUpdate LiveUpdater
    /// event.
    /// </summary>
    public class BRAVAFENLiveUpdaterEventArgs : EventArgs
    {

        #region "Member Variables"
        /// <summary>
        /// Handlers see true by default and must set false explicitly to stop the update.
        /// </summary>
        private bool _bCanStart;
        #endregion

        #region "Internal Constructor"
        /// <summary>
        /// Internal so only this library creates the args, guaranteeing the true default.
        /// </summary>
        internal BRAVAFENLiveUpdaterEventArgs()
            : base()
        {
            this._bCanStart = true;
        }

        #endregion

        #region "Public Properties"
        /// <summary>
        /// Gets or sets a value indicating if the update can start.
        /// </summary>
        public bool CanStart
        {
            get { return _bCanStart; }
            set { _bCanStart = value; }
        }
        #endregion
    }
}
