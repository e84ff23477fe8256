using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using System.Windows.Input;
using System.ComponentModel;
using ZenleRix.Interface.General.FriendlyEnumValues;
using ZenleRix.Utils;

#pragma warning disable 1591

namespace ZenleRix.MEP.Electrical.Model
{
  /// <summary>
  /// Classe que trata das informações de cada circuito
  /// </summary>
  public class OFCElectricalPanelCircuit : INotifyPropertyChanged
  {
    #region Constructors

    /// <summary>
    /// Construtor da classe OFCElectricalPanelCircuit.
    /// </summary>
    /// <param name="oGuid">
    /// Guid do circuito que está sendo adicionado 
    /// </param>
    /// <param name="id"></param>
    /// <param name="nType"></param>
    /// <param name="oPanelOwner"></param>
    public OFCElectricalPanelCircuit(Guid oGuid, ObjectId id, OFCElectricalCircuitType nType,
                                     OFCElectricalPanel oPanelOwner)
    {
      _oOwner = oPanelOwner;
      _oGuid = oGuid;
      _id = id;

      _sName = "";
      _sRooms = "";
      _sDescription = "";

      _bIsEditing = false;
      _iBusBar = 1;
      _nType = nType;

      // A backup circuit starts at the default apparent power, with active power equal to it. All
      // other types start at 0.
      if (nType == OFCElectricalCircuitType.ectBackup)
      {
        _dTotalApparentPower = CONST_D_DEFAULT_TOTAL_APPARENT_POWER_BACKUP;
        _dTotalPower = CONST_D_DEFAULT_TOTAL_APPARENT_POWER_BACKUP;
      }
      else
      {
        _dTotalApparentPower = 0;
        _dTotalPower = 0;
      }

      if (!AvailableDistributionVoltage.Keys.Contains(_nVoltage)) _nVoltage = OFCElectricalDistributionVoltage.ev127;
      else if (AvailableDistributionVoltage.Keys.Contains(OFCElectricalDistributionVoltage.ev220)) _nVoltage = OFCElectricalDistributionVoltage.ev220;
      
      _nDistributionType = OFCElectricalDistributionType.edtMono;

      _lstEntities = new ObjectIdCollection();
      _lstConduits = new ObjectIdCollection();

      _nInstallationMethod = BRAVAFENElectricalInstallationMethod.eimB1;
      _nWireInsulationType = BRAVAFENElectricalWireInsulationType.ewiPVC;
      _nAmbientTemperature = OFCElectricalAmbientTemperature.eat30;
      _sCurrentStandard = "1";
      _dLastIc = 0;

      // Main devices are listed with only "none" passed as the second argument. The first entry
      // becomes the default device.
      _lstAvailableMainProtection =
        OFCElectricalPanelSwitch.CreateListOfSwitches(true,
                                                      new BRAVAFENElectricalProtection[] { BRAVAFENElectricalProtection.none });
      
      // When the list is empty the main device stays null, and the secondary list built next would
      // dereference it.
      if (_lstAvailableMainProtection.Count > 0) _oMainProtection = _lstAvailableMainProtection.First().Value;

      _bManualCurrentMainProtection = false;

      // The secondary list depends on the chosen main type, which is why it is built after the
      // main device.
      _lstAvailableSecondaryProtection =
        OFCElectricalPanelSwitch.CreateListOfSwitches(false, new BRAVAFENElectricalProtection[] { _oMainProtection.ProtectionType });
    
      if (_lstAvailableSecondaryProtection.Count > 0) _oSecondaryProtection = _lstAvailableSecondaryProtection.First().Value;

      // This runs before the RST and power dictionaries are created, so nothing reached from here
      // may read them.
      UpdateProtection(Ic);
      
      _bManualCurrentSecondaryProtection = false;

      _bManualWireSection = false;

      UpdateAvailableWireSection();

      _dictPowerLight = new Dictionary<int, int>();
      _dictPowerOutlet = new Dictionary<int, int>();
      _dictRST = new Dictionary<string, int>();

      _dictRST.Add("R", 0);
      _dictRST.Add("S", 0);
      _dictRST.Add("T", 0);

      _dWireSectionGround = 0;      
    }

    /// <summary>
    /// Construtor Copia da classe OFCElectricalPanelCircuit
    /// </summary>
    /// <param name="oCircuit"></param>    
    public OFCElectricalPanelCircuit(OFCElectricalPanelCircuit oCircuit)
    {
      _oOwner = oCircuit.Owner;
      _id = oCircuit.Id;
      _sName = oCircuit.Name;
      _sRooms = oCircuit.Rooms;
      _sDescription = oCircuit.Description;
      _bIsEditing = false;
      _dTotalApparentPower = oCircuit.TotalApparentPower;
      _dTotalPower = oCircuit.TotalPower;
      _nType = oCircuit.Type;

      _nVoltage = oCircuit._nVoltage;
      _nDistributionType = oCircuit.DistributionType;

      _lstEntities = new ObjectIdCollection();
      _lstConduits = new ObjectIdCollection();
      _iBusBar = oCircuit.BusBar;

      _nInstallationMethod = oCircuit.InstallationMethod;
      _nWireInsulationType = oCircuit.WireInsulationType;
      _nAmbientTemperature = oCircuit.AmbientTemperature;
      _sCurrentStandard = oCircuit.CurrentStandard;

      _dictPowerLight = oCircuit._dictPowerLight;
      _dictPowerOutlet = oCircuit._dictPowerOutlet;
      _dictRST = oCircuit._dictRST;

      _dLastIc = 0;

      _lstAvailableMainProtection = oCircuit._lstAvailableMainProtection;
      _lstAvailableSecondaryProtection = oCircuit._lstAvailableSecondaryProtection;
      _lstAvailableMainCurrentProtection = oCircuit._lstAvailableMainCurrentProtection;
      _lstAvailableSecondaryCurrentProtection = oCircuit._lstAvailableSecondaryCurrentProtection;

      _oMainProtection = oCircuit.MainProtection;
      _oSecondaryProtection = oCircuit.SecondaryProtection;
      
      _bManualCurrentMainProtection = oCircuit._bManualCurrentMainProtection;
      _bManualCurrentSecondaryProtection = oCircuit._bManualCurrentSecondaryProtection;

      _bManualWireSection = oCircuit._bManualWireSection;
      _lstAvailableWireSection = oCircuit._lstAvailableWireSection;

      _dWireSection = oCircuit._dWireSection;
      _dWireSectionGround = oCircuit._dWireSectionGround;      
    }

    /// <summary>
    /// Construtor da classe OFCElectricalPanelCircuit.
    /// </summary>
    /// <param name="oGuid"></param>
    /// <param name="id"></param>
    /// <param name="nType"></param>
    /// <param name="oPanelOwner"></param>
    /// <param name="lstCircuitEntities"></param>
    /// <param name="lstCircuitConduits"></param>
    /// <param name="sName"></param>
    /// <param name="sDescription"></param>
    /// <param name="dTotalApparentPower"></param>
    /// <param name="dTotalPower"></param>
    /// <param name="nDistributionType"></param>
    /// <param name="nVoltage"></param>
    /// <param name="nInstallationMethod"></param>
    /// <param name="nWireInsulationType"></param>
    /// <param name="nAmbientTemperature"></param>
    /// <param name="iBusBar"></param>
    public OFCElectricalPanelCircuit(Guid oGuid,
                                     ObjectId id,
                                     OFCElectricalCircuitType nType,
                                     OFCElectricalPanel oPanelOwner,
                                     ObjectIdCollection lstCircuitEntities,
                                     ObjectIdCollection lstCircuitConduits,
                                     string sName,
                                     string sDescription,
                                     double dTotalApparentPower,
                                     double dTotalPower,
                                     OFCElectricalDistributionType nDistributionType,
                                     OFCElectricalDistributionVoltage nVoltage,
                                     BRAVAFENElectricalInstallationMethod nInstallationMethod,
                                     BRAVAFENElectricalWireInsulationType nWireInsulationType,
                                     OFCElectricalAmbientTemperature nAmbientTemperature,
                                     int iBusBar,
                                     bool bManualCurrentMainProtection,
                                     BRAVAFENElectricalProtection oMainProtectionType,                                     
                                     double dMainCurrentProtection, 
                                     bool bManualCurrentSecondaryProtection,
                                     BRAVAFENElectricalProtection oSecundaryProtectionType,
                                     double dSecondaryCurrentProtection,
                                     bool bManualWireSection,
                                     double dWireSection,
                                     double dWireSectionGround,
                                     string sRooms,
                                     Dictionary<int, int> dictPowerLight,
                                     Dictionary<int, int> dictPowerOutlet,
                                     Dictionary<string, int> dictRST)
    {
      _oOwner = oPanelOwner;
      _oGuid = oGuid;
      _id = id;

      _sName = "";
      _sRooms = "";
      _sDescription = "";

      _bIsEditing = false;
      _iBusBar = 1;
      _nType = nType;

      _lstEntities = lstCircuitEntities;
      _lstConduits = lstCircuitConduits;

      _sName = sName;
      _sDescription = sDescription;

      _dTotalApparentPower = dTotalApparentPower;
      // For a backup circuit the active power always mirrors the apparent power, and the
      // dTotalPower argument is ignored.
      if (_nType == OFCElectricalCircuitType.ectBackup) _dTotalPower = dTotalApparentPower;
      else _dTotalPower = dTotalPower;
      _nDistributionType = nDistributionType;
      _nVoltage = nVoltage;

      _nInstallationMethod = nInstallationMethod;
      _nWireInsulationType = nWireInsulationType;
      _nAmbientTemperature = nAmbientTemperature;

      _iBusBar = iBusBar;

      _dLastIc = 0;

      _bManualWireSection = bManualWireSection;
      _dWireSection = dWireSection;
      _dWireSectionGround = dWireSectionGround;
      
      _bManualCurrentMainProtection = bManualCurrentMainProtection;
      _bManualCurrentSecondaryProtection = bManualCurrentSecondaryProtection;      
      
      _lstAvailableMainProtection =
        OFCElectricalPanelSwitch.CreateListOfSwitches(true,
                                                      new BRAVAFENElectricalProtection[] { BRAVAFENElectricalProtection.none });

      if (_lstAvailableMainProtection.ContainsKey(oMainProtectionType))
      {
        _oMainProtection = _lstAvailableMainProtection[oMainProtectionType];

      }
      else if (_lstAvailableMainProtection.Count > 0) _oMainProtection = _lstAvailableMainProtection.First().Value;

      // The stored current is applied before the lists are loaded, so LoadCurrentProtectionData
      // can keep it if it is still valid for the computed Ic.
      _oMainProtection.I = dMainCurrentProtection;
      
      // The secondary list is built from the main protection type, so it must be created after the
      // main device is chosen.
      _lstAvailableSecondaryProtection =
        OFCElectricalPanelSwitch.CreateListOfSwitches(false, new BRAVAFENElectricalProtection[] { _oMainProtection.ProtectionType });

      if (_lstAvailableSecondaryProtection.ContainsKey(oSecundaryProtectionType))
      {
        _oSecondaryProtection = _lstAvailableSecondaryProtection[oSecundaryProtectionType];

      }
      else if (_lstAvailableSecondaryProtection.Count > 0) _oSecondaryProtection = _lstAvailableSecondaryProtection.First().Value;

      _oSecondaryProtection.I = dSecondaryCurrentProtection;


      double dIc = CalculateIc();

      // The current lists must exist before the manual flags are checked, because a manual current
      // is kept only when it appears among the currents offered for this Ic.
      OFCElectricalPanel.LoadCurrentProtectionData(_oMainProtection, dIc, ref _lstAvailableMainCurrentProtection);

      // A requested manual current that is not offered is replaced by the first offered one, and
      // the manual flag is cleared.
      if (ManualCurrentMainProtection &&
          _lstAvailableMainCurrentProtection.ContainsKey(dMainCurrentProtection))
      {
        _oMainProtection = _lstAvailableMainCurrentProtection[dMainCurrentProtection];
      }
      else
      {
        if (_lstAvailableMainCurrentProtection.Count > 0) _oMainProtection = _lstAvailableMainCurrentProtection.First().Value;
        ManualCurrentMainProtection = false;
      }


      OFCElectricalPanel.LoadCurrentProtectionData(_oSecondaryProtection, dIc, ref _lstAvailableSecondaryCurrentProtection);

      if (ManualCurrentSecondaryProtection &&
          _lstAvailableSecondaryCurrentProtection.ContainsKey(dSecondaryCurrentProtection))
      {
        _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection[dSecondaryCurrentProtection];
      }
      else
      {
        if (_lstAvailableSecondaryCurrentProtection.Count > 0) _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection.First().Value;
        ManualCurrentSecondaryProtection = false;
      }

      // The list is taken directly, without the AvailableWireSection setter, so no change
      // notification is raised during construction.
      _lstAvailableWireSection = OFCElectricalService.FindCircuitAvailableWireSection(dIc, HotWires, _nWireInsulationType, BRAVAFENElectricalWireMaterial.ewmCopper, _nInstallationMethod, _nAmbientTemperature, _oMainProtection.I, _nType);
      
      // A manual section from the saved data is kept even if it is absent from the recomputed
      // list.
      if (!bManualWireSection && AvailableWireSection.Count > 0) _dWireSection = AvailableWireSection.First().Key;
    
      _sRooms = sRooms;
      _dictPowerLight = dictPowerLight;
      _dictPowerOutlet = dictPowerOutlet;

      _dictRST = new Dictionary<string, int>();

      // Missing phase keys default to 0, so that RST can always index R, S and T.
      _dictRST["R"] = dictRST.ContainsKey("R") ? dictRST["R"] : 0;
      _dictRST["S"] = dictRST.ContainsKey("S") ? dictRST["S"] : 0;
      _dictRST["T"] = dictRST.ContainsKey("T") ? dictRST["T"] : 0;

      double dMinWireSection = WireSectionMinimum;

      // The standard code follows the same rule as the WireSection setter: "1" for the minimum
      // section, "2" for the first available one, and "3" otherwise.
      if (_dWireSection == dMinWireSection)
      {        
        _sCurrentStandard = "1";
      }      
      else if (AvailableWireSection.Count > 0 && _dWireSection == AvailableWireSection.First().Key)
      {        
        _sCurrentStandard = "2";
      }
      else
      {        
        _sCurrentStandard = "3";
      }
    }

    #endregion

    #region Members members

    /// <summary>
    /// Guid do circuito que está sendo adicionado 
    /// </summary>
    public Guid Guid
    {
      get { return _oGuid; }
    }

    /// <summary>
    /// Obtém ou define o Id dos circuitos
    /// </summary>
    public ObjectId Id
    {
      get { return _id; }
      set { _id = value; }
    }

    /// <summary>
    /// Circuito pertencente ao Painel
    /// </summary>
    public OFCElectricalPanel Owner
    {
      get { return _oOwner; }
      set
      {
        _oOwner = value;
      }
    }

    /// <summary>
    /// Altera o nome do circuito para exibição na tela
    /// </summary>
    public string Name
    {
      get
      {
        return _sName;
      }
      set
      {
        if (_sName != value)
        {
          _sName = value;
          OnPropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// Altera os cômodos do circuito para exibição na tela
    /// </summary>
    public string Rooms
    {
      get
      {
        return _sRooms;
      }
      set
      {
        if (_sRooms != value)
        {
          _sRooms = value;
          OnPropertyChanged("Rooms");
        }
      }
    }

    /// <summary>
    /// Altera a descrição geral do circuito para exibição na tela
    /// </summary>
    public string Description
    {
      get { return _sDescription; }
      set { _sDescription = value; }
    }

        /// <summary>
        /// Obtém ou define o barramento do circuito
        /// </summary>
        public int BusBar
        {
            get { return _iBusBar; }
            set { _iBusBar = value; }
        }

    /// <summary>
    /// Altera o estado de edição
    /// </summary>
    public bool IsEditing
    {
      get { return _bIsEditing; }
      set
      {
        if (_bIsEditing != value)
        {
          _bIsEditing = value;
          OnPropertyChanged("IsEditing");
        }
      }
    }

    /// <summary>
    /// Altera a potencia aparente.
    /// </summary>
    public double TotalApparentPower
    {
      get
      {
        return _dTotalApparentPower;
      }
      set
      {
        if (_dTotalApparentPower != value)
        {          
          _dTotalApparentPower = value;
          // A backup circuit keeps active power equal to apparent power and pushes the change to
          // the drawing through the unmanaged hook, if one is registered.
          if (Type == OFCElectricalCircuitType.ectBackup)
          {
            TotalPower = value;

            if (OFCElectricalCADServices.DoUnmanagedUpdateCircuit != null)
            {
              OFCElectricalCADServices.DoUnmanagedUpdateCircuit.Invoke(this);
            }
          }

          // Ib derives from apparent power, so bindings to it must refresh as well.
          OnPropertyChanged("TotalApparentPower");
          OnPropertyChanged("TotalPower");
          OnPropertyChanged("Ib");
        }
      }
    }

    /// <summary>
    /// Altera a potencia ativa.
    /// </summary>
    public double TotalPower
    {
      get { return _dTotalPower; }
      set
      {
        if (_dTotalPower != value)
        {
          _dTotalPower = value;

          OnPropertyChanged("TotalPower");
          OnPropertyChanged("Ib");
        }
      }
    }

    /// <summary>
    /// Obtém a corrente Ib.
    /// </summary>
    public double Ib
    {
      get
      {
        double dIb = 0.0;
        // A panel circuit reports the Ib of the panel reached through its single entity. With zero
        // or several entities, or without the lookup hook, it reports 0.
        if (Type == OFCElectricalCircuitType.ectPanel &&
          OFCElectricalCADServices.DoGetCircuitPanel != null &&          
          Entities.Count == 1)
        {
          OFCElectricalPanel oPanel = OFCElectricalCADServices.DoGetCircuitPanel.Invoke(Entities[0]);

          if (oPanel != null) dIb += oPanel.Ib;
        }
        else if (Type != OFCElectricalCircuitType.ectPanel) dIb = _dTotalApparentPower / (int)_nVoltage;
        return dIb;
      }
    }

    /// <summary>
    /// Controla o tipo de circuito do combobox. Esse método deve ser utilizado apenas na tela.
    /// </summary>
    public OFCElectricalCircuitType TypeCheck
    {
      get { return _nType; }
      set
      {
        if (_nType != value)
        {
          var oldValue = _nType;
          _nType = value;

          // The check event fires only when the change crosses between the group {light, outlets,
          // independent} and another type, such as panel or backup. Changes within that group only
          // raise TypeCheck.
          if (!AreCompatible(oldValue, _nType))
          {
            OnPropertyChangedCheck("TypeCheck", oldValue, _nType);
          }

          OnPropertyChanged("TypeCheck");

          UpdateAvailableWireSection();
        }
      }
    }

    /// <summary>
    /// Altera o tipo de circuito
    /// </summary>
    public OFCElectricalCircuitType Type
    {
      get { return _nType; }
      set
      {
        if (_nType != value)
        {
          _nType = value;
          // TypeCheck is raised too, because both properties expose the same field.
          OnPropertyChanged("TypeCheck");
          OnPropertyChanged("Type");

          UpdateAvailableWireSection();
        }
      }
    }

    /// <summary>
    /// Voltagem de saída do circuito
    /// </summary>
    public OFCElectricalDistributionVoltage Voltage
    {
      get { return _nVoltage; }
      set
      {
        if (_nVoltage != value)
        {
          _nVoltage = value;
          UpdateAvailableWireSection();
          // Ib and Ic both depend on voltage, and the available wire sections were already
          // recomputed above.
          OnPropertyChanged("Voltage");
          OnPropertyChanged("DistributionVoltage");
          OnPropertyChanged("Poles");
          OnPropertyChanged("Ib");
          OnPropertyChanged("Ic");

        }
      }
    }

    /// <summary>
    /// Obtém a lista de voltagens disponíveis.
    /// </summary>
    public IDictionary<OFCElectricalDistributionVoltage, string> AvailableDistributionVoltage
    {
      get
      {
        IDictionary<OFCElectricalDistributionVoltage, string> aRet = new Dictionary<OFCElectricalDistributionVoltage, string>();
        ZenleRix.Interface.General.FriendlyEnumValues.EnumNameConverter enumConverter =
          new ZenleRix.Interface.General.FriendlyEnumValues.EnumNameConverter();

        OFCElectricalSystem oDistSystem = new OFCElectricalSystem();

        if (OFCElectricalCADServices.GetDistributionSystem != null)
        {
          OFCElectricalCADServices.GetDistributionSystem.Invoke(oDistSystem);
        }

        // A single-phase system offers only its own voltage and forces this circuit to it, without
        // raising Voltage. Other systems offer 127 and 220. Without the hook, the defaults of a
        // new OFCElectricalSystem decide.
        if (oDistSystem.Distribution.Type == OFCElectricalDistributionType.edtMono)
        {
          aRet.Add(oDistSystem.Distribution.Voltage, enumConverter.Convert(oDistSystem.Distribution.Voltage, oDistSystem.Distribution.Voltage.GetType(), null, System.Globalization.CultureInfo.CurrentCulture) as string);
          _nVoltage = oDistSystem.Distribution.Voltage;
        }
        else
        {
          aRet.Add(OFCElectricalDistributionVoltage.ev127, enumConverter.Convert(OFCElectricalDistributionVoltage.ev127, OFCElectricalDistributionVoltage.ev127.GetType(), null, System.Globalization.CultureInfo.CurrentCulture) as string);
          aRet.Add(OFCElectricalDistributionVoltage.ev220, enumConverter.Convert(OFCElectricalDistributionVoltage.ev220, OFCElectricalDistributionVoltage.ev220.GetType(), null, System.Globalization.CultureInfo.CurrentCulture) as string);
        }

        return aRet;
      }
    }

    /// <summary>
    /// Obtém a propriedade Voltagem do circuito no formato de texto.
    /// </summary>
    public string VoltageTxt
    {
      get
      {
        ZenleRix.Interface.General.FriendlyEnumValues.EnumNameConverter enumConverter =
          new ZenleRix.Interface.General.FriendlyEnumValues.EnumNameConverter();
        return enumConverter.Convert(Voltage, Voltage.GetType(), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
      }
    }

    /// <summary>
    /// Altera o tipo de distribuição do circuito.
    /// </summary>
    public OFCElectricalDistributionType DistributionType
    {
      get { return _nDistributionType; }
      set
      {
        if (_nDistributionType != value)
        {
          _nDistributionType = value;
          UpdateAvailableWireSection();

          // A panel circuit feeds another panel, so the owner must recompute the distribution
          // types it offers.
          if (Type == OFCElectricalCircuitType.ectPanel)
          {
            _oOwner.UpdateAvailableDistributionType();
          }

          OnPropertyChanged("Poles");
          OnPropertyChanged("Ib");
          OnPropertyChanged("Ic");
        }
      }
    }

    /// <summary>
    /// Obtém a lista de tipos de distribuição disponíveis.
    /// </summary>
    public IDictionary<OFCElectricalDistributionType, string> AvailableDistributionType
    {
      get
      {
        IDictionary<OFCElectricalDistributionType, string> aRet = new Dictionary<OFCElectricalDistributionType, string>();

        // Reading this list also clamps the circuit's distribution type to what the owner panel
        // allows. For example, a three-phase circuit under a two-phase panel becomes two-phase. An
        // owner type outside the three cases yields an empty list.
        switch (_oOwner.DistributionType)
        {
          // Se o quadro é monofásico, esse circuito pode ser apenas monofásico   
          case OFCElectricalDistributionType.edtMono:

            // Apenas monofásico
            aRet.Add(OFCElectricalDistributionType.edtMono, ZenleRix.Properties.Resources.txtElecDistributionTypeMonophasic);

            if (DistributionType == OFCElectricalDistributionType.edtBi ||
                DistributionType == OFCElectricalDistributionType.edtTri)
            {
              DistributionType = OFCElectricalDistributionType.edtMono;
            }

            break;

          // Se o quadro é bifásico, esse circuito pode ser monofásico e biafásico        
          case OFCElectricalDistributionType.edtBi:

            // Monofásico
            aRet.Add(OFCElectricalDistributionType.edtMono, ZenleRix.Properties.Resources.txtElecDistributionTypeMonophasic);

            // Bifásico
            aRet.Add(OFCElectricalDistributionType.edtBi, ZenleRix.Properties.Resources.txtElecDistributionTypeBiphasic);

            if (DistributionType == OFCElectricalDistributionType.edtTri)
            {
              DistributionType = OFCElectricalDistributionType.edtBi;
            }

            break;

          // Se o quadro é trifásico, esse circuito pode ser monofásico, bifásico e trifásico        
          case OFCElectricalDistributionType.edtTri:

            // Monofásico
            aRet.Add(OFCElectricalDistributionType.edtMono, ZenleRix.Properties.Resources.txtElecDistributionTypeMonophasic);

            // Bifásico
            aRet.Add(OFCElectricalDistributionType.edtBi, ZenleRix.Properties.Resources.txtElecDistributionTypeBiphasic);

            // Trifásico
            aRet.Add(OFCElectricalDistributionType.edtTri, ZenleRix.Properties.Resources.txtElecDistributionTypeTriphasic);            

            break;
        }

        return aRet;
      }
    }

    /// <summary>
    /// Obtém o número de polos do circuito.
    /// </summary>
    public int Poles
    {
      get
      {
        int iRet = 0;
        // An unrecognized distribution type yields 0 poles.
        switch (_nDistributionType)
        {
          case OFCElectricalDistributionType.edtMono:
            iRet = 1;
            break;
          case OFCElectricalDistributionType.edtBi:
            iRet = 2;
            break;
          case OFCElectricalDistributionType.edtTri:
            iRet = 3;
            break;
        }
        return iRet;
      }
    }

    /// <summary>
    /// Lista das entidades que compõe esse circuito.
    /// </summary>
    public ObjectIdCollection Entities
    {
      get { return _lstEntities; }
      set { _lstEntities = value; }
    }

    /// <summary>
    /// Lista dos eletrodutos desse circuito.
    /// </summary>
    public ObjectIdCollection Conduits
    {
      get { return _lstConduits; }
      set { _lstConduits = value; }
    }

    /// <summary>
    /// Indica se esse circuito é do tipo Circuito de Backup.
    /// </summary>
    public bool IsBackup
    {
      get { return (_nType == OFCElectricalCircuitType.ectBackup); }
    }

    /// <summary>
    /// Indica se esse circuito é do tipo Circuito de Painel.
    /// </summary>
    public bool IsPanel
    {
      get { return (_nType == OFCElectricalCircuitType.ectPanel); }
    }

    /// <summary>
    /// Indica se esse circuito é do tipo Circuito de Iluminação.
    /// </summary>
    public bool IsLight
    {
      get { return (_nType == OFCElectricalCircuitType.ectLight); }
    }

    /// <summary>
    /// Indica se esse circuito é do tipo Circuito de Tomadas.
    /// </summary>
    public bool IsPowerOutlets
    {
      get { return (_nType == OFCElectricalCircuitType.ectPoweOutles); }
    }

    /// <summary>
    /// Indica se esse circuito é do tipo Circuito de Independente
    /// </summary>
    public bool IsIndependent
    {
      get { return (_nType == OFCElectricalCircuitType.ectIndependent); }
    }

    /// <summary>
    /// Altera o método de instalação do circuito.
    /// </summary>
    public BRAVAFENElectricalInstallationMethod InstallationMethod
    {
      get { return _nInstallationMethod; }
      set
      {
        if (_nInstallationMethod != value)
        {
          // Se esse método de instalação não pertence aos
          // métodos válidos de instalação, é definido o
          // primeiro método como o atual.          
          List<BRAVAFENElectricalInstallationMethod> lstAvailables = System.Enum.GetValues(typeof(BRAVAFENElectricalInstallationMethod)).Cast<BRAVAFENElectricalInstallationMethod>().ToList();
          
          // Only values defined in the enum are accepted. Anything else, such as a cast integer,
          // falls back to the first defined method.
          if (lstAvailables.Contains(value)) _nInstallationMethod = value;
          else if (lstAvailables.Count >= 0) _nInstallationMethod = lstAvailables[0];          

          UpdateAvailableWireSection();          
        }
      }
    }

    /// <summary>
    /// Obtém a propriedade Método de Instalação do circuito no formato de texto.
    /// </summary>
    public string InstallationMethodTxt
    {
      get
      {
        ZenleRix.Interface.General.FriendlyEnumValues.EnumNameConverter enumConverter =
          new ZenleRix.Interface.General.FriendlyEnumValues.EnumNameConverter();
        return enumConverter.Convert(InstallationMethod, InstallationMethod.GetType(), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
      }
    }

    /// <summary>
    /// Altera o tipo de isolamente dos fios.
    /// </summary>
    public BRAVAFENElectricalWireInsulationType WireInsulationType
    {
      get { return _nWireInsulationType; }
      set
      {
        if (_nWireInsulationType != value)
        {
          _nWireInsulationType = value;
          UpdateAvailableWireSection();          
        }
      }
    }

    /// <summary>
    /// Altera a temperatura ambiente.
    /// </summary>
    public OFCElectricalAmbientTemperature AmbientTemperature
    {
      get { return _nAmbientTemperature; }
      set
      {
        if (_nAmbientTemperature != value)
        {
          _nAmbientTemperature = value;
          UpdateAvailableWireSection();
        }
      }
    }

    /// <summary>
    /// Obtém a corrente de projeto do circuito.
    /// </summary>
    public double Ic
    {
      get
      {        
        return CalculateIc();
      }
    }

    /// <summary>
    /// Obtém a seção do fio terra.
    /// </summary>
    public double WireSectionGround
    {
      get
      {        
        // The ground section is always recomputed from the current wire section on read, so a
        // value assigned through the setter survives only until the next read.
        _dWireSectionGround = OFCElectricalService.FindGroundWireSection(WireSection);

        return _dWireSectionGround;
      }
      set { _dWireSectionGround = value; }
    }

    /// <summary>
    /// Obtém o número de fios quentes necessários para esse circuito.
    /// </summary>
    public int HotWires
    {
      get
      {
        int iRet = 2;

        // Single-phase and two-phase circuits at 127 or 220 use 2 hot wires. Three-phase and any
        // other combination use 3.
        if ((_nVoltage == OFCElectricalDistributionVoltage.ev127 &&
             _nDistributionType == OFCElectricalDistributionType.edtMono) ||
             (_nVoltage == OFCElectricalDistributionVoltage.ev220 &&
              _nDistributionType == OFCElectricalDistributionType.edtMono) ||
               (_nVoltage == OFCElectricalDistributionVoltage.ev127 &&
                 _nDistributionType == OFCElectricalDistributionType.edtBi) ||
                 (_nVoltage == OFCElectricalDistributionVoltage.ev220 &&
                   _nDistributionType == OFCElectricalDistributionType.edtBi))
        {
          iRet = 2;
        }
        else
        {
          iRet = 3;
        }

        return iRet;
      }
    }

    /// <summary>
    /// Obtém a quantidade de circuitos acima desse circuito.
    /// </summary>
    public int GroupedCircuits
    {
      // The count is queried from the drawing on every read.
      get { return OFCElectricalCADServices.GetCircuitsGrouped(_id); }
    }

    /// <summary>
    /// Define ou obtém o Estado Atual para pesquisadno o Estado do Circuito
    /// </summary>
    public string CurrentStandard
    {
      get
      {
        return _sCurrentStandard;
      }

      set
      {
        _sCurrentStandard = value;
      }
    }

    /// <summary>
    /// Dicionário de Power Outlets do circuito
    /// </summary>
    public Dictionary<int, int> DictPowerOutlet
    {
      get { return _dictPowerOutlet; }
      set { _dictPowerOutlet = value; }
    }

    /// <summary>
    /// Dicionário de Power Lights do circuito
    /// </summary>
    public Dictionary<int, int> DictPowerLight
    {
      get { return _dictPowerLight; }
      set { _dictPowerLight = value; }
    }

    /// <summary>
    /// Dicionário de fases do circuito
    /// </summary>
    /// <remarks>
    /// Chave-Valor = Fase-Quantidade
    /// </remarks>
    public Dictionary<string, int> DictRST
    {
      get { return _dictRST; }
      set { _dictRST = value; }
    }

    /// <summary>
    /// Obtém a propriedade RST com as fases que esse circuito utiliza
    /// </summary>
    public string RST
    {
      get
      {
        string sRet = "";

        // The returned text lists every phase with a count above zero, in R, S, T order. For
        // example, R=2, S=0, T=1 gives "R+T", and all zero gives an empty string. All three keys
        // must be present in the dictionary.
        if (_dictRST["R"] > 0 && _dictRST["S"] > 0 && _dictRST["T"] > 0) sRet = "R+S+T";
        else if (_dictRST["R"] > 0 && _dictRST["S"] > 0) sRet = "R+S";
        else if (_dictRST["R"] > 0 && _dictRST["T"] > 0) sRet = "R+T";
        else if (_dictRST["S"] > 0 && _dictRST["T"] > 0) sRet = "S+T";
        else if (_dictRST["R"] > 0) sRet = "R";
        else if (_dictRST["S"] > 0) sRet = "S";
        else if (_dictRST["T"] > 0) sRet = "T";

        return sRet;
      }
    }

    /// <summary>
    /// Obtém a seção nominal da fiação.
    /// </summary>
    public double WireSectionNominal
    {
      get
      {
        double dRet = 0;
        // This is the nominal section, found without the circuit type, so it can differ from the
        // first entry of AvailableWireSection.
        var aSections = OFCElectricalService.FindAvailableWireSection(Ic,
                                                                      HotWires,
                                                                      WireInsulationType,
                                                                      BRAVAFENElectricalWireMaterial.ewmCopper,
                                                                      InstallationMethod,
                                                                      AmbientTemperature, MainCurrentProtection);
        if (aSections.Count > 0)
        {
          dRet = aSections.First().Key;
        }

        return dRet;
      }
    }

    /// <summary>
    /// Obtém a capacidade de condução da fiação.
    /// </summary>
    public double WireConductionCapability
    {
      get
      {
        return OFCElectricalService.FindWireConductionCapability(Ic,
                                                                 HotWires,
                                                                 _nWireInsulationType,
                                                                 BRAVAFENElectricalWireMaterial.ewmCopper,
                                                                 _nInstallationMethod,
                                                                 _nAmbientTemperature);
      }
    }

    /// <summary>
    /// Obtém a seção mínima da fiação.
    /// </summary>
    public double WireSectionMinimum
    {
      get
      {
        double dRet = 0.0;
        // The minimum section depends only on the circuit type.
        OFCElectricalService.FindMinimumSection(_nType, ref dRet);

        OnPropertyChanged("WireSection");

        return dRet;
      }
    }

    /// <summary>
    /// Obtém os valores disponíveis de seção de fiação.
    /// </summary>
    public IDictionary<double, string> AvailableWireSection
    {
      get
      {
        return _lstAvailableWireSection;
      }
      set
      {        
        // Listeners are notified only when a different dictionary instance is set. In-place
        // changes are not detected.
        if (_lstAvailableWireSection != value)
        {
          _lstAvailableWireSection = value;        
          OnPropertyChanged("IsAvailableWireSectionEnabled");
        }
      }
    }

    /// <summary>
    /// Obtém ou define a seção da fiação.
    /// </summary>
    public double WireSection
    {
      get
      {
        return _dWireSection;
      }

      set
      {
        // The assigned value is never stored as given. A change either selects the first available
        // section (automatic mode) or keeps the current one while it is still listed (manual
        // mode). A manual section that is no longer listed reverts to automatic with the first
        // entry.
        if (AvailableWireSection.Count > 0 &&
            _dWireSection != value)
        {
          if (!ManualWireSection)
          {
            _dWireSection = AvailableWireSection.First().Key;
          }
          else if (!AvailableWireSection.ContainsKey(_dWireSection))
          {
            ManualWireSection = false;
            _dWireSection = AvailableWireSection.First().Key;          
          }
          
          OnPropertyChanged("WireSection");
          OnPropertyChanged("WireSectionUsr");
          OnPropertyChanged("WireSectionMinimum");
        }

        // The standard code is recomputed on every assignment, even when the section did not
        // change. "1" means the minimum section for the type, "2" means the first available
        // section, and "3" means any other value. "1" wins when the minimum is also the first
        // entry.
        if (AvailableWireSection.Count > 0)
        {
          double dSectionMinimum = WireSectionMinimum;

          if (_dWireSection == dSectionMinimum)
          {
            CurrentStandard = "1";
          }
          else if (_dWireSection == AvailableWireSection.First().Key)
          {
            CurrentStandard = "2";
          }
          else
          {
            CurrentStandard = "3";
          }

          OnPropertyChanged("CurrentStandard");
        }
      }
    }

    /// <summary>
    /// Seção dos fios para ser exibida na UI
    /// </summary>
    public double WireSectionUsr
    {
      get
      {
        // É recebido o valor da propriedade WireSection, para poder identifcar a atualização da interface do usuário,
        // no PropertyGrid. Etapa necessária, devido a seleção automática de condutores.
        return this.WireSection;
      }
      set
      {
        // Only sections present in the available list are accepted; any other value is silently
        // ignored. The check event fires only when the section grows to something other than the
        // first (smallest-fitting) entry, so the UI can confirm an oversized choice.
        if (_lstAvailableWireSection.ContainsKey(value) &&
      _dWireSection != value)
        {
          var dOldWireSection = _dWireSection;
          _dWireSection = value;

          // Somente é verificado quando a fiação aumentou de diâmetro
          if (dOldWireSection < _dWireSection)
          {
            // The first entry of the available list is the automatic choice. Moving to it does not
            // ask for confirmation.
            if (_lstAvailableWireSection.ToList()[0].Key != _dWireSection)
            {
              OnPropertyChangedCheck("WireSectionUsr", dOldWireSection, _dWireSection);
            }
          }
          OnPropertyChanged("WireSectionUsr");
        }
      }
    }

    /// <summary>
    /// Indica se a lista de fiação está habilitada
    /// </summary>
    public bool IsAvailableWireSectionEnabled
    {
      get
      {
        // Wire selection is enabled only when at least one section satisfies the current
        // conditions.
        return AvailableWireSection.Count > 0;
      }
    }

    /// <summary>
    /// Indica se esse circuito está em modo de edição manual da corrente da proteção secundária.
    /// </summary>
    public bool ManualCurrentSecondaryProtection
    {
      get { return _bManualCurrentSecondaryProtection; }
      set { _bManualCurrentSecondaryProtection = value; }
    }

    /// <summary>
    /// Indica se esse circuito está em modo de edição manual da corrente da proteção principal.
    /// </summary>
    public bool ManualCurrentMainProtection
    {
      get { return _bManualCurrentMainProtection; }
      set { _bManualCurrentMainProtection = value; }
    }

    /// <summary>
    /// Indica se esse circuito está em modo de edição manual da fiação.
    /// </summary>
    public bool ManualWireSection
    {
      get { return _bManualWireSection; }
      set { _bManualWireSection = value; }
    }

    /// <summary>
    /// Obtém a lista de proteções principais disponíveis.
    /// </summary>
    public IDictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch> AvailableMainProtection
    {
      get
      {
        return _lstAvailableMainProtection;
      }
    }

    /// <summary>
    /// Obtém a lista de proteções secundárias disponíveis.
    /// </summary>
    public IDictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch> AvailableSecondaryProtection
    {
      get
      {
        return _lstAvailableSecondaryProtection;
      }
    }

    /// <summary>
    /// Obtém a lista de correntes de projeto disponíveis para a proteção principal.
    /// </summary>
    public IDictionary<double, OFCElectricalPanelSwitch> AvailableMainCurrentProtection
    {
      get
      {
        return _lstAvailableMainCurrentProtection;
      }
    }

    /// <summary>
    /// Obtém a lista de correntes de projeto disponíveis para a proteção secundária.
    /// </summary>
    public IDictionary<double, OFCElectricalPanelSwitch> AvailableSecondaryCurrentProtection
    {
      get
      {
        return _lstAvailableSecondaryCurrentProtection;
      }
    }

    /// <summary>
    /// Obtém se a lista disponível de correntes de projeto está habilitada.
    /// </summary>
    public bool AvailableMainCurrentProtectionEnabled
    {
      get
      {
        // Current selection is enabled only when a real device is chosen. The "none" type has no
        // ratings.
        return _oMainProtection.ProtectionType != BRAVAFENElectricalProtection.none;
      }
    }

    /// <summary>
    /// Obtém se a lista disponível de correntes de projeto está habilitada.
    /// </summary>
    public bool AvailableSecondaryCurrentProtectionEnabled
    {
      get
      {
        return _oSecondaryProtection.ProtectionType != BRAVAFENElectricalProtection.none;
      }
    }

    /// <summary>
    /// Obtém o dispositivo de proteção principal.
    /// </summary>
    public OFCElectricalPanelSwitch MainProtection
    {
      get
      {
        return _oMainProtection;
      }
      set
      {
        _oMainProtection = value;
      }
    }

    /// <summary>
    /// Obtém o dispositivo de proteção secundário.
    /// </summary>
    public OFCElectricalPanelSwitch SecondaryProtection
    {
      get
      {
        return _oSecondaryProtection;
      }
      set
      {
        _oSecondaryProtection = value;
      }
    }

    /// <summary>
    /// Obtém a corrente nominal das proteções em texto.
    /// </summary>
    public string NominalCurrent
    {
      get
      {
        string sRet = "";
        bool bMainProtection = MainProtection.ProtectionType != BRAVAFENElectricalProtection.none;
        bool bSecondaryProtection = SecondaryProtection.ProtectionType != BRAVAFENElectricalProtection.none;

        // When both devices exist the format is "main/secondary", with each current rounded to a
        // whole number. For example, 32 and 25.4 give "32/25". With neither device the result is
        // empty.
        if (bMainProtection && bSecondaryProtection)
        {          
          return String.Format("{0}/{1}", MainProtection.I.ToString("0"), SecondaryProtection.I.ToString("0"));
        }
        else if (bMainProtection)
        {          
          return MainProtection.I.ToString("0");
        }
        else if (bSecondaryProtection)
        {
          return SecondaryProtection.I.ToString("0");
        }          
      
        return sRet;
      }
    }

    /// <summary>
    /// Obtém a proteção principal.
    /// </summary>
    public BRAVAFENElectricalProtection MainProtectionType
    {
      get
      {
        return _oMainProtection.ProtectionType;
      }
      set
      {
        // The main type is replaced only when it is offered. The secondary list is still rebuilt
        // from whatever main type results. The secondary device is then reset to the first entry,
        // because the previous one may not belong to the new list.
        if (_oMainProtection.ProtectionType != value)
        {
          if (_lstAvailableMainProtection.ContainsKey(value))
          {
            _oMainProtection = _lstAvailableMainProtection[value];
          }

          _lstAvailableSecondaryProtection =
            OFCElectricalPanelSwitch.CreateListOfSwitches(false, new BRAVAFENElectricalProtection[] { _oMainProtection.ProtectionType });

          if (_lstAvailableSecondaryProtection.Count > 0)
          {
            // Seleciona o primeiro da lista, caso contrario ele mantem a anterior e ue não é compativel
            _oSecondaryProtection = _lstAvailableSecondaryProtection.First().Value;

            UpdateProtection(Ic);
          }

          OnPropertyChanged("MainProtectionType");
          OnPropertyChanged("AvailableSecondaryProtection");
          OnPropertyChanged("SecondaryProtectionType");
        }
      }
    }

    /// <summary>
    /// Obtém a proteção secundária.
    /// </summary>
    public BRAVAFENElectricalProtection SecondaryProtectionType
    {
      get
      {
        return _oSecondaryProtection.ProtectionType;
      }
      set
      {
        // Types missing from the current secondary list are ignored. A valid change reloads the
        // current lists for both devices.
        if (_oSecondaryProtection.ProtectionType != value &&
            _lstAvailableSecondaryProtection.ContainsKey(value))
        {          
          _oSecondaryProtection = _lstAvailableSecondaryProtection[value];

          UpdateProtection(Ic);
        }
      }
    }

    /// <summary>
    /// Obtém a proteção principal em corrente.
    /// </summary>
    public double MainCurrentProtection
    {
      get
      {
        return MainProtection.I;
      }
      set
      {
        // The value is used as a lookup key only in manual mode. In automatic mode any different
        // value resets the main protection to the first offered current. In manual mode, a value
        // that is not offered drops back to automatic without changing the switch.
        if (_lstAvailableMainCurrentProtection.Count > 0 &&
          MainProtection.I != value)
        {
          if (!ManualCurrentMainProtection)
          {
            _oMainProtection = _lstAvailableMainCurrentProtection.First().Value;
          }
          else if (_lstAvailableMainCurrentProtection.ContainsKey(value))
          {
            _oMainProtection = _lstAvailableMainCurrentProtection[value];          
          }
          else
          {
            ManualCurrentMainProtection = false;
          }

          UpdateAvailableWireSection();

          OnPropertyChanged("MainCurrentProtection");
          OnPropertyChanged("MainCurrentProtectionUsr");
        }
      }
    }

    /// <summary>
    /// Obtém a proteção secundária em corrente.
    /// </summary>
    public double SecondaryCurrentProtection
    {
      get
      {
        return SecondaryProtection.I;
      }
      set
      {
        // This follows the same rules as MainCurrentProtection. The difference is that wire
        // sections are not recomputed, because they depend only on the main protection current.
        if (_lstAvailableSecondaryCurrentProtection.Count > 0 &&
            SecondaryProtection.I != value)
        {
          if (!ManualCurrentSecondaryProtection)
          {
            _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection.First().Value;
          }
          else if (_lstAvailableSecondaryCurrentProtection.ContainsKey(value))
          {
            _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection[value];
          }
          else
          {
            ManualCurrentSecondaryProtection = false;
          }
          
          OnPropertyChanged("SecondaryCurrentProtection");
          OnPropertyChanged("SecondaryCurrentProtectionUsr");
        }
      }
    }

    /// <summary>
    /// Obtém a proteção principal em corrente.
    /// </summary>
    public double MainCurrentProtectionUsr
    {
      get
      {
        return MainProtection.I;
      }
      set
      {
        // Only currents present in the available list are accepted. The check event fires only
        // when the rating rises to something other than the first offered value. The old switch
        // object, not a number, is passed as the old value.
        if (_lstAvailableMainCurrentProtection.ContainsKey(value) &&
          MainProtection.I != value)
        {
          var dOldMainCurrentProtection = _oMainProtection;
          _oMainProtection = _lstAvailableMainCurrentProtection[value];
          
          if(dOldMainCurrentProtection.I < _oMainProtection.I)
          {
            if(_lstAvailableMainCurrentProtection.ToList()[0].Value.I != _oMainProtection.I)
            {
              OnPropertyChangedCheck("MainCurrentProtectionUsr", dOldMainCurrentProtection, _oMainProtection);
            }
          }

          // The wire list is refreshed here only in manual mode, because the wire sizes depend on
          // the protection current.
          if (ManualCurrentMainProtection)
          {
            UpdateAvailableWireSection();
          }

          OnPropertyChanged("MainCurrentProtectionUsr");
        }
      }
    }

    /// <summary>
    /// Obtém a proteção secundária em corrente.
    /// </summary>
    public double SecondaryCurrentProtectionUsr
    {
      get
      {
        return SecondaryProtection.I;
      }
      set
      {
        if (_lstAvailableSecondaryCurrentProtection.ContainsKey(value) &&
            SecondaryProtection.I != value)
        {
          var oOldSecondaryProtection = _oSecondaryProtection;
          _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection[value];

          if (oOldSecondaryProtection.I < _oSecondaryProtection.I)
          {
            if(_lstAvailableSecondaryCurrentProtection.ToList()[0].Value.I != _oSecondaryProtection.I)
            {
              OnPropertyChangedCheck("SecondaryCurrentProtectionUsr", oOldSecondaryProtection, _oSecondaryProtection);
            }
          }
          
          OnPropertyChanged("SecondaryCurrentProtectionUsr");
        }
      }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Calcula a corrente de cálculo.
    /// </summary>
    public double CalculateIc()
    {
      double dIc = 0.0;

      // A panel circuit takes its current from the downstream panel only when it is linked to
      // exactly one entity. In every other case it stays at 0.
      if (Type == OFCElectricalCircuitType.ectPanel &&
          OFCElectricalCADServices.DoGetCircuitPanel != null &&          
          Entities.Count == 1)
      {
        OFCElectricalPanel oPanel = OFCElectricalCADServices.DoGetCircuitPanel.Invoke(Entities[0]);
        if (oPanel != null) dIc += oPanel.Ic;
      }
      else if (IsLight || IsPowerOutlets || IsIndependent)
      {
        // The design current is Ib divided by the grouping factor for the circuits counted around
        // this one. For example, with Ib = 10 A and a factor of 0.8, Ic = 12.5 A. Backup circuits,
        // and panel circuits without exactly one entity, keep Ic at 0.
        dIc = Ib / OFCElectricalService.FindGroupedCircuitsFactor(GroupedCircuits);
      }      

      // Protection lists and wire sections are rebuilt only when the design current differs from
      // the last value seen. This guard also stops the recursion: UpdateAvailableWireSection reads
      // Ic, which calls back into this method, and that nested call finds the value unchanged and
      // returns.
      if (_dLastIc != dIc)
      {
        _dLastIc = dIc;
        UpdateProtection(dIc);
        UpdateAvailableWireSection(dIc, HotWires, _nWireInsulationType, _nInstallationMethod, _nAmbientTemperature, MainCurrentProtection, Type);
      }      

      return dIc;
    }

    #region Protection methods

    /// <summary>
    /// This reloads both current lists for the given Ic, snapping each device's rating to an
    /// offered value when necessary, and then notifies the bindings.
    /// </summary>
    private void UpdateProtection(double ic)
    {
      OFCElectricalPanel.LoadCurrentProtectionData(_oMainProtection, ic, ref _lstAvailableMainCurrentProtection);
      OFCElectricalPanel.LoadCurrentProtectionData(_oSecondaryProtection, ic, ref _lstAvailableSecondaryCurrentProtection);

      OnPropertyChanged("AvailableMainCurrentProtection");
      OnPropertyChanged("AvailableSecondaryCurrentProtection");

      OnPropertyChanged("MainCurrentProtection");
      OnPropertyChanged("SecondaryCurrentProtection");
    }

    /// <summary>
    /// Atualiza as proteções disponíveis.
    /// </summary>
    public void UpdateProtection(OFCElectricalPanelSwitch mainProtection,
                                 OFCElectricalPanelSwitch secondaryProtection,
                                 bool manualCurrentMainProtection,
                                 bool manualCurrentSecondaryProtection)
    {
      // The order matters. The main type is chosen first, because the secondary list is built from
      // it. Then Ic is computed and the current lists are loaded. Only after that are the manual
      // flags applied, since they decide whether the requested currents or the first offered ones
      // are used.
      if (_lstAvailableMainProtection.ContainsKey(mainProtection.ProtectionType))
      {
        _oMainProtection = _lstAvailableMainProtection[mainProtection.ProtectionType];        
      }

      _lstAvailableSecondaryProtection =
        OFCElectricalPanelSwitch.CreateListOfSwitches(false, new BRAVAFENElectricalProtection[] { _oMainProtection.ProtectionType });

      if (_lstAvailableSecondaryProtection.Count > 0 &&
          _lstAvailableSecondaryProtection.ContainsKey(secondaryProtection.ProtectionType))
      {
        _oSecondaryProtection = _lstAvailableSecondaryProtection[secondaryProtection.ProtectionType];
      }

      double dIc = CalculateIc();
      OFCElectricalPanel.LoadCurrentProtectionData(_oMainProtection, dIc, ref _lstAvailableMainCurrentProtection);
      OFCElectricalPanel.LoadCurrentProtectionData(_oSecondaryProtection, dIc, ref _lstAvailableSecondaryCurrentProtection);

      ManualCurrentMainProtection = manualCurrentMainProtection;
      ManualCurrentSecondaryProtection = manualCurrentSecondaryProtection;
      
      if (_lstAvailableMainCurrentProtection.Count > 0)
      {
        if (!ManualCurrentMainProtection)
        {
          _oMainProtection = _lstAvailableMainCurrentProtection.First().Value;
        }
        else if (_lstAvailableMainCurrentProtection.ContainsKey(mainProtection.I))
        {
          _oMainProtection = _lstAvailableMainCurrentProtection[mainProtection.I];
        }
        else
        {
          ManualCurrentMainProtection = false;
        }        
      }
      if (_lstAvailableSecondaryCurrentProtection.Count > 0)
      {
        if (!ManualCurrentSecondaryProtection)
        {
          _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection.First().Value;          
        }
        else if (_lstAvailableSecondaryCurrentProtection.ContainsKey(secondaryProtection.I))
        {
          _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection[secondaryProtection.I];
        }
        else
        {
          ManualCurrentSecondaryProtection = false;
        }        
      }
    }

    #endregion          

    #region Wire section methods

    /// <summary>
    /// Atualiza a lista de seções de fios disponíveis.
    /// </summary>
    private void UpdateAvailableWireSection()
    {
      // Passing Ic here triggers CalculateIc, which may already have rebuilt the sections itself
      // when the current changed.
      UpdateAvailableWireSection(Ic, HotWires, _nWireInsulationType, _nInstallationMethod, _nAmbientTemperature, MainCurrentProtection, Type);
    }

    /// <summary>
    /// Atualiza a lista de seções de fios disponíveis.
    /// </summary>
    /// <param name="ic">Ic do circuito</param>
    /// <param name="hotWires">Número de fios quentes</param>
    /// <param name="wireInsulationType">Tipo de isolação dos fios</param>
    /// <param name="installationMethod">Método de instalação</param>
    /// <param name="temperature">Ambiente em que se encontra esse circuito</param>
    /// <param name="currentProtection">Corrente da proteção</param>
    /// <param name="type">Tipo do circuito</param>
    private void UpdateAvailableWireSection(double ic, int hotWires, BRAVAFENElectricalWireInsulationType wireInsulationType, BRAVAFENElectricalInstallationMethod installationMethod, OFCElectricalAmbientTemperature temperature, double currentProtection, OFCElectricalCircuitType type)
    {

      AvailableWireSection = OFCElectricalService.FindCircuitAvailableWireSection(ic, 
                                                                                  hotWires, 
                                                                                  wireInsulationType, 
                                                                                  BRAVAFENElectricalWireMaterial.ewmCopper,
                                                                                  installationMethod,                                                                                   
                                                                                  temperature, 
                                                                                  currentProtection, 
                                                                                  type);

      // Seleciona a primeira fiação válida
      if (AvailableWireSection.Count > 0)
      {
        // Assigning goes through the WireSection setter, so manual mode keeps the user's section
        // while it remains listed.
        WireSection = _lstAvailableWireSection.First().Key;
      }      

      OnPropertyChanged("AvailableWireSection");
      OnPropertyChanged("WireSectionUsr");
    }

    #endregion

    /// <summary>
    /// Atualiza o tipo de voltagem dos circuitos presentes na janela.
    /// </summary>
    public void UpdateAvailableDistributionType()
    {
      OnPropertyChanged("AvailableDistributionType");
    }


    #endregion

    #region Public methods

    public static bool AreCompatible(OFCElectricalCircuitType t1, OFCElectricalCircuitType t2)
    {
      // Two types are compatible only when both are light, outlets or independent. A panel or
      // backup type is never compatible, even with itself.
      return 
          ((t1 == OFCElectricalCircuitType.ectLight  || t1 == OFCElectricalCircuitType.ectPoweOutles || t1 == OFCElectricalCircuitType.ectIndependent) &&
           (t2 == OFCElectricalCircuitType.ectLight || t2 == OFCElectricalCircuitType.ectPoweOutles || t2 == OFCElectricalCircuitType.ectIndependent));
    }

    public static bool IsValidName(string sName)
    {
      bool bRet = true;

      // A valid name is non-empty and has no leading whitespace. After removing spaces, it
      // contains only ASCII letters, digits, '.', '_' or '-'. For example, "C1-a" and "C 1" pass,
      // while " C1", "   " and "Ç1" fail. Trailing spaces are accepted.
      if (String.IsNullOrEmpty(sName))
      {
        bRet = false;
      }
      else if (!sName.TrimStart().Equals(sName))
      {
        bRet = false;
      }
      else if (sName.Replace(" ", "").Length == 0)
      {
        bRet = false;
      }
      else
      {
        string sTemp = sName.Replace(" ", "");        
        foreach(char cTemp in sTemp)
        {
          if(!((cTemp >= '0' && cTemp <='9') ||
               (cTemp >= 'A' && cTemp <='Z') ||
               (cTemp >= 'a' && cTemp <='z') ||
               (cTemp=='.')||
               (cTemp=='_')||
               (cTemp=='-')))
          {
            bRet = false;
            break;
          }
        }
        
      }

      return bRet;
    }

    public static void LoadCurrentProtectionData(OFCElectricalPanelSwitch protection, double ic, ref IDictionary<double, OFCElectricalPanelSwitch> lstAvailable)
    {
      // With no protection device the list of currents is empty, and the switch current is left as
      // it was.
      if (protection.ProtectionType == BRAVAFENElectricalProtection.none)
      {
        lstAvailable = new Dictionary<double, OFCElectricalPanelSwitch>();
      }
      else
      {
        // Keys are the switch currents. Two offered switches with the same current would make
        // ToDictionary throw.
        lstAvailable = OFCElectricalService.FindAvailableCurrentPower(ic, protection).ToDictionary(x => x.I, y => y);
      }

      // A rating that is not offered for this Ic snaps to the first offered current. For example,
      // if 40 A is no longer listed but 20, 25 and 32 A are, the rating becomes 20 A, assuming the
      // service lists ascending values.
      if (!lstAvailable.ContainsKey(protection.I) &&
           lstAvailable.Count > 0)
      {
        protection.I = lstAvailable.First().Key;
      }
    }
    
    #endregion

    #region Event editors

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Notification is raised only when there are subscribers. Property names must match the public
    /// members for bindings to refresh.
    /// </summary>
    private void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    public event BRAVAFENPropertyChangedEventHandler PropertyChangedCheck;

    /// <summary>
    /// This separate event carries the old and new values, so a listener can ask the user to
    /// confirm a change and restore the old value.
    /// </summary>
    private void OnPropertyChangedCheck(string propertyName, object oldValue, object newValue)
    {
      if (PropertyChangedCheck != null)
      {
        var ea = new OFCPropertyChangedEventArgs(propertyName);
        ea.OldValue = oldValue;
        ea.NewValue = newValue;
        PropertyChangedCheck(this, ea);
      }
    }

    #endregion

    #region Copy constructor

    public OFCElectricalPanelCircuit DeepCopy(Guid guid, ObjectId id, OFCElectricalCircuitType nType, OFCElectricalPanel oPanelOwner)
    {
      // The base constructor sets type-dependent defaults, which are then overwritten field by
      // field. The guid, id, type and owner passed in identify the copy.
      OFCElectricalPanelCircuit oCircuit = new OFCElectricalPanelCircuit(guid, id, nType, oPanelOwner);

      
      oCircuit._sName = _sName;
      oCircuit._sDescription = _sDescription;
      oCircuit._sRooms = _sRooms;
      oCircuit._iBusBar = _iBusBar;
      oCircuit._bIsEditing = _bIsEditing;
      oCircuit._dTotalApparentPower = _dTotalApparentPower;
      oCircuit._dTotalPower = _dTotalPower;
      oCircuit._nType = _nType;

      oCircuit._nVoltage = _nVoltage;
      oCircuit._nDistributionType = _nDistributionType;

      oCircuit._lstAvailableMainProtection = new Dictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch>(_lstAvailableMainProtection);
      oCircuit._lstAvailableSecondaryProtection = new Dictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch>(_lstAvailableSecondaryProtection);

      // The switches are cloned, so rating changes on the copy do not alter this circuit's
      // devices.
      oCircuit._oMainProtection = new OFCElectricalPanelSwitch(_oMainProtection);
      oCircuit._oSecondaryProtection = new OFCElectricalPanelSwitch(_oSecondaryProtection);
      
      oCircuit._lstAvailableMainCurrentProtection = new Dictionary<double,OFCElectricalPanelSwitch>(_lstAvailableMainCurrentProtection);
      oCircuit._lstAvailableSecondaryCurrentProtection = new Dictionary<double,OFCElectricalPanelSwitch>(_lstAvailableSecondaryCurrentProtection);

      oCircuit._bManualCurrentMainProtection = _bManualCurrentMainProtection;
      oCircuit._bManualCurrentSecondaryProtection = _bManualCurrentSecondaryProtection;

      oCircuit._dictPowerLight = _dictPowerLight;
      oCircuit._dictPowerOutlet = _dictPowerOutlet;
      oCircuit._dictRST = _dictRST;

      oCircuit._nInstallationMethod = _nInstallationMethod;
      oCircuit._nWireInsulationType = _nWireInsulationType;
      oCircuit._nAmbientTemperature = _nAmbientTemperature;
      oCircuit._sCurrentStandard = _sCurrentStandard;
      oCircuit._lstAvailableWireSection = _lstAvailableWireSection;
      oCircuit._dWireSection = _dWireSection;
      oCircuit._dWireSectionGround = _dWireSectionGround;

      // The last Ic is copied so the copy does not recompute protections and wires on its first
      // read of Ic.
      oCircuit._dLastIc = _dLastIc;

      // The entity and conduit ids are copied into new collections, so adding or removing ids on
      // one circuit leaves the other unchanged.
      oCircuit._lstEntities = new ObjectIdCollection();

      for (int i = 0; i < _lstEntities.Count; i++)
      {
        oCircuit._lstEntities.Add(_lstEntities[i]);
      }

      oCircuit._lstConduits = new ObjectIdCollection();

      for (int i = 0; i < _lstConduits.Count; i++)
      {
        oCircuit._lstConduits.Add(_lstConduits[i]);
      }

      return oCircuit;
    }

    #endregion

    #region Private members

    /// <summary>
    /// Panel que contém esse circuito.
    /// </summary>
    private OFCElectricalPanel _oOwner;
    
    /// <summary>
    /// Identificador único.
    /// </summary>
    private Guid _oGuid;

    /// <summary>
    /// Objeto do circuito.
    /// </summary>
    private ObjectId _id;

    /// <summary>
    /// Nome do circuito.
    /// </summary>
    private string _sName;

    /// <summary>
    /// Descrição do circuito.
    /// </summary>
    private string _sDescription;

    /// <summary>
    /// Cômodos do circuito
    /// </summary>
    private string _sRooms;

    /// <summary>
    /// Barramento do circuito
    /// </summary>
    private int _iBusBar;

    /// <summary>
    /// Indica se esse objeto está em edição em um ListBox.
    /// </summary>
    private bool _bIsEditing;

    /// <summary>
    /// Potência aparente total do circuito.
    /// </summary>
    private double _dTotalApparentPower;

    /// <summary>
    /// Potência total do circuito.
    /// </summary>
    private double _dTotalPower;

    /// <summary>
    /// Tipo de circuito.
    /// </summary>
    private OFCElectricalCircuitType _nType;

    /// <summary>
    /// Voltagem de saída do circuito.
    /// </summary>
    private OFCElectricalDistributionVoltage _nVoltage;

    /// <summary>
    /// Tipo de distribuição do circuito.
    /// </summary>
    private OFCElectricalDistributionType _nDistributionType;

    /// <summary>
    /// Lista de entidades que compõe esse circuito.
    /// </summary>
    private ObjectIdCollection _lstEntities;

    /// <summary>
    /// Lista de eletrodutos desse circuito.
    /// </summary>
    private ObjectIdCollection _lstConduits;

    /// <summary>
    /// Lista de proteções principais disponíveis.
    /// </summary>
    private IDictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch> _lstAvailableMainProtection;

    /// <summary>
    /// Lista de proteções secundárias disponíveis.
    /// </summary>
    private IDictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch> _lstAvailableSecondaryProtection;

    /// <summary>
    /// Proteção principal que esse circuito utiliza.
    /// </summary>
    private OFCElectricalPanelSwitch _oMainProtection;

    /// <summary>
    /// Proteção secundária que esse circuito utiliza.
    /// </summary>
    private OFCElectricalPanelSwitch _oSecondaryProtection;

    /// <summary>
    /// Lista de correntes de projeto disponíveis para a proteção principal
    /// </summary>
    private IDictionary<double, OFCElectricalPanelSwitch> _lstAvailableMainCurrentProtection;

    /// <summary>
    /// Lista de correntes de projeto disponíveis para a proteção secundária
    /// </summary>
    private IDictionary<double, OFCElectricalPanelSwitch> _lstAvailableSecondaryCurrentProtection;

    /// <summary>
    /// Indica se esse circuito utiliza uma corrente de projeto principal, padrão, ou se foi editado manualmente.
    /// </summary>
    private bool _bManualCurrentMainProtection;

    /// <summary>
    /// Indica se esse circuito utiliza uma corrente de projeto secundária, padrão, ou se foi editado manualmente.
    /// </summary>
    private bool _bManualCurrentSecondaryProtection;

    /// <summary>
    /// Indica se utiliza um padrão de distribuição automático ou manual
    /// </summary>
    private bool _bManualWireSection;

    /// <summary>
    /// Dicionário que contém o número de Power Lights presente no circuito
    /// </summary>
    private Dictionary<int, int> _dictPowerLight;

    /// <summary>
    /// Dicionário que contém o número de Power Outlets presente no circuito
    /// </summary>
    private Dictionary<int, int> _dictPowerOutlet;

    /// <summary>
    /// Chave-Valor = Fase-Quantidade
    /// </summary>
    private Dictionary<string, int> _dictRST;

    /// <summary>
    /// Método de instalação do fio.
    /// </summary>
    private BRAVAFENElectricalInstallationMethod _nInstallationMethod;

    /// <summary>
    /// Tipo de isolamento do fio.
    /// </summary>
    private BRAVAFENElectricalWireInsulationType _nWireInsulationType;

    /// <summary>
    /// Temperatura ambiente.
    /// </summary>
    private OFCElectricalAmbientTemperature _nAmbientTemperature;

    /// <summary>
    /// Indica o estado atual da fiação.
    /// </summary>
    private string _sCurrentStandard;

    /// <summary>
    /// Lista de valores disponíveis de seção de fiação.
    /// </summary>
    private IDictionary<double, string> _lstAvailableWireSection;

    /// <summary>
    /// Fiação utilizada.
    /// </summary>
    private double _dWireSection;

    /// <summary>
    /// Fiação de terra utilizada.
    /// </summary>
    private double _dWireSectionGround;

    /// <summary>
    /// Utilizado para comparar nas buscas de fiação se os valores são iguais
    /// </summary>
    private double _dLastIc;

    #endregion

    #region Constants

    /// <summary>
    /// Potência aparente total padrão de um backup.
    /// </summary>
    private const double CONST_D_DEFAULT_TOTAL_APPARENT_POWER_BACKUP = 1000.0;

    #endregion
  }
}
