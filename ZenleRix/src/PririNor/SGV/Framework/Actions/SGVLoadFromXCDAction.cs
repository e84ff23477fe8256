/*
 * Loads an XCD content stream into the given proposal through GSReader. The template comes from a
 * path in the optional third argument or else from the embedded template, and any load failure
 * becomes an error response instead of an exception.
 */
using PririNor.SGV.Entities;
using PririNor.SGV.Framework.Responses;
using System.IO;
using PririNor.SGV.Framework.TemplateHandler;
using System.Windows.Forms;
using System;

namespace PririNor.SGV.Framework.Actions
{
	internal class SGVLoadFromXCDAction: SGVAAction
	{
		public override SGVIActionResponse Execute(object[] args)
        {
			GS_PROPOSAL_IMPORT objProposal = (GS_PROPOSAL_IMPORT)args[0];
			Stream objContentFileStream = (Stream)args[1];
			string sAssemblyXML;
			// A missing third argument or a non-string one both fall back to null, which selects
			// the embedded template.
			try
			{
				sAssemblyXML = (string)args[2];
			}
			catch
			{
				sAssemblyXML = null;
			}
			try
			{
                if (sAssemblyXML == null)
				    GSReader.LoadFromFile(objContentFileStream, this.GetType().Assembly, objProposal);
                else
                    GSReader.LoadFromFile(objContentFileStream, sAssemblyXML, objProposal);
                return new SGVSuccessResponse();
			}
			catch (Exception e)
			{
				return new SGVErrorResponse("Invalid XCD file. Contact your system administrator."+
					"\nError message: "+e.Message);
			}
		}
	}
}
