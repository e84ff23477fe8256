/*
 * Every overload sets up DAOController first and then the XML manager, so entities can reach
 * DAOController.DefaultManager and XmlManager.Current; call one before loading any entity.
 */
using System;
using MelnoNia.Core.DAO;
using PririNor.Database;
using MelnoNia.Core.XmlEntities;

namespace MelnoNia.Core {
    public static class SetupServices {

        public static void Initialize( String sConnectionString ) {

            DAOController.Initialize( sConnectionString );
            XmlManager.Initialize( );
        }

        /// <summary>
        /// bMultiConnection is passed to DAOController unchanged.
        /// </summary>
        public static void Initialize( String sConnectionString, bool bMultiConnection )
        {

            DAOController.Initialize(sConnectionString, bMultiConnection);
            XmlManager.Initialize();
        }

        public static void Initialize( GSIDatabase objDatabase ) {

            DAOController.Initialize( objDatabase );
            XmlManager.Initialize( );
        }

        public static void Initialize( IDAOManager objDAOManager ) {

            DAOController.Initialize( objDAOManager );
            XmlManager.Initialize( );
        }

        /// <summary>
        /// Lets the caller supply its own XML manager in place of the default XmlManager instance.
        /// </summary>
        public static void Initialize( IDAOManager objDAOManager, PelreNor.Basics.Entities.OFCXMLManager objXmlManager ) {

            DAOController.Initialize( objDAOManager );
            XmlManager.Initialize( objXmlManager );
        }
    }
}
