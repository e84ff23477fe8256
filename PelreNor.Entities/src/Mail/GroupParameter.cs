using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreNor.Entities.Mail
{
    /// <summary>
    /// Classe responsável pôr um grupo de parâmetros.
    /// </summary>
    internal class GroupParameter : IMailParamenter, IParentMailParameter
    {
        #region METHOD

        private IList<IMailParamenter> _lstParameters;

        /// <summary>
        /// Construtor responsável por criar uma instancia do group parameter.
        /// </summary>
        /// <param name="sIdentifier"></param>
        public GroupParameter(String sIdentifier)
        {
            Key = sIdentifier;
            _lstParameters = new List<IMailParamenter>();
        }
 
        /// <summary>
        /// MÉTODO QUE FARÁ A SUBSTITUIÇÃO DOS PARÂMETROS JUNTO AO TEXTO PASSADO PARA ELE.
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public string Replace(string sText)
        {
            // Each child sees the output of the previous one, so the order children were added
            // decides the result when their patterns overlap.
            string sReplacedText = sText;
            foreach (IMailParamenter objParametro in _lstParameters)
            {
                sReplacedText = objParametro.Replace(sReplacedText);
            }
            return sReplacedText;
        }

        public void AddParam(IMailParamenter objParam)
        {
            _lstParameters.Add(objParam);
        }

        public IMailParamenter GetParam(string sKey)
        {
            // Returns the first child with that key; later duplicates are kept but never found,
            // and a missing key gives null.
            return _lstParameters.FirstOrDefault(objItem => objItem.Key == sKey);
        }

        #endregion

        #region PROPERTY

        public string Key { get; private set; }

        #endregion

    }
}
