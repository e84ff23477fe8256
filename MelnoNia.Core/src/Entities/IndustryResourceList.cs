/*
 * Supplies the base list with IndustryResource as its element type. It also supplies the command
 * that selects the industry resources for the culture given at construction.
 */
using PelreNor.Exception;
using MelnoNia.Core.DAO;
using PririNor.Database;

namespace MelnoNia.Core.Entities
{
    public class IndustryResourceList : OFCNETBasicList
    {
        private string _sCulture;

        public IndustryResourceList(string sCulture) : base() { _sCulture=sCulture; }

        /// <summary>
        /// The culture is fixed when the list is built, so another culture needs a new list.
        /// </summary>
        protected override GSIDatabaseCommand GetCommand()
        {
            GSIDatabaseCommand objCommand = DAOController.DefaultManager.Database.GetCommand();
            objCommand.StartCommand(NETCommandList.GeIndustryResourceByCulture());
            objCommand.AddParameter("sCD_CULTURE", _sCulture);
            return objCommand;
        }

        public override System.Type GetElementType()
        {
            return typeof(IndustryResource);
        }
    }
}
