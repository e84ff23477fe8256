/*
 * Typed list of GS_PROPOSAL_IMPORT_ITEM entries owned by a GS_PROPOSAL_IMPORT. GetElementType
 * tells reflective readers which type to create for each new entry.
 */
using System;
using PririNor.Collections;

namespace PririNor.SGV.Entities
{
	[Serializable()]
	public class GSProposalImportItemList: GSList 
	{
		public GSProposalImportItemList(GS_PROPOSAL_IMPORT objOwner): base(objOwner)
		{

		}

		public new GS_PROPOSAL_IMPORT_ITEM this[int iIndex] 
		{
			get 
			{
				return (GS_PROPOSAL_IMPORT_ITEM)base[iIndex];
			}
			set 
			{
				base[iIndex] = value;
			}
		}

		public override Type GetElementType()
		{
			return typeof(GS_PROPOSAL_IMPORT_ITEM);
		}
	}
}
