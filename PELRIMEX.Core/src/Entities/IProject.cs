/*
 * A project that carries its number, name and description. It also records the main part number
 * together with that part's handle, library and author. It enumerates its items, answers category
 * checks, and exposes extended properties and graphics, and it has setters for the length unit and
 * the angle unit.
 */
using System;
using System.Collections.Generic;

using PELRIMEX.Requirements;

using PELRIMEX.Core.Enums;

namespace PELRIMEX.Core.Entities
{
    public interface IProject : R0002, R0004, R0009, R0027
    {
        String MainPartNumber { get; }
        String MainPartNumberHandle { get; }
        String MainPartNumberLibrary { get; }
        String MainPartNumberAuthor { get; }

        String Number { get; }

        String Name { get; }

        String Description { get; }

        /// <summary>
        /// Enumerates all project items, including the main item.
        /// </summary>
        IEnumerable<IProjectItem> GetItems();

        /// <summary>
        /// A category can be tested either by its name or by its enum value.
        /// </summary>
        Boolean HasCategory(String sCategory);

        Boolean HasCategory(Category objCategory);

        Boolean IsDerivedFrom(Type objParentType);

        IProjectProperties ExtendedProperties { get; }

        IProjectGraphics Graphics { get; }

        void SetLengthUnit(ScaleUnitType enumScaleUnitType);

        void SetAngleUnit(AngleUnitType enumAngleUnitType);
    }
}
