using System;

namespace PELRIMEX.MEP.Interface.Service
{
    /// <summary>
    /// Classe de tratamento no registro do usuario, interligada para todos os aplicativos reconhecidos
    /// </summary>
    public class ServiceRegistryMEP
    {
        /// <summary>
        /// Constante do Registry que identifica a versão utilizada pelo OFC
        /// </summary>
        public const string CONST_S_REGISTRY_ROOT_MEP = "SOFTWARE\\PelreNor\\Shared";

        // Constantes utilizadas pela classe para guardar os ultimos seleciondados do tipo MEP

        /// <summary>
        /// Constante que identifica a área Shared de comunicação entre aplicativos.
        /// </summary>
        public const string CONST_S_REGISTRY_SHARED_MEP = "MEP";

        /// <summary>
        /// Constante que identifica o local onde está sendo guardado as últimas seleções do usuário
        /// </summary>
        private const string CONST_S_LAST_AUTHOR_SELECTED_STYLE_MEP = "LAST_AUTHOR_SELECTED_STYLE_MEP";

        /// <summary>
        /// Constante que identifica o local onde está sendo guardado as últimas seleções do usuário
        /// </summary>
        private const string CONST_S_LAST_LINE_SELECTED_STYLE_MEP = "LAST_LINE_SELECTED_STYLE_MEP";

        /// <summary>
        /// Constante que identifica o local onde está sendo guardado as últimas seleções do usuário
        /// </summary>
        private const string CONST_S_LAST_DIAMETER_SELECTED_STYLE_MEP = "LAST_DIAMETER_SELECTED_STYLE_MEP";
  
        /// <summary>
        ///  Constante que identifica o local onde está sendo guardado o ultimo tipo de visualização de produtos selecionado pelo usuário
        /// </summary>
        private const string CONST_S_LAST_VIEW_TYPE_SELECTED_PRODUCTS_MEP = "LAST_VIEW_TYPE_SELECTED_PRODUCTS_MEP";


        /// <summary>
        /// Per-style values sit under Style\author\line\diameter below the MEP key, in the same
        /// HKCU root.
        /// </summary>
        public const string CONST_S_REGISTRY_SHARED_MEP_STYLE = CONST_S_REGISTRY_SHARED_MEP + "\\Style";


        /// <summary>
        /// Função que retorna o ultimo Autor Selecionado
        /// </summary>
        /// <param name="sAuthorNumber">retorna como parametro o numero do autor criado com base no GUID Criado</param>
        static public bool getLastAuthorNumberSelected(ref string sAuthorNumber)
        {
            // Returns false and leaves the ref argument untouched when no value is stored, so the
            // caller's prior value acts as the default.
            bool bReturn = false;

            // Pega chave principal do Registro
            Microsoft.Win32.RegistryKey objRootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT_MEP);

            // Cria a chave
            Microsoft.Win32.RegistryKey objKey = objRootKey.CreateSubKey(CONST_S_REGISTRY_SHARED_MEP);

            // The ValueCount test only skips the lookup when the key is empty; GetValue by itself
            // would return null in that case too.
            if (objKey.ValueCount > 0)
            {
                if (objKey.GetValue(CONST_S_LAST_AUTHOR_SELECTED_STYLE_MEP) != null)
                {
                    sAuthorNumber = objKey.GetValue(CONST_S_LAST_AUTHOR_SELECTED_STYLE_MEP).ToString();

                    bReturn = true;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Função que seta no registro o ultimo ID de Autor Selecionado
        /// </summary>
        /// <param name="sAuthorNumber">número do autor selecionado pelo usuário</param>
        static public void setLastAuthorNumberSelected(string sAuthorNumber)
        {
            // Pega chave principal do Registro
            Microsoft.Win32.RegistryKey objRootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT_MEP);

            // Cria a chave
            Microsoft.Win32.RegistryKey objKey = objRootKey.CreateSubKey(CONST_S_REGISTRY_SHARED_MEP);

            // SetValue(string, object) with a null value throws ArgumentNullException.
            objKey.SetValue(CONST_S_LAST_AUTHOR_SELECTED_STYLE_MEP, sAuthorNumber);
        }

        /// <summary>
        /// Função que retorna a ultima linha de instalações selecionado.
        /// </summary>
        /// <param name="sLineNumber">retorna o string do ID da linha de instalações selecionado</param>
        static public bool getLastLibraryNumberSelected(ref string sLineNumber)
        {
            // Same pattern as getLastAuthorNumberSelected, but for the last line value.
            bool bReturn = false;

            // Pega chave principal do Registro
            Microsoft.Win32.RegistryKey objRootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT_MEP);

            // Cria a chave
            Microsoft.Win32.RegistryKey objKey = objRootKey.CreateSubKey(CONST_S_REGISTRY_SHARED_MEP);

            if (objKey.ValueCount > 0)
            {
                if (objKey.GetValue(CONST_S_LAST_LINE_SELECTED_STYLE_MEP) != null)
                {
                    sLineNumber = objKey.GetValue(CONST_S_LAST_LINE_SELECTED_STYLE_MEP).ToString();

                    bReturn = true;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Função que grava no registro a ultima linha de instalação selecionada pelo usuário.
        /// </summary>
        /// <param name="sScheduleNumber"></param>
        static public void setLastLibraryNumberSelected(string sScheduleNumber)
        {
            // Pega chave principal do registro
            Microsoft.Win32.RegistryKey objRootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT_MEP);

            // Cria a chave
            Microsoft.Win32.RegistryKey objKey = objRootKey.CreateSubKey(CONST_S_REGISTRY_SHARED_MEP);

            objKey.SetValue(CONST_S_LAST_LINE_SELECTED_STYLE_MEP, sScheduleNumber);
        }

        /// <summary>
        /// Função que retorna do registro o ultimo diametro selecionado para os elementos
        /// </summary>
        /// <param name="sDiameter">retorna o diametro do elemento selecionado</param>
        static public bool getLastDiameterSelectedStyle(ref string sDiameter)
        {
            // Same pattern; the diameter is kept as text exactly as it was stored.
            bool bReturn = false;

            // Pega chave principal do Registro
            Microsoft.Win32.RegistryKey objRootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT_MEP);

            // Cria a chave
            Microsoft.Win32.RegistryKey objKey = objRootKey.CreateSubKey(CONST_S_REGISTRY_SHARED_MEP);

            if (objKey.ValueCount > 0)
            {
                if (objKey.GetValue(CONST_S_LAST_DIAMETER_SELECTED_STYLE_MEP) != null)
                {
                    sDiameter = objKey.GetValue(CONST_S_LAST_DIAMETER_SELECTED_STYLE_MEP).ToString();

                    bReturn = true;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Função que grava no registro o ultimo diametro selecionado pelo usuário.
        /// </summary>
        /// <param name="sDiameter"></param>
        static public void setLastDiameterSelectedStyle(string sDiameter)
        {
            // Pega chave principal do registro
            Microsoft.Win32.RegistryKey objRootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT_MEP);

            // Cria a chave
            Microsoft.Win32.RegistryKey objKey = objRootKey.CreateSubKey(CONST_S_REGISTRY_SHARED_MEP);

            objKey.SetValue(CONST_S_LAST_DIAMETER_SELECTED_STYLE_MEP, sDiameter);
        }

        /// <summary>
        /// Função que retorna do registro o tipo de visualização selecionada pelo usuário
        /// </summary>
        /// <returns>indica se havia no registro a última visualização de produtos</returns>
        static public bool getLastViewTypeSelectedProducts(ref string sViewType)
        {
            // Same pattern as the other getters, for the product view type.
            bool bReturn = false;

            // Pega chave principal do Registro
            Microsoft.Win32.RegistryKey objRootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT_MEP);

            // Cria a chave
            Microsoft.Win32.RegistryKey objKey = objRootKey.CreateSubKey(CONST_S_REGISTRY_SHARED_MEP);

            if (objKey.ValueCount > 0)
            {
                if (objKey.GetValue(CONST_S_LAST_VIEW_TYPE_SELECTED_PRODUCTS_MEP) != null)
                {
                    sViewType = objKey.GetValue(CONST_S_LAST_VIEW_TYPE_SELECTED_PRODUCTS_MEP).ToString();

                    bReturn = true;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Função que grava no registro o ultimo tipo de visualização  de produto selecionado pelo usuário.
        /// </summary>
        static public void setLastViewTypeSelectedProducts(string sViewType)
        {
            // Pega chave principal do registro
            Microsoft.Win32.RegistryKey objRootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT_MEP);

            // Cria a chave
            Microsoft.Win32.RegistryKey objKey = objRootKey.CreateSubKey(CONST_S_REGISTRY_SHARED_MEP);

            objKey.SetValue(CONST_S_LAST_VIEW_TYPE_SELECTED_PRODUCTS_MEP, sViewType);
        }

        /// <summary>
        /// Função que seta no registro o ultimo parametro selecionado sob uma linha de estilo selecionada pelo usuário
        /// </summary>
        /// <param name="sAuthorGUID">GUID do autor do estilo</param>
        static public void setLastStylePropertyChanged(string sAuthorGUID, string sLineGUID, string sNominalDiameter, string sPropertyID, string sPropertyValue)
        {
            // Each path part must be non-blank. Otherwise the call does nothing, because an empty
            // part would collapse the Author\Line\Diameter path.
            if (string.IsNullOrEmpty(sLineGUID) || sLineGUID.Trim().Length == 0 )
                return;

            if (string.IsNullOrEmpty(sPropertyID) || sPropertyID.Trim().Length == 0 )
                return;

            if (string.IsNullOrEmpty(sNominalDiameter) || sNominalDiameter.Trim().Length == 0 )
                return;

            if (string.IsNullOrEmpty(sAuthorGUID) || sAuthorGUID.Trim().Length == 0)
                return;

            // Pega chave principal do registro
            Microsoft.Win32.RegistryKey objRootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT_MEP);

            // Cria a chave
            Microsoft.Win32.RegistryKey objKey = objRootKey.CreateSubKey(CONST_S_REGISTRY_SHARED_MEP_STYLE + "\\" + sAuthorGUID + "\\" + sLineGUID + "\\" + sNominalDiameter);

            // A part that itself contains a backslash adds extra levels to the key path, so parts
            // should not contain backslashes.
            objKey.SetValue(sPropertyID, sPropertyValue);
        }

        public static string getPropertyData(string sAuthorGUID, string sLineGUID, string sNominalDiameter, string sPropName)
        {
            // Returns null when the property is not stored or was stored as a non-string type.
            // CreateSubKey creates the path if it is missing.
            string sValue = null;

            // Pega chave principal do registro
            Microsoft.Win32.RegistryKey objKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CONST_S_REGISTRY_ROOT_MEP
                                                                                                    + "\\" + CONST_S_REGISTRY_SHARED_MEP_STYLE
                                                                                                    + "\\" + sAuthorGUID
                                                                                                    + "\\" + sLineGUID
                                                                                                    + "\\" + sNominalDiameter);
            sValue = objKey.GetValue(sPropName) as string;

            return sValue;
        }
    } // end of ServiceRegistryMEP
} // end of namespace
