/*
 * Import document that keeps its rows in a report-item list and hides the inherited item list
 * behind a property that throws.
 */
using System;
using PririNor.SGV.Entities;

namespace ZenleRix.Classes
{
    public class BRAVAFEN_REPORT_IMPORT : GS_PROPOSAL_IMPORT
    {
        private BRAVAFENReportItemList _lstReportItems;
        
        public BRAVAFEN_REPORT_IMPORT()
            : base()
        {
        }

        /// <summary>
        /// The ancestor constructor calls this before any constructor body here runs, so the report
        /// list exists before Clear.
        /// </summary>
        protected override void InitializeObjects()
        {
            base.InitializeObjects();
        
            _lstReportItems = new BRAVAFENReportItemList();
        }

        public BRAVAFENReportItemList ReportItems
        {
            get { return this._lstReportItems; }
            set { this._lstReportItems = value; }

        }

        /// <summary>
        /// This property is not allowed in this class. The user should use
        /// the ReportItems instead.
        /// </summary>
        public new GSProposalImportItemList Items
        {
            // Hiding applies only through this type; a base-typed reference still returns the
            // inherited list.
            get
            {
                throw new Exception("Invalid property usage. Use ReportItems instead");
            }
        }
    }
}
