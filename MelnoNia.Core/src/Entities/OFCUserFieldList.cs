/*
 * Loads the field definitions for user profiles, either every field or only the public ones,
 * optionally limited to one field group. The public flag set at construction picks the load path
 * in DoLoad: public lists go through the base load, the others load through GetAllListCommand.
 * Both command builders choose the group procedure when the owner's ID can be read and fall back
 * to the ungrouped procedure when reading it throws NullReferenceException. Database and XML
 * manager come from the same shared sources OFC_USER_FIELD uses.
 */
using System;
using PririNor.Database;
using MelnoNia.Core.XmlEntities;
using PelreNor.Fields.API;
using PelreNor.Basics.Entities;
using MelnoNia.Core.DAO;

namespace MelnoNia.Core.Entities
{
   public class OFCUserFieldList : OFCFieldBasicList
   {
      // -- private fields.
      private bool _bPublic;

      // -- public methods.
      public OFCUserFieldList(OFC_FIELD_GROUP objGroup, bool bPublic): base(objGroup)
      {
         _bPublic = bPublic;
      }
      /// <summary>
      /// Builds a list with no group owner, meant for loading fields across all groups.
      /// </summary>
      public OFCUserFieldList(bool bPublic) : base(null)
      {
         _bPublic = bPublic;
      }

      /// <summary>
      /// When _bPublic is false the base load is bypassed, and the list is filled from the
      /// all-fields procedures with the XML namespace and this assembly handed to LoadList.
      /// </summary>
      protected override void DoLoad(OFCSessionKey objKey)
      {
         if (_bPublic)
         {
            base.DoLoad(objKey);
         }
         else
         {
            PririNor.Utilities.GSDatabaseManager.LoadList(
               this, GetAllListCommand(), GetDatabase(), 
               GetXMLManager().GetXMLNamespace(), GetType().Assembly);
         }
      }

      protected override GSIDatabaseCommand GetCommand()
      {
         PelreNorUserFieldsConfig objConfig = (PelreNorUserFieldsConfig)GetConfig();
         // If Owner.ID throws NullReferenceException, the command started here is dropped and a
         // fresh one asks for all public fields with no group parameter.
         try
         {
            GSIDatabaseCommand objCmd = GetDatabase().GetCommand();
            objCmd.StartCommand(objConfig.CommandGetPublicFieldsByGroup);
            objCmd.AddParameter(objConfig.ParamFieldGroupID, Owner.ID);
            return objCmd;
         }
         catch (NullReferenceException)
         {
            GSIDatabaseCommand objCmd = GetDatabase().GetCommand();
            objCmd.StartCommand(objConfig.CommandGetPublicFields);
            return objCmd;
         }
      }
      /// <summary>
      /// Same group-or-ungrouped choice as GetCommand, but with the procedures that also return
      /// non-public fields.
      /// </summary>
      private GSIDatabaseCommand GetAllListCommand()
      {
         PelreNorUserFieldsConfig objConfig = (PelreNorUserFieldsConfig)GetConfig();
         try
         {
            GSIDatabaseCommand objCmd = GetDatabase().GetCommand();
            objCmd.StartCommand(objConfig.CommandGetAllFieldsByGroup);
            objCmd.AddParameter(objConfig.ParamFieldGroupID, Owner.ID);
            return objCmd;
         }
         catch (NullReferenceException)
         {
            GSIDatabaseCommand objCmd = GetDatabase().GetCommand();
            objCmd.StartCommand(objConfig.CommandGetAllFields);
            return objCmd;
         }
      }
      protected override GSIDatabase GetDatabase()
      {
         return DAOController.DefaultManager.Database;
      }
      protected override OFCXMLManager GetXMLManager()
      {
         return XmlManager.Current;
      }
      public override Type GetElementType()
      {
         return typeof(OFC_USER_FIELD);
      }
   }
}
