using System.IO.Packaging;

namespace PELRIMEX.Common.Interface.Classes
{
    /// <summary>
    /// This class is used in IListNotifyStatus. You can see further explanation there.
    /// 
    /// The properties of this class work as flags. Each one show information about
    /// other properties, for example the Count. If HasMoreResults is TRUE it means that
    /// the Count is is a total (partial) ammount of retrieved results. If false the ammount
    /// is total because we know all the results.
    /// </summary>
    public class StatusDetails
    {
        public StatusDetails()
        {

        }
        
        /// <summary>
        /// Each status a Process type. It is used to put Alerts in the ViewModelMain
        /// </summary>
        public StatusType ProcessType { get; set; }
        
        /// <summary>
        /// Description of the current process
        /// </summary>
        public string ProcessDescription { get; set; }
        
        /// <summary>
        /// *Esta property probablmente nao sera mais utilizada depois de terminar a conversao para API distribuida*
        /// Depedendo do tipo do datasource, ele tem um limite de itens que pode carregar.
        /// Esta property serve para informar quantos itens foram carregados e ao mesmo
        /// tempo quantos itens podem ser carregados em seu limite.
        /// </summary>
        public int CurrentItems { get; set; }
        /// <summary>
        /// Lower bound of the item range that goes with CurrentItems and MaxItems.
        /// </summary>
        public int MinItems { get; set; }
        /// <summary>
        /// Upper limit of items the data source can load. Compare it with CurrentItems to see how
        /// close the source is to its limit.
        /// </summary>
        public int MaxItems { get; set; }

        /// <summary>
        /// *Esta property probablmente nao sera mais utilizada depois de terminar a conversao para API distribuida*
        /// Indica se poder haver mais items para serem carregados pelo datasource.
        /// Ex.: Quando o load é feito por pesquisa de termo, pode ter uma certa quantidade maxima de itens.
        /// </summary>
        public bool HasMoreItems { get; set; }
    }
}
