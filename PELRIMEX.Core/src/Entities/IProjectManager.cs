/*
 * Loads projects from, and saves projects to, either a stream or a file path. Saving takes a
 * number, a name and a description along with the project, and Refresh takes no arguments.
 */
using System;

using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities
{
	public interface IProjectManager : R0004, R0002, R0014
	{
        IProject GetProject(System.IO.Stream objStream);

        IProject GetProject(String sFilePath);

        void SaveProject(IProject objProject, System.IO.Stream objStream, String sNumber, String sName, String sDescription);

        void SaveProject(IProject objProject, String sFilePath, String sNumber, String sName, String sDescription);

        void Refresh();
	}
}
