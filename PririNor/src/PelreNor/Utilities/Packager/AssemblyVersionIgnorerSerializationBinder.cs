/*
 * Resolves the type named in a serialized stream to a loaded type while ignoring the assembly
 * version it was written with. BindToType first applies cached assembly-name rewrites and returns
 * any type already cached for that type name. A name whose simple assembly name matches the
 * executing assembly is bound there, and that rewrite is remembered; other names are rebuilt with
 * known rewrites and resolved by Type.GetType. If that path throws, loaded assemblies are searched
 * by simple name instead. Both caches live as long as the binder and compare keys
 * case-insensitively.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

#endregion

namespace PelreNor.Utilities.Packager
{
    /// <summary>
    /// Helper class to deserialize old(er) product's attributes and build parameters from within the application instead to force new versions of those.
    /// Rationale: increase the settings schema version also increases the product's version, and we don't want that.
    /// Source: http://stackoverflow.com/questions/4366692/in-system-reflection-why-does-trying-to-deserialize-my-representation-of-an-inst
    /// </summary>
    public sealed class AssemblyVersionIgnorerSerializationBinder : SerializationBinder
    {
        /// <summary>
        /// Maps an assembly name as written in the stream to the full name of the loaded assembly
        /// that replaces it; keys are also substituted inside type names.
        /// </summary>
        private Dictionary<string, string> _mapReplacements = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// Caches the resolved type per type name, including null when the fallback search found
        /// nothing.
        /// </summary>
        private Dictionary<string, Type> _mapTypeReplacements = new Dictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase);

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (_mapReplacements.ContainsKey(assemblyName))
            {
                assemblyName = _mapReplacements[assemblyName];
            }
            if (_mapTypeReplacements.ContainsKey(typeName))
            {
                return _mapTypeReplacements[typeName];
            }
            try
            {
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                string sAssemblyName = assemblyName.Split(new char[] { ',' })[0];
                if (sAssemblyName == myAssembly.FullName.Split(new char[] { ',' })[0])
                {
                    Type typeFromMyAssembly = myAssembly.GetType(typeName);
                    _mapTypeReplacements.Add(typeName, typeFromMyAssembly);
                    if (!_mapReplacements.ContainsKey(assemblyName))
                    {
                        _mapReplacements.Add(assemblyName, myAssembly.FullName);
                    }
                    return typeFromMyAssembly;
                }
                // Generic arguments inside the type name still carry old assembly names, so each
                // known old name is replaced with its new full name.
                string newMapTypeName = typeName;
                foreach (string key in _mapReplacements.Keys)
                {
                    if (newMapTypeName.Contains(key))
                    {
                        newMapTypeName = newMapTypeName.Replace(key, _mapReplacements[key]);
                    }
                }

                return Type.GetType(string.Format("{0}, {1}", newMapTypeName, assemblyName));
            }
            catch
            {
                // Reached when anything in the try throws; each assembly loaded in the current
                // domain is checked for the same simple name.
                Type foundType = null;
                string sAssemblyName = assemblyName.Split(new char[] { ',' })[0];
                Assembly[] alAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (Assembly myAssembly in alAssemblies)
                {
                    if (sAssemblyName == myAssembly.FullName.Split(new char[] { ',' })[0])
                    {
                        foreach (string sKey in _mapReplacements.Keys)
                        {
                            if (typeName.Contains(sKey))
                                typeName = typeName.Replace(sKey, _mapReplacements[sKey]);
                        }
                        foundType = myAssembly.GetType(typeName);
                        // The cache key is the rewritten type name, not the one passed in.
                        _mapTypeReplacements.Add(typeName, foundType);
                        if (_mapReplacements.ContainsKey(assemblyName))
                            break;
                        _mapReplacements.Add(assemblyName, myAssembly.FullName);
                        break;
                    }
                }
                // Stays null when no loaded assembly has a matching simple name.
                return foundType;
            }
        }
    }
}
