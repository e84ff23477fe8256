using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    /// <summary>
    ///     <para>Represents a group of options and gives access to its editable properties.</para>
    ///     <para>
    ///         An option group hold many options and dictates the rules in which the options that it holds must be used. Option
    ///         groups are assigend to Finishes and they dictate the way in which the interior designer choose between the different
    ///         options available.
    ///     </para>
    ///     <para>
    ///         Option groups can also have their own textures layrs. This way any option that belongs to this particular group will render
    ///         with all the texture properties specified in this layer plus its own.
    ///     </para>
    /// </summary>
    public interface IEDITABLE_OPTION_GROUP : IOPTION_GROUP, IIDSEntity
    {
        /// <summary>
        /// Writable group name.
        /// </summary>
        new string Name { get; set; }

        /// <summary>
        /// Get-only list of options; add or remove options through the list itself.
        /// </summary>
        new IList<IEDITABLE_OPTION> Options { get; }

        /// <summary>
        /// Texture layers of the group, combined with each option's own layers.
        /// </summary>
        new IList<IEDITABLE_TEXTURE_LAYER> TextureLayers { get; }
    }
}
