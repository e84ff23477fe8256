/*
 * Drawing layer settings: name, visibility, frozen and locked states, line type, color string and
 * line weight.
 */
namespace PELRIMEX.Core.Entities
{
    public interface ILAYER
    {
        string Name { get; set; }
        bool Visible { get; set; }
        bool Frozen { get; set; }
        bool Locked { get; set; }
        string LineType { get; set; }
        string Color { get; set; }
        double LineWeight { get; set; }
        /// <summary>
        /// Takes all seven layer fields in one call, in the same order as the properties above.
        /// </summary>
        void SetLayerData(string sName, bool bVisible, bool bFrozen, bool bLocked,
            string sLineType, string sColor, double dLineWeight);
    }
}
