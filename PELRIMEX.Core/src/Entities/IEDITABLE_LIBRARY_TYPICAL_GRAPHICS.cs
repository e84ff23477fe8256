/*
 * Editable graphics of a typical, with one add/remove pair per format: DWG and SKP in 2D and 3D,
 * plus RFA. Adds take a file name and a title; removals go by title alone.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_LIBRARY_TYPICAL_GRAPHICS : ILIBRARY_TYPICAL_GRAPHICS
    {
        void AddDWG2D(string sFilename, string sTitle);

        void AddDWG3D(string sFilename, string sTitle);

        /// <summary>
        /// This is the only add that also takes a type argument.
        /// </summary>
        void AddRFA(string sFilename, string sType, string sTitle);

        void AddSKP2D(string sFilename, string sTitle);

        void AddSKP3D(string sFilename, string sTitle);

        void RemoveDWG2D(string sTitle);

        void RemoveDWG3D(string sTitle);

        void RemoveRFA(string sTitle);

        void RemoveSKP2D(string sTitle);

        void RemoveSKP3D(string sTitle);
    }
}
