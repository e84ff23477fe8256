namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Represents the class used as a parameter to the TrayEventHandler of
    /// the OFCLiveUpdaterController.
    /// </summary>
    public class TrayEventHandlerArgs
    {

        #region "Member Variables"

        /// <summary>
        /// Defaults to false, so a handler that does nothing leaves the event reported as
        /// unhandled.
        /// </summary>
        private bool _bHandled;
        private IRestoreFromTray _objMinimizable;

        #endregion

        /// <summary>
        /// Initializes a TrayEventHandlerArgs instance
        /// </summary>
        /// <param name="objMinimizable">Represents the minimizable object FROM which it 
        /// executed</param>
        public TrayEventHandlerArgs(IRestoreFromTray objMinimizable)
        {
            // The object is stored as given; a null here is not rejected and reaches handlers as a
            // null Minimizable.
            this._objMinimizable = objMinimizable;
        }

        /// <summary>
        /// Gets the object THAT calls the TrayEventHandler
        /// </summary>
        public IRestoreFromTray Minimizable
        {
            get { return _objMinimizable; }
            // Settable so a handler can swap the object the caller acts on after the event
            // returns.
            set { _objMinimizable = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the TrayEventHandler was
        /// handled
        /// </summary>
        public bool Handled
        {
            get { return _bHandled; }
            set { _bHandled = value; }
        }

    }
}
