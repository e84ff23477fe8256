/*
 * Keeps one process-wide AuthorControllerManager. Inside it, one ControllerLocationManager per
 * location number is built on first request and reused afterward. Initialize must run before
 * Current is used; until then Current is null.
 */
using PELRIMEX.Controller.Core.DAO;
using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Services
{
    public class AuthorControllerManager
    {
        /// <summary>
        /// Shared instance: Initialize sets it once and Dispose clears it.
        /// </summary>
        static private AuthorControllerManager _objCurrent;
        private IControllerDAOFactory _objControllerDAOFactory;
        private Dictionary<string, ControllerLocationManager> _mapManagerByLocationNumber;
        private ITypicalInboxServices _objInboxServices;

        #region Static Methods

        static public AuthorControllerManager Current
        {
            get
            {
                return _objCurrent;
            }
        }

        static public bool IsInitialized
        {
            get
            {
                return _objCurrent != null;
            }
        }

        /// <summary>
        /// A second call while an instance exists ignores the new factory.
        /// </summary>
        static public void Initialize(IControllerDAOFactory objControllerDAOFactory)
        {
            if (_objCurrent == null)
                _objCurrent = new AuthorControllerManager(objControllerDAOFactory);
        }

        /// <summary>
        /// Only drops the reference. A later Initialize builds a new instance with an empty set of
        /// location managers.
        /// </summary>
        static public void Dispose()
        {
            _objCurrent = null;
        }

        #endregion

        #region Constructors

        private AuthorControllerManager(IControllerDAOFactory objControllerDAOFactory)
        {
            _objControllerDAOFactory = objControllerDAOFactory;
            // Location numbers match case-insensitively.
            _mapManagerByLocationNumber = new Dictionary<string, ControllerLocationManager>(StringComparer.InvariantCultureIgnoreCase);
            _objInboxServices = new TypicalInboxServices(objControllerDAOFactory.LocalTypicalDAO);
        }
        #endregion

        #region Public Methodss

        /// <summary>
        /// A cache miss is detected by catching KeyNotFoundException and then building the manager.
        /// If the ControllerLocationManager constructor throws, for example for an unavailable
        /// location, nothing is cached, the exception reaches the caller, and the next call tries
        /// again.
        /// </summary>
        public ControllerLocationManager GetManager(ILOCATION objLocation)
        {
            try
            {
                return _mapManagerByLocationNumber[objLocation.Number];
            }
            catch (KeyNotFoundException)
            {
                var objManager = new ControllerLocationManager(objLocation, _objControllerDAOFactory);
                _mapManagerByLocationNumber[objLocation.Number] = objManager;
                return objManager;
            }
        }

        #endregion

        #region Public Properties

        public ITypicalInboxServices TypicalInboxServices => _objInboxServices;

        #endregion
    }
}
