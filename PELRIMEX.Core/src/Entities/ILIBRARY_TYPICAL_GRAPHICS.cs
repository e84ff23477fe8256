/*
 * Access to a library typical's graphics in five kinds: 2D DWG, 3D DWG, RFA, 2D SKP and 3D SKP.
 * Each kind offers the same four lookups: one graphic by title, that graphic's full file name by
 * title, all graphics of the kind, and all titles of the kind. A caller can list the titles first
 * and then fetch one graphic by its title. GetMainGraphic returns a single graphic and takes no
 * title or kind.
 */
using System;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
	public interface ILIBRARY_TYPICAL_GRAPHICS
	{
		ITYPICAL_GRAPHIC GetDWG2D(String sTitle);
		String GetDWG2DFullFilename(String sTitle);

		ITYPICAL_GRAPHIC GetDWG3D(String sTitle);
		String GetDWG3DFullFilename(String sTitle);

		ITYPICAL_GRAPHIC GetRFA(String sTitle);
		String GetRFAFullFilename(String sTitle);

		ITYPICAL_GRAPHIC GetSKP2D(String sTitle);
		String GetSKP2DFullFilename(String sTitle);

		ITYPICAL_GRAPHIC GetSKP3D(String sTitle);
		String GetSKP3DFullFilename(String sTitle);

        IEnumerable<ITYPICAL_GRAPHIC> GetAllDWG2D();
        IEnumerable<ITYPICAL_GRAPHIC> GetAllDWG3D();
        IEnumerable<ITYPICAL_GRAPHIC> GetAllRFA();
        IEnumerable<ITYPICAL_GRAPHIC> GetAllSKP2D();
        IEnumerable<ITYPICAL_GRAPHIC> GetAllSKP3D();

        IEnumerable<String> GetDWG2DTitles();
        IEnumerable<String> GetDWG3DTitles();
        IEnumerable<String> GetRFATitles();
        IEnumerable<String> GetSKP2DTitles();
        IEnumerable<String> GetSKP3DTitles();

        ITYPICAL_GRAPHIC GetMainGraphic();
	}
}
