using PELRIMEX.Controller.Core.DAO;
using PELRIMEX.Controller.Core.Importers;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;
using System;
using System.Collections.Generic;
using System.Xml;

namespace PELRIMEX.Controller.Core.DAO.XmlDAO
{
    public class XmlControllerDAOOption : XmlDAOOption, IControllerOptionDAO, IIDSLocationAwareDAO
    {
        public XmlControllerDAOOption( ILOCATION objLocation, GetTextureHandler evGetTexture)
            : base(objLocation, evGetTexture) { }

        public void LoadGroupList
        ( List<IEDITABLE_OPTION_GROUP> lstOptionGroup
        , ILIBRARY objLibrary
        , String sChildOptionNumber)
        {
#if  !(  CUSTOMERS  )
            RALMETECOptionXmlDBManager objMgr = this.GetManager( objLibrary );
            SplittedSingleDepthXmlDB objGroupsDB = objMgr.GroupsDB;
            objGroupsDB.ExecuteOnAllNodes
            ( delegate( XmlNode objGroupNode, IList<XmlReader> lstParentReaders )
                {
                    String sGroupNumber;

                    foreach( XmlNode objGroupChild in objGroupNode.ChildNodes)
                    {
                        if(  objGroupChild.Name.Equals
                            (  "lnko"
                            ,  StringComparison.InvariantCultureIgnoreCase
                            )
                          )
                        {
                            sGroupNumber = AXmlDB.GetStringAttribute(  objGroupChild, "onb");
                            if( sChildOptionNumber.Equals
                                (  sGroupNumber
                                ,  StringComparison.InvariantCultureIgnoreCase
                                )
                            )
                            {
                                lstOptionGroup.Add( this.DoGetOptionGroup( objGroupNode, objLibrary));
                                break;
                            }
                        }
                    }
                }
            );
#endif
        }

        public void LoadRuleList
        ( List<IEDITABLE_OPTION_RULE> lstOptionRule
        , ILIBRARY objLibrary
        , String sChildGroupNumber)
        {
#if  !(  CUSTOMERS  )
            RALMETECOptionXmlDBManager objMgr = this.GetManager( objLibrary);
            SplittedSingleDepthXmlDB objRulesDB = objMgr.RulesDB;
            objRulesDB.ExecuteOnAllNodes
            ( delegate( XmlNode objRuleNode, IList<XmlReader> lstParentReaders )
                {
                    String sGroupNumber;

                    foreach( XmlNode objRuleChild in objRuleNode.ChildNodes)
                    {
                        if(  objRuleChild.Name.Equals
                            (  "lnkg"
                            ,  StringComparison.InvariantCultureIgnoreCase
                            )
                          )
                        {
                            sGroupNumber = AXmlDB.GetStringAttribute(  objRuleChild, "gnb");
                            if( sChildGroupNumber.Equals
                                (  sGroupNumber
                                ,  StringComparison.InvariantCultureIgnoreCase
                                )
                            )
                            {
                                lstOptionRule.Add( this.DoGetOptionRule( objRuleNode, objLibrary));
                                break;
                            }
                        }
                    }
                }
            );
#endif
        }

        public void LoadOptionList
        ( List<IEDITABLE_OPTION> lstOption
        , ILIBRARY objLibrary
        , String sSubGroupNumber)
        {
#if  !(  CUSTOMERS  )
            RALMETECOptionXmlDBManager objMgr = this.GetManager( objLibrary );
            SplittedSingleDepthXmlDB objOptionsDB = objMgr.OptionsDB;
            objOptionsDB.ExecuteOnAllNodes
            ( delegate( XmlNode objOptionNode, IList<XmlReader> lstParentReaders )
                {
                    String sGroupNumber;
                    
                    if(  objOptionNode.Name.Equals
                        (  "opt"
                        ,  StringComparison.InvariantCultureIgnoreCase
                        )
                      )
                    {
                        sGroupNumber = AXmlDB.GetOptionalStringAttribute(  objOptionNode, "sg", null);
                        if( sSubGroupNumber.Equals
                            (  sGroupNumber
                            ,  StringComparison.InvariantCultureIgnoreCase
                            )
                        )
                        {
                            lstOption.Add( this.DoGetOption( objOptionNode, objLibrary));
                        }
                    }
                }
            );
#endif
        }

        public ImportOptionResult ImportOptions
        (  ILIBRARY objLibrary
        ,  IImportOption objOptionImporter
        )
        {
            IXmlDB objOptionsDB = this.GetManager( objLibrary).OptionsDB;
            objOptionsDB.Abort();
            objOptionsDB.Reset();

            int iImportedOptionTextures = 0;
            while(  objOptionImporter.OpenReaderForNextOption())
            {
                XmlNode objOptionNode = AXmlDB.CreateNewEmptyElement( "opt");
                AXmlDB.AppendStringAttribute
                (  objOptionNode
                ,  "nb"
                ,  objOptionImporter.ReadNumber()
                );
                AXmlDB.AppendStringAttribute
                (  objOptionNode
                ,  "dsp"
                ,  objOptionImporter.ReadDisplayNumber()
                );
                AXmlDB.AppendStringAttribute
                (  objOptionNode
                ,  "desc"
                ,  objOptionImporter.ReadDescription()
                );
                AXmlDB.AppendIntegerAttribute
                (  objOptionNode
                ,  "clr"
                ,  objOptionImporter.ReadColor()
                );
                AXmlDB.AppendIntegerAttribute
                (  objOptionNode
                ,  "clrR"
                ,  objOptionImporter.ReadColorR()
                );
                AXmlDB.AppendIntegerAttribute
                (  objOptionNode
                ,  "clrG"
                ,  objOptionImporter.ReadColorG()
                );
                AXmlDB.AppendIntegerAttribute
                (  objOptionNode
                ,  "clrB"
                ,  objOptionImporter.ReadColorB()
                );
                String sMainTexture = objOptionImporter.ReadMainTexture();
                if (!String.IsNullOrEmpty(sMainTexture))
                {
                    AXmlDB.AppendStringAttribute
                    (objOptionNode
                    , "maintex"
                    , sMainTexture
                    );
                    iImportedOptionTextures++;
                }
                String sSubGroupAssoc = objOptionImporter.ReadSubGroupNumber();
                if( !String.IsNullOrEmpty(sSubGroupAssoc))
                {
                    AXmlDB.AppendStringAttribute( objOptionNode, "sg", sSubGroupAssoc);
                }
                while( objOptionImporter.ReadNextLayer())
                {
                    XmlElement objLayerEl = AXmlDB.CreateNewEmptyElement("tlay");
                    AXmlDB.SetStringAttribute
                    (objLayerEl, "nb", objOptionImporter.ReadLayerNumber());
                    AXmlDB.SetDoubleAttribute
                    (objLayerEl, "rotation", objOptionImporter.ReadLayerRotation());
                    AXmlDB.SetStringAttribute
                    (objLayerEl, "texture", objOptionImporter.ReadLayerTextureNumber());
                    AXmlDB.SetStringAttribute
                    (objLayerEl, "map", Enum.GetName(typeof(TextureMapType), objOptionImporter.ReadLayerMapType()));
                    objOptionNode.AppendChild(objLayerEl);
                    iImportedOptionTextures++;
                }
                objOptionsDB.SaveNode( objOptionNode);

                objOptionImporter.CloseCurrentReader();
            }

            int iImportedOptions = objOptionsDB.GetTotalChangesCount();
            objOptionsDB.Commit();
            this.UpdateLibraryModificationDate( objLibrary);

            ImportOptionResult objResult = new ImportOptionResult
            {
                OptionsImported = iImportedOptions,
                OptionsTexturesImported = iImportedOptionTextures
            };
            return objResult;
        }

        public ImportOptionGroupResult ImportOptionGroups
        (  ILIBRARY objLibrary
        ,  IImportOptionGroup objOptionGroupImporter
        )
        {
            IXmlDB objOptionGroupsDB = this.GetManager( objLibrary).GroupsDB;
            objOptionGroupsDB.Abort();
            objOptionGroupsDB.Reset();

            int iImportedGroupTextures = 0;
            while(  objOptionGroupImporter.OpenReaderForNextGroup())
            {
                XmlNode objGroupNode = AXmlDB.CreateNewEmptyElement( "grp");
                AXmlDB.AppendStringAttribute
                (  objGroupNode
                ,  "nb"
                ,  objOptionGroupImporter.ReadNumber()
                );
                AXmlDB.AppendStringAttribute
                (  objGroupNode
                ,  "nm"
                ,  objOptionGroupImporter.ReadName()
                );
                while( objOptionGroupImporter.ReadNextChildOption())
                {
                    XmlElement objChildOption = AXmlDB.CreateNewEmptyElement( "lnko");
                    AXmlDB.AppendStringAttribute
                    (  objChildOption
                    ,  "onb"
                    ,  objOptionGroupImporter.ReadOptionNumber()
                    );
                    objGroupNode.AppendChild( objChildOption);
                }
                while( objOptionGroupImporter.ReadNextLayer())
                {
                    XmlElement objLayerEl = AXmlDB.CreateNewEmptyElement("tlay");
                    AXmlDB.SetStringAttribute
                    (objLayerEl, "nb", objOptionGroupImporter.ReadLayerNumber());
                    String sNewTextureId = objOptionGroupImporter.ReadLayerTextureNumber();
                    if (!String.IsNullOrEmpty(sNewTextureId))
                    {
                        AXmlDB.SetStringAttribute(objLayerEl, "texture", sNewTextureId);
                        iImportedGroupTextures++;
                    }
                    AXmlDB.SetDoubleAttribute
                    (objLayerEl, "rotation", objOptionGroupImporter.ReadLayerRotation());
                    AXmlDB.SetStringAttribute
                    (objLayerEl, "map", Enum.GetName(typeof(TextureMapType), objOptionGroupImporter.ReadLayerMapType()));
                    objGroupNode.AppendChild(objLayerEl);
                }
                objOptionGroupsDB.SaveNode( objGroupNode);

                objOptionGroupImporter.CloseReader();
            }

            int iImportedGroups = objOptionGroupsDB.GetTotalChangesCount();
            objOptionGroupsDB.Commit();
            this.UpdateLibraryModificationDate( objLibrary);

            ImportOptionGroupResult objResult = new ImportOptionGroupResult
            {
                GroupsImported = iImportedGroups,
                GroupsTexturesImported = iImportedGroupTextures
            };
            return objResult;
        }

        public int ImportOptionRules
        (  ILIBRARY objLibrary
        ,  IImportOptionRule objOptionRuleImporter
        )
        {
            IXmlDB objOptionRulesDB = this.GetManager( objLibrary).RulesDB;
            objOptionRulesDB.Abort();
            objOptionRulesDB.Reset();

            while(  objOptionRuleImporter.OpenReaderForNextRule())
            {
                XmlNode objRuleNode = AXmlDB.CreateNewEmptyElement( "rule");
                AXmlDB.AppendStringAttribute
                (  objRuleNode
                ,  "nb"
                ,  objOptionRuleImporter.ReadNumber()
                );
                AXmlDB.AppendStringAttribute
                (  objRuleNode
                ,  "desc"
                ,  objOptionRuleImporter.ReadDescription()
                );
                while( objOptionRuleImporter.ReadNextChildGroup())
                {
                    XmlElement objChildGroup = AXmlDB.CreateNewEmptyElement( "lnkg");
                    AXmlDB.AppendStringAttribute
                    (  objChildGroup
                    ,  "gnb"
                    ,  objOptionRuleImporter.ReadGroupNumber()
                    );
                    objRuleNode.AppendChild( objChildGroup);
                }
                objOptionRulesDB.SaveNode( objRuleNode);

                objOptionRuleImporter.CloseReader();
            }

            int iImportedRules = objOptionRulesDB.GetTotalChangesCount();
            objOptionRulesDB.Commit();
            this.UpdateLibraryModificationDate( objLibrary);
            return iImportedRules;
        }

 
        public int ImportOptionLimitations
        (  ILIBRARY objLibrary
        ,  IImportOptionLimitation objLimitationImporter
        )
        {
            IXmlDB objOptionLimitationsDB = this.GetManager( objLibrary).OptionLimitationsDB;
            objOptionLimitationsDB.Abort();
            objOptionLimitationsDB.Reset();

            while(  objLimitationImporter.OpenReaderForNextLimitation())
            {
                XmlNode objRuleNode = AXmlDB.CreateNewEmptyElement( "lim");
                AXmlDB.AppendStringAttribute
                (  objRuleNode
                ,  "rule"
                ,  objLimitationImporter.ReadOptionLimiterRuleNumber()
                );
                AXmlDB.AppendIntegerAttribute
                (  objRuleNode
                ,  "limiterOrder"
                ,  objLimitationImporter.ReadOptionLimiterRulePositionOrder()
                );
                AXmlDB.AppendStringAttribute
                (  objRuleNode
                ,  "limiterNumber"
                ,  objLimitationImporter.ReadOptionLimiterNumber()
                );
                AXmlDB.AppendIntegerAttribute
                (  objRuleNode
                ,  "allowedOrder"
                ,  objLimitationImporter.ReadAllowedOptionRulePositionOrder()
                );
                AXmlDB.AppendStringAttribute
                (  objRuleNode
                ,  "allowedNumber"
                ,  objLimitationImporter.ReadAllowedOptionNumber()
                );
                objOptionLimitationsDB.SaveNode( objRuleNode);

                objLimitationImporter.CloseReader();
            }

            int iImportedLimitations = objOptionLimitationsDB.GetTotalChangesCount();
            objOptionLimitationsDB.Commit();
            this.UpdateLibraryModificationDate( objLibrary);
            return iImportedLimitations;
        }

        public void PostOption( IEDITABLE_OPTION objOption)
        {
            this.Post( objOption);
            this.UpdateLibraryModificationDate( objOption.Library);
        }

        public void PostOptionRule( IEDITABLE_OPTION_RULE objRule)
        {
            this.Post( objRule);
            this.UpdateLibraryModificationDate( objRule.Library);
        }

        public void PostOptionGroup( IEDITABLE_OPTION_GROUP objOptionGroup)
        {
            this.Post( objOptionGroup);
            this.UpdateLibraryModificationDate( objOptionGroup.Library);
        }

        public void PostOptionLimitation( IOPTION_LIMITATION objOptionLimitation)
        {
            this.Post( objOptionLimitation);
            this.UpdateLibraryModificationDate( objOptionLimitation.Library);
        }

        public bool RemoveOption( ILIBRARY objLibrary, String sOptionNumber)
        {
            this.DeleteOption( objLibrary, sOptionNumber);
            this.UpdateLibraryModificationDate( objLibrary);
            return true;
        }

        public bool RemoveOptionRule( ILIBRARY objLibrary, String sRuleNumber)
        {
            this.DeleteOptionRule( objLibrary, sRuleNumber);
            this.UpdateLibraryModificationDate( objLibrary);
            return true;
        }

        public bool RemoveOptionGroup( ILIBRARY objLibrary, String sGroupNumber)
        {
            this.DeleteOptionGroup( objLibrary, sGroupNumber);
            this.UpdateLibraryModificationDate( objLibrary);
            return true;
        }

        public bool RemoveOptionLimitation( ILIBRARY objLibrary, IOPTION_LIMITATION objLimitation)
        {
            this.DeleteOptionLimitation( objLibrary, objLimitation);
            this.UpdateLibraryModificationDate( objLibrary);
            return true;
        }

        public void Reset( ILIBRARY objLibrary)
        {
            this.DoReset( objLibrary);
        }

        public void Abort()
        {
            this.DoAbort();
        }

        public void Commit()
        {
            this.DoCommit();
        }
    }
}
