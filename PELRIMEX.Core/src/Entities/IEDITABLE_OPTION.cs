using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     <para>Represents an option and gives access to its editable properties.</para>
    ///     <para>
    ///         An option configures all the properties and behaviors of a Component. Components are assigned to options, and
    ///         when an option is selected by the user the Component is rendered with the properties and behavior defined by
    ///         the option.
    ///     </para>
    /// </summary>
    public interface IEDITABLE_OPTION : IOPTION, IIDSEntity
    {
        /// <summary>
        ///     <para>Option's number for display to the user in 3DViewers (2D/3D design tools).</para>
        /// </summary>
        new string DisplayNumber { get; set; }

        /// <summary>
        /// Free text description of the option.
        /// </summary>
        new string Description { get; set; }

        /// <summary>
        ///     <para>
        ///         Gets or sets the main render color of the option. The color is described in the same format as Windows colors, for example
        ///         RGB(255,255,255).
        ///     </para>
        ///     <para>Any component assigned to a component-sensitive object will display this color.</para>
        ///     <para>
        ///         To get the individual RGB color values, use options.ColorR, options.ColorG and options.ColorB properties.
        ///     </para>
        ///     <para>
        ///         To set the individual RGB color values, use options.SetColor(r, g, b).
        ///     </para>
        /// </summary>
        new int Color { get; set; }

        /// <summary>
        /// Separate channels that go with the packed Color value.
        /// </summary>
        new int ColorR { get; set; }
        new int ColorG { get; set; }
        new int ColorB { get; set; }
        /// <summary>
        /// Base texture; TextureLayers add further layers on top of it.
        /// </summary>
        new IEDITABLE_TEXTURE MainTexture { get; set; }

        /// <summary>
        /// Settable nested group for this option.
        /// </summary>
        new IEDITABLE_OPTION_GROUP SubGroup { get; set; }
        /// <summary>
        /// The list is get-only, so edit its contents rather than replacing it.
        /// </summary>
        new IList<IEDITABLE_TEXTURE_LAYER> TextureLayers { get; }
    }
}
