/*
 * Holds one name and value pair. Clear starts the name as an empty string and the value as a new
 * plain Object, so Value is not null unless null is assigned.
 */
using System;
using System.Web;
using System.Web.Mail;

namespace PririNor.Utilities
{
    public class GSParameters
    {
        #region Atributos

        private String _sName;
        private Object _objValue;

        #endregion

        #region Construtores e Destrutores

        public GSParameters()
        {
            Clear();
        }

        /// <summary>
        /// Clear runs first and the arguments then replace both defaults, so a null argument is
        /// stored as null.
        /// </summary>
        public GSParameters(String sName, Object objValue)
        {
            Clear();

            Name = sName;
            Value = objValue;
        }

        #endregion

        private void Clear()
        {
            _sName = "";
            _objValue = new Object();
        }

        #region Implementação de Propriedades

        //
        //Propriedades padrões com operação get/set
        //

        public String Name
        {
            get { return _sName; }
            set { _sName = value; }
        }
        public Object Value
        {
            get { return _objValue; }
            set { _objValue = value; }
        }
        #endregion
    }
}
