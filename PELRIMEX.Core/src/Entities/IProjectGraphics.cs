/*
 * A mutable store of a project's graphics in five kinds: DWG 2D and 3D, RFA, and SKP 2D and 3D,
 * each kept under a title. The Add methods place a graphic under a title, the Get methods fetch a
 * graphic by that title, and the Titles methods list the titles of one kind. ClearAllGraphics
 * takes no kind argument, so it applies across all five kinds.
 */
using System;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    public interface IProjectGraphics
    {
        void ClearAllGraphics();

        ITYPICAL_GRAPHIC GetDWG2D(String sTitle);

        ITYPICAL_GRAPHIC GetDWG3D(String sTitle);

        ITYPICAL_GRAPHIC GetRFA(String sTitle);

        ITYPICAL_GRAPHIC GetSKP2D(String sTitle);

        ITYPICAL_GRAPHIC GetSKP3D(String sTitle);

        void AddDWG2D(ITYPICAL_GRAPHIC objGraphic, String sTitle);

        void AddDWG3D(ITYPICAL_GRAPHIC objGraphic, String sTitle);

        void AddRFA(ITYPICAL_GRAPHIC objGraphic, String sTitle);

        void AddSKP2D(ITYPICAL_GRAPHIC objGraphic, String sTitle);

        void AddSKP3D(ITYPICAL_GRAPHIC objGraphic, String sTitle);

        IEnumerable<String> GetDWG2DTitles();

        IEnumerable<String> GetDWG3DTitles();

        IEnumerable<String> GetRFATitles();

        IEnumerable<String> GetSKP2DTitles();

        IEnumerable<String> GetSKP3DTitles();
    }
}
