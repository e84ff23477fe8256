/*
 * Seven item categories numbered 0 to 6 by order; inserting a member renumbers later ones.
 */
using ZenleRix.Interface.Visib;

namespace ZenleRix.Visib.Model
{
    public enum VisibItemCategory
    {
        vcCAD_Generic = 0,
        vcMEP_Mechanical,
        vcMEP_Electrical,
        vcMEP_Plumbing,
        vcAEC_Architecture,
        vcAEC_Engineering,
        vcAEC_Construction
    }
}
