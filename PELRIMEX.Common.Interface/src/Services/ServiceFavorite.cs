using System;
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Common.Interface.Services
{
    /// <summary>
    /// Classe para manipulação das informações sobre os itens favoritos
    /// </summary>
    public static class ServiceFavorite
    {
        /// <summary>
        /// Upper bound on favorites per group. SaveNewFavorite and SaveFavorite refuse to add once
        /// a group already holds this many, so a group never goes past 100 through these methods.
        /// </summary>
        public const int G_I_MAX_FAVORITES_PER_GROUP = 100;
        /// <summary>
        /// Fixed number of the product favorites group. Initialize creates it under this number,
        /// and GetProductFavoritesGroup looks it up by the same value, so the two must stay in
        /// step.
        /// </summary>
        private const string CONST_S_DEFAULT_PRODUCT_FAVORITE_GROUP = "FAVORITE";

        /// <summary>
        /// Stays null until Initialize runs and again after Dispose. Most methods call it without
        /// checking for null. IsLinkedToAnyFavorite checks and returns false instead.
        /// </summary>
        private static IFavoriteDAO _objFavoriteDAO;

        /// <summary>
        /// Raised again with the sender and arguments from the DAO when the DAO reports that its
        /// source changed outside this system.
        /// </summary>
        public static event EventHandler OnFavoritesSourceChangedOutsideSystem;
        public static event FavoriteErrorHandler OnInitializingError;
        public static event FavoriteErrorHandler OnSavingFavoritesError;
        public static event FavoriteErrorHandler OnSavingGroupsError;
        public static event FavoriteErrorHandler OnRemovingFavoritesError;
        public static event FavoriteErrorHandler OnRemovingGroupsError;
        public static event FavoriteErrorHandler OnListingGroupsError;
        public static event FavoriteErrorHandler OnListingFavoritesError;

        #region Handling events

        /// <summary>
        /// Each CallOn helper raises its event only when there is a handler, so with no subscriber
        /// the error is silently dropped.
        /// </summary>
        private static void CallOnInitializingError(Exception excError)
        {
            if (OnInitializingError != null)
                OnInitializingError(excError);
        }

        private static void CallOnReadingFavoritesError(Exception excError)
        {
            if (OnListingFavoritesError != null)
                OnListingFavoritesError(excError);
        }

        private static void CallOnReadingGroupsError(Exception excError)
        {
            if (OnListingGroupsError != null)
                OnListingGroupsError(excError);
        }

        private static void CallOnSavingGroupsError(Exception excError)
        {
            if (OnSavingGroupsError != null)
                OnSavingGroupsError(excError);
        }

        private static void CallOnSavingFavoritesError(Exception excError)
        {
            if (OnSavingFavoritesError != null)
                OnSavingFavoritesError(excError);
        }

        private static void CallOnRemovingFavoritesError(Exception excError)
        {
            if (OnRemovingFavoritesError != null)
                OnRemovingFavoritesError(excError);
        }

        private static void CallOnRemovingGroupsError(Exception excError)
        {
            if (OnRemovingGroupsError != null)
                OnRemovingGroupsError(excError);
        }

        #endregion

        /// <summary>
        /// Inicializa os membros do serviço
        /// </summary>
        public static void Initialize()
        {
            try
            {
                // Instancia o DAO para fazer as operações de E/S
                _objFavoriteDAO = ServiceManager.Current.FavoriteDAO;
                
                // Gera um novo evento quando os favoritos são modificados pelo DAO (fora desse sistema)
                _objFavoriteDAO.OnFavoritesChangedOutsideSystem += _objFavoritesDAO_OnFavoritesChangedOutsideSystem;

                // Verifica se o grupo de produtos favoritos existe
                // Se não existe, cria
                PELRIMEXFavoriteGroup objGroup = GetProductFavoritesGroup();
                // Creates the product group on first run only, so that SaveNewFavorite and
                // ShowLimitReachedWarningMessage can rely on it existing afterwards.
                if(objGroup == null)
                {
                    // Created with the locked flag set to true.
                    objGroup = new PELRIMEXFavoriteGroup(CONST_S_DEFAULT_PRODUCT_FAVORITE_GROUP, GetFavoriteProductGroupDefaultName(), true);
                    // A failure here goes to OnSavingGroupsError, not OnInitializingError, because
                    // SaveGroup catches its own exceptions.
                    SaveGroup(objGroup);
                }

                // Carrega os grupos de favoritos
                IList<PELRIMEXFavoriteGroup> lstGroups = new List<PELRIMEXFavoriteGroup>();
                // Reads through the cache, so later calls can reuse these groups without going
                // back to disk.
                LoadGroups(lstGroups);

                // Carrega os favoritos
                List<IIDSFavorite> lstFavorites = new List<IIDSFavorite>();
                // Neither the loaded groups nor the gathered favorites are kept. Initialize
                // exposes no result from this loop.
                foreach (PELRIMEXFavoriteGroup objIterGroup in lstGroups)
                {
                    lstFavorites.AddRange(objIterGroup.Favorites);
                }
            }
            catch (Exception excError)
            {
                // Only exceptions that escape the wrapped calls reach here, such as a null DAO
                // from ServiceManager or an error while subscribing to its event.
                CallOnInitializingError(excError);
            }
        }

        /// <summary>
        /// Libera recursos utilizados
        /// </summary>
        public static void Dispose()
        {
            // Libera DAO
            _objFavoriteDAO = null;
        }

        private static void _objFavoritesDAO_OnFavoritesChangedOutsideSystem(object sender, EventArgs e)
        {
            if (OnFavoritesSourceChangedOutsideSystem != null)
                OnFavoritesSourceChangedOutsideSystem(sender, e);
        }

        /// <summary>
        /// Função que retorna o nome padrão (default) do grupo de produtos favoritos
        /// </summary>
        public static string GetFavoriteProductGroupDefaultName()
        {
            return Properties.Resources.FavoriteProductGroup_DefaultName;
        }
        
        /// <summary>
        /// Função que cria um novo grupo de favoritos dado um número, nome e flag de bloqueado
        /// </summary>
        public static PELRIMEXFavoriteGroup SaveNewGroup(string sNumber, string sName, bool bLocked)
        {
            try
            {
                PELRIMEXFavoriteGroup objGroup = new PELRIMEXFavoriteGroup(sNumber, sName, bLocked);
                SaveGroup(objGroup);
                return objGroup;
            }
            catch (Exception excError)
            {
                CallOnSavingGroupsError(excError);
                return null;
            }
        }

        /// <summary>
        /// Função qur informar se um item está ou não atrelado a um grupo dado os números do item e do grupo
        /// </summary>
        public static bool IsLinkedToGroup(string sItemNumber, string sGroupNumber)
        {
            // Throws if the service has not been initialized, because there is no null check here,
            // unlike IsLinkedToAnyFavorite.
            return _objFavoriteDAO.IsObjectLinkedToGroup(sItemNumber, sGroupNumber);
        }

        /// <summary>
        /// Função que informa se um produto está ou não atrelado a algum grupo
        /// </summary>
        public static bool IsLinkedToAnyFavorite(IPRODUCT objProduct)
        {
            if(_objFavoriteDAO == null)
                return false;

            // Products are matched by their owner number as computed by PELRIMEXProductFavorite,
            // not by the product object itself.
            return _objFavoriteDAO.IsObjectLinkedToAnyGroup(PELRIMEXProductFavorite.GetProductOwnerNumber(objProduct));
        }

        /// <summary>
        /// Carrega os grupos
        /// </summary>
        public static void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups)
        {
            LoadGroups(lstGroups, true);
        }

        /// <summary>
        /// Carrega os grupos com opcação de usar o cache (para produtos)
        /// </summary>
        /// <param name="lstGroups"></param>
        /// <param name="bUseCache">Se true usa o cache, do contrário lê do disco independente se os dados já foram lidos ou não antes</param>
        public static void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups, bool bUseCache)
        {
            try
            {
                // Failures are reported through OnListingGroupsError, and lstGroups may then be
                // left empty or partly filled.
                _objFavoriteDAO.LoadGroups(lstGroups, bUseCache);    
            }
            catch (Exception excError)
            {
                CallOnReadingGroupsError(excError);
            }
        }

        /// <summary>
        /// Função que cria um novo favorito de produto dado um produto
        /// </summary>
        public static PELRIMEXProductFavorite SaveNewFavorite(IPRODUCT objProduct)
        {
            try
            {
                // Cria o novo favorito
                PELRIMEXFavoriteGroup objGroup = GetProductFavoritesGroup();
                // Returns null both when the limit is reached and when saving fails. Callers can
                // only tell the two apart because only the failure raises OnSavingFavoritesError.
                if (objGroup.Favorites.Count >= G_I_MAX_FAVORITES_PER_GROUP)
                    return null;

                PELRIMEXProductFavorite objFavorite = new PELRIMEXProductFavorite(objGroup, objProduct);

                // Salva
                _objFavoriteDAO.SaveFavorite(objFavorite);

                return objFavorite;
            }
            
            catch(Exception excError)
            {
                // This log line itself dereferences objProduct, its Library and the Author. If any
                // of them is null, the exception thrown here escapes the catch block.
                ServiceLogger.LogMessage(string.Format("*** ERRO no SaveNewFavorite() (produto {0} de {1} - {2}). Veja detalhes abaixo", objProduct.PartNumber, objProduct.Library.Name, objProduct.Library.Author.Name));
                ServiceLogger.LogError(excError);
                
                CallOnSavingFavoritesError(excError);
                return null;
            }
        }

        /// <summary>
        /// Obtém o grupo de favoritos de produto
        /// </summary>
        public static PELRIMEXFavoriteGroup GetProductFavoritesGroup()
        {
            try
            {
                // A null result means either that the group does not exist or that the read
                // failed. Only the failure raises OnListingGroupsError.
                return _objFavoriteDAO.GetGroup(CONST_S_DEFAULT_PRODUCT_FAVORITE_GROUP);
            }
            catch (Exception excError)
            {
                ServiceLogger.LogMessage(string.Format("*** ERRO no GetProductFavoritesGroup() (grupo {0}). Veja detalhes abaixo", CONST_S_DEFAULT_PRODUCT_FAVORITE_GROUP));
                ServiceLogger.LogError(excError);
                
                CallOnReadingGroupsError(excError);
                return null;
            }
        }

        /// <summary>
        /// Obtém o grupo de favorito em específico (de produto ou projeto)
        /// </summary>
        /// <param name="sNumber">Número do grupo</param>
        public static PELRIMEXFavoriteGroup GetFavoritesGroup(string sNumber)
        {
            try
            {
                return _objFavoriteDAO.GetGroup(sNumber);
            }
            catch (Exception excError)
            {
                ServiceLogger.LogMessage(string.Format("*** ERRO no GetFavoritesGroup() (grupo {0}). Veja detalhes abaixo", sNumber));
                ServiceLogger.LogError(excError);
                CallOnReadingGroupsError(excError);
                return null;
            }
        }

        /// <summary>
        /// Salva o favorito (de produto ou feito por usuário [favorit de projeto])
        /// </summary>
        /// <param name="objFavorite">Objeto do favorito</param>
        public static bool SaveFavorite(IIDSFavorite objFavorite)
        {
            try
            {
                // The group is read again from the DAO instead of trusting objFavorite.Group, so
                // the limit is checked against the stored count.
                PELRIMEXFavoriteGroup objGroup = _objFavoriteDAO.GetGroup(objFavorite.Group.Number);

                // A group number that does not exist is treated the same as a full group. It
                // returns false without raising any event.
                if (objGroup == null || objGroup.Favorites.Count >= G_I_MAX_FAVORITES_PER_GROUP)
                    return false;

                // Anything that is not a product favorite is cast to PELRIMEXProjectFavorite. Any
                // other IIDSFavorite type throws here and is reported as a save error.
                if (objFavorite is PELRIMEXProductFavorite)
                    _objFavoriteDAO.SaveFavorite((PELRIMEXProductFavorite)objFavorite);
                else
                    _objFavoriteDAO.SaveFavorite((PELRIMEXProjectFavorite)objFavorite);

                return true;
            }
            catch (Exception excError)
            {
                CallOnSavingFavoritesError(excError);
                return false;
            }
        }

        /// <summary>
        /// Altera a imagem do favorito com base no informado nos parâmetros
        /// </summary>
        /// <param name="objFavorite">Objeto do favorito</param>
        /// <param name="arrImage">Array de Byte que representa a imagem</param>
        public static void ChangeImage(PELRIMEXProjectFavorite objFavorite, byte[] arrImage)
        {
            try
            {
                // Saves the favorite together with the new image bytes in a single DAO call.
                _objFavoriteDAO.SaveFavorite(objFavorite, arrImage);
            }
            catch (Exception excError)
            {
                CallOnSavingFavoritesError(excError);
            }
        }

        /// <summary>
        /// Salva o grupo de favoritos dado o grupo
        /// </summary>
        /// <param name="objGroup">Objeto do Grupo</param>
        public static void SaveGroup(PELRIMEXFavoriteGroup objGroup)
        {
            try
            {
                _objFavoriteDAO.SaveGroup(objGroup);
            }
            catch (Exception excError)
            {
                CallOnSavingGroupsError(excError);
            }
        }

        /// <summary>
        /// Salva os dados do grupo e seus favoritos em um diretório específico
        /// </summary>
        /// <param name="objGroup">Grupo de favoritos a ser salvo</param>
        /// <param name="sTargetRootPath">Caminho onde deixar os arquivos de informações na pasta</param>
        public static void SaveGroupToDisk(PELRIMEXFavoriteGroup objGroup, string sTargetRootPath)
        {
            try
            {
                _objFavoriteDAO.SaveGroupToDisk(objGroup, sTargetRootPath);
            }
            catch (Exception excError)
            {
                // Errors from writing to disk are raised on OnListingGroupsError, not on a saving
                // event.
                CallOnReadingGroupsError(excError);
            }
        }

        /// <summary>
        /// Lê grupos de favoritos da pasta de um diretório específico
        /// </summary>
        /// <param name="sSourceRootPath">Caminho onde deixar os arquivos de informações na pasta</param>
        public static void ReadGroupsFromDisk(string sSourceRootPath)
        {
            try
            {
                _objFavoriteDAO.ReadGroupsFromDisk(sSourceRootPath);
            }
            catch (Exception excError)
            {
                // Errors from reading from disk are raised on OnSavingGroupsError, not on a
                // listing event.
                CallOnSavingGroupsError(excError);
            }
        }

        /// <summary>
        /// Remove o favorito dado o grupo e o produto
        /// </summary>
        /// <param name="objGroup">Grupo de favoritos</param>
        /// <param name="objProduct">Produto a ser removido do grupo</param>
        public static void RemoveFavorite(PELRIMEXFavoriteGroup objGroup, IPRODUCT objProduct)
        {
            try
            {
                // Builds a temporary favorite from the group and product only so the DAO can
                // identify which record to remove.
                PELRIMEXProductFavorite objFavorite = new PELRIMEXProductFavorite(objGroup, objProduct);
                _objFavoriteDAO.Remove(objFavorite);
            }
            catch (Exception excError)
            {
                CallOnRemovingFavoritesError(excError);
            }
        }

        /// <summary>
        /// Remove o favorito dado o objeto (do produto ou projeto)
        /// </summary>
        /// <param name="objFavorite">Favorito a ser removido</param>
        public static void Remove(IIDSFavorite objFavorite)
        {
            try
            {
                _objFavoriteDAO.Remove(objFavorite);
            }
            catch (Exception excError)
            {
                CallOnRemovingFavoritesError(excError);
            }
        }

        /// <summary>
        /// Remove o grupo de favoritos e desvincula seus favoritos do grupo
        /// </summary>
        /// <param name="objGroup">Grupo a ser removido</param>
        public static void Remove(PELRIMEXFavoriteGroup objGroup)
        {
            try
            {
                // The group is removed first. Because of this, the link check below no longer
                // counts this group, and a favorite found in no other group is removed as
                // orphaned.
                _objFavoriteDAO.Remove(objGroup);

                // Goes through objGroup.Favorites as it is in memory. If the DAO's Remove calls
                // shorten this list during the loop, some favorites could be skipped.
                for (int i = 0; i < objGroup.Favorites.Count; i++)
                {
                    IIDSFavorite objObject = objGroup.Favorites[i];

                    // Se não estiver associado a nenhum outro, remove o objeto
                    if (!_objFavoriteDAO.IsObjectLinkedToAnyGroup(objObject.ObjectNumber))
                        _objFavoriteDAO.Remove(objObject);
                }
            }
            catch (Exception excError)
            {
                CallOnRemovingGroupsError(excError);
            }
        }

        /// <summary>
        /// Obtém a imagem de preview do favorito de projeto
        /// </summary>
        public static byte[] GetPreviewImage(PELRIMEXProjectFavorite objFavorite)
        {
            return _objFavoriteDAO.GetPreviewImage(objFavorite);
        }

        /// <summary>
        /// Carrega o projeto no formato do DAO de projetos dado o objeto de favorito (projeto)
        /// </summary>
        public static void LoadProject(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject)
        {
            _objFavoriteDAO.LoadProject(objFavorite, objProject);
        }

        /// <summary>
        /// Obtém os numeros das bibliotecas usadas pelos produtos favoritos
        /// </summary>
        public static string[] GetUsedLibrariesNumbers(PELRIMEXFavoriteGroup objGroup)
        {
            List<string> lstLibNumbers = new List<string>();

            // Collects distinct library numbers in the order they are first seen. For example,
            // favorites using libraries A, B and then A again give [A, B].
            foreach (IIDSFavorite objIterFavorite in objGroup.Favorites)
            {
                if (objIterFavorite is PELRIMEXProductFavorite)
                {
                    PELRIMEXProductFavorite objFavorite = (PELRIMEXProductFavorite)objIterFavorite;
                    if (!lstLibNumbers.Contains(objFavorite.Product.Library.Number))
                        lstLibNumbers.Add(objFavorite.Product.Library.Number);
                }
                else if (objIterFavorite is PELRIMEXProjectFavorite)
                {
                    string[] arrNumbers = ((PELRIMEXProjectFavorite)objIterFavorite).UsedLibrariesNumbers;
                    // This throws if a project favorite returns null for UsedLibrariesNumbers.
                    foreach (string sTmpNumber in arrNumbers)
                    {
                        if (!lstLibNumbers.Contains(sTmpNumber))
                            lstLibNumbers.Add(sTmpNumber);
                    }
                }
            }

            return lstLibNumbers.ToArray();
        }

        /// <summary>
        /// Exibe a mensagem informando que o limite de produtos favoritos foi atingido.
        /// </summary>
        public static void ShowLimitReachedWarningMessage()
        {
            // If the product group cannot be read, GetProductFavoritesGroup returns null and the
            // access to Name throws.
            TopMostMessageBox.Show(
                String.Format(Properties.Resources.DialogFavoritesLimitReached_Message, 
                ServiceFavorite.GetProductFavoritesGroup().Name, ServiceFavorite.G_I_MAX_FAVORITES_PER_GROUP),
                Properties.Resources.DialogFavoritesLimitReached_Title,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Warning);
        }
    }
}
