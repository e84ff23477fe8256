/*
 * Read-write extended properties of a project, keyed by name. It supports get, set, remove and
 * clear operations, a membership test and a list of names, and its indexer gives get and set in
 * one.
 */
using System;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    public interface IProjectProperties
    {
        Object GetExtendedPropertyValue(String sExtendedProperty);

        void SetExtendedPropertyValue(String sExtendedProperty, Object objValue);

        void RemoveExtendedProperty(String sExtendedProperty);

        void ClearExtendedProperties();

        Boolean Contains(String sExtendedProperty);

        Object this[String sExtendedProperty] { get; set; }

        List<String> ExtendedPropertyNames { get; }
    }
}
