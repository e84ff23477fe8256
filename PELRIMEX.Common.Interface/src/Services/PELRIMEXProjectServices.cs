/*
 * Turns a project favorite into a project object. GetProject hands an empty proxy to
 * ServiceFavorite.LoadProject, then returns whatever project the proxy holds afterwards. The proxy
 * keeps one project in a single field: ReadFrom replaces it with one parsed from a file, and
 * WriteTo writes it back out. GetUsedLibraries maps that project's libraries to ILIBRARY objects
 * through the library cache.
 */
using System.Collections.Generic;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.IO.File.Data;
using PELRIMEX.IO.File.Parser;

namespace PELRIMEX.Common.Interface.Services
{
    /// <summary>
    /// Helpers that turn project favorites into PELRIMEXProject objects through the favorites DAO.
    /// </summary>
    public static class PELRIMEXProjectServices
    {
        /// <summary>
        /// Converte um objeto de favorito de projeto em um objeto de projeto (inclusive cria as bibliotecas)
        /// </summary>
        public static PELRIMEXProject GetProject(PELRIMEXProjectFavorite objFavorite)
        {
            PELRIMEXProjectProxy objProjectProxy = new PELRIMEXProjectProxy();
            ServiceFavorite.LoadProject(objFavorite, objProjectProxy);
            // Project is still null here unless LoadProject led to a ReadFrom call on this proxy,
            // because the parameterless constructor sets nothing.
            return objProjectProxy.Project;
        }

        /// <summary>
        /// Proxy do projeto para o tranpase entre DAOs
        /// </summary>
        public class PELRIMEXProjectProxy : IDSIProject
        {
            private PELRIMEXProject _objProject;

            public PELRIMEXProjectProxy()
            {
                _objProject = null;
            }

            public PELRIMEXProjectProxy(PELRIMEXProject objProject)
            {
                _objProject = objProject;
            }

            public PELRIMEXProject Project
            {
                get { return _objProject; }
            }

            public void ReadFrom(string sFilePath)
            {
                _objProject = PELRIMEXParser.Read(sFilePath);
            }

            public void WriteTo(string sFilePath)
            {
                PELRIMEXParser.Write(_objProject, sFilePath);
            }

            public ILIBRARY[] GetUsedLibraries()
            {
                // Null rather than an empty array means there is no project or no used-library
                // data.
                if(_objProject == null)
                    return null;

                PELRIMEXLibrary[] arrDataLibs = _objProject.GetUsedLibraries();
                if(arrDataLibs == null)
                    return null;
                
                List<ILIBRARY> lstLibs = new List<ILIBRARY>();

                foreach(PELRIMEXLibrary objIterLib in arrDataLibs)
                {
                    // The lookup result is added without a check, so the output has one entry per
                    // used library, in the same order.
                    ILIBRARY objLib = ServiceCache.SearchLibraryInAllLocations(objIterLib.Id);
                    lstLibs.Add(objLib);
                }

                return lstLibs.ToArray();
            }
        }
    }
}
