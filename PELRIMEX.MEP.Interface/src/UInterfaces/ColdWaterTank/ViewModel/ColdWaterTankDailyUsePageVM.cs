/*
 * View model for the daily-use page of the cold water tank wizard. It fills the calculation's
 * DailyUse slot with one of two kinds of object: a ManualCalc kept by this instance, or a site
 * nature taken from a list loaded once from XML and matched by name. The wrapper properties check
 * the active object's mode and, where needed, its SiteNatureType, then cast it and read or write
 * one field. Each setter that succeeds raises "Capacity" so the result is shown again. Reading
 * SiteNatureTypeString raises the notifications for the fields of the active object, and
 * CheckMessage rejects a truncated capacity of zero or less.
 */
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model.Data;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model.SiteNatures;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel
{
    public class ColdWaterTankDailyUsePageVM : ColdWaterTankWizardPageBaseVM
    {
        /// <summary>
        /// Name of the chosen site nature. It stays null until the SiteNatureName getter first runs
        /// and fills it with the first loaded name, or until the view sets it.
        /// </summary>
        private string _sSiteNatureName;
        /// <summary>
        /// Site natures loaded on first use. Selection always returns one of these instances, so
        /// values typed into a site nature are still there when the same name is chosen again on
        /// this page instance.
        /// </summary>
        private List<ISiteNature> _lstSiteNatureCache;
        /// <summary>
        /// Manual object kept across mode changes. Switching to site nature and back puts this same
        /// instance into DailyUse again, so P and Q typed earlier are kept.
        /// </summary>
        private ManualCalc _oManualCalcCache;

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="objCalc">Cálculo associado ao ViewModel.</param>
        /// <param name="eMode">Modo de atualização da janela.</param>
        public ColdWaterTankDailyUsePageVM(OFCColdWaterTankCalc objCalc, ColdWaterTankCalcRunMode eMode) : base(objCalc, eMode)
        {
            // Set up front because the DailyUseCalcMode setter hands this instance to the
            // calculation when MANUAL is chosen; an existing manual object is reused.
            _oManualCalcCache = (ColdWaterTankCalc.DailyUse as ManualCalc) ?? new ManualCalc();
        }

        #region Propriedades para Associação com a View..

        /// <summary>
        /// Builds a new read-only list of names on every read, in the order the site natures were
        /// loaded. Reading it triggers the lazy load in SiteNatureCache.
        /// </summary>
        public ReadOnlyCollection<string> SiteNatureList
        {
            get
            {
                return new ReadOnlyCollection<string>(
                    SiteNatureCache.Select(x => x.Name)
                    .ToList()
                    );
            }
        }

        /// <summary>
        /// Lazily loads the site natures from the XML parser on first access and returns the same
        /// list afterwards. If the parser returns null, the load runs again on the next read.
        /// </summary>
        public List<ISiteNature> SiteNatureCache
        {
            get
            {
                if (_lstSiteNatureCache == null)
                {
                    _lstSiteNatureCache = ColdWaterTankCalcXMLParser.LoadSiteNatureList();
                }
                return _lstSiteNatureCache;
            }
        }

        /// <summary>
        /// Selected site nature name, shared by the view's combo box and by the DailyUseCalcMode
        /// setter, which uses it to choose the site nature object.
        /// </summary>
        public string SiteNatureName
        {
            get
            {
                if (string.IsNullOrEmpty(_sSiteNatureName))
                {
                    // Defaults to the first loaded name. Enumerable.First throws
                    // InvalidOperationException when the loaded list is empty.
                    _sSiteNatureName = SiteNatureList.First();
                }
                return _sSiteNatureName;
            }
            set
            {
                _sSiteNatureName = value;
                // Matches by name regardless of case, for example "residência" matches
                // "RESIDÊNCIA". List.Find returns null when no name matches, and that result is
                // still assigned to DailyUse.
                ColdWaterTankCalc.DailyUse = SiteNatureCache.Find(
                    lst => lst.Name.ToUpperInvariant().Equals(_sSiteNatureName.ToUpperInvariant()));
                // Raising SiteNatureTypeString makes the view read it again. That getter then
                // raises the notifications for the fields of the newly assigned object.
                OnPropertyChanged("SiteNatureTypeString");
            }
        }

        /// <summary>
        /// Labels shown in the mode selector. DailyUseCalcModeStr compares against these same
        /// literals, so a label changed here must be changed there too.
        /// </summary>
        public ReadOnlyCollection<string> DailyUseCalcModesListStr
        {
            get
            {
                return new ReadOnlyCollection<string>(
                    new List<string>(){ "Manual" , "Natureza do Local" });
            }
        }

        /// <summary>
        /// Translates between the mode enum and the selector labels.
        /// </summary>
        public string DailyUseCalcModeStr
        {
            get
            {
                // Any mode other than MANUAL or SITE_NATURE reads as an empty label.
                string sDailyUseStr = string.Empty;
                if (DailyUseCalcMode == DailyUseCalcMode.MANUAL)
                {
                    sDailyUseStr = "Manual";
                }
                else if (DailyUseCalcMode == DailyUseCalcMode.SITE_NATURE)
                {
                    sDailyUseStr = "Natureza do Local";
                }

                return sDailyUseStr;
            }
            set
            {
                // The comparison is exact and case-sensitive. A value that matches neither label
                // leaves the mode unchanged.
                if ("Manual".Equals(value))
                {
                    DailyUseCalcMode = DailyUseCalcMode.MANUAL;
                }
                else if ("Natureza do Local".Equals(value))
                {
                    DailyUseCalcMode = DailyUseCalcMode.SITE_NATURE;
                }
            }
        }

        /// <summary>
        /// Mode read from the calculation. Setting it swaps the DailyUse object rather than storing
        /// the enum directly.
        /// </summary>
        public DailyUseCalcMode DailyUseCalcMode
        {
            get { return ColdWaterTankCalc.DailyUseCalcMode; }
            set
            {
                // Selecting the current mode again does nothing, so the DailyUse object is not
                // swapped and no notifications are raised.
                if (ColdWaterTankCalc.DailyUseCalcMode == value)
                {
                    return;
                }

                if (value == DailyUseCalcMode.MANUAL)
                {
                    // Reuses the cached manual instance so its earlier inputs come back.
                    ColdWaterTankCalc.DailyUse =  _oManualCalcCache ;
                }
                else if (value == DailyUseCalcMode.SITE_NATURE)
                {
                    // Goes through the SiteNatureName getter, so switching before any name is
                    // chosen selects the first loaded site nature.
                    ColdWaterTankCalc.DailyUse =
                        SiteNatureCache.Find(oDayUse => oDayUse.Name.ToUpperInvariant().Equals(SiteNatureName.ToUpperInvariant()));
                }

                // Both notifications are needed. DailyUseCalcModeString updates the mode text, and
                // SiteNatureTypeString starts the chain of field notifications for the new object.
                OnPropertyChanged("DailyUseCalcModeString");
                OnPropertyChanged("SiteNatureTypeString");
            }
        }

        /// <summary>
        /// Enum member name as text, for example "MANUAL" or "SITE_NATURE", read from the
        /// calculation rather than from the DailyUse object.
        /// </summary>
        public string DailyUseCalcModeString
        {
            get { return ColdWaterTankCalc.DailyUseCalcMode.ToString(); }
        }

        /// <summary>
        /// Read by the view, this getter also raises property-changed events for every field of the
        /// active daily-use object. It acts as the single refresh point after DailyUse is replaced.
        /// </summary>
        public string SiteNatureTypeString
        {
            get
            {
                // In manual mode nothing is cast, only the manual fields are raised, and the empty
                // type string hides the site-nature panels.
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode == DailyUseCalcMode.MANUAL)
                {
                    OnPropertyChanged("AskQ");
                    OnPropertyChanged("ManualCalc_P");
                    OnPropertyChanged("ManualCalc_Q");
                    OnPropertyChanged("Capacity");
                    return string.Empty;
                }

                // In site-nature mode the result is the SiteNatureType member name, for example
                // "RESIDENCE". The common fields are raised first, then those of that type.
                string sSiteNatureTypeStr = string.Empty;
                try
                {
                    sSiteNatureTypeStr = ((ISiteNature)ColdWaterTankCalc.DailyUse).Type.ToString();
                    OnPropertyChanged("AskQ");
                    OnPropertyChanged("SiteNature_MaxQ");
                    OnPropertyChanged("SiteNature_MinQ");
                    OnPropertyChanged("SiteNature_Q");
                    OnPropertyChanged("Capacity");

                    // Only the fields of the active type are raised. A type missing from this
                    // switch gets only the common notifications.
                    switch (((ISiteNature)ColdWaterTankCalc.DailyUse).Type)
                    {
                        case SiteNatureType.SIMPLE_DOUBLE:
                            OnPropertyChanged("SimpleDouble_PSentence");
                            OnPropertyChanged("SimpleDouble_P");
                            break;
                        case SiteNatureType.SIMPLE_INTEGER:
                            OnPropertyChanged("SimpleInteger_PSentence");
                            OnPropertyChanged("SimpleInteger_P");
                            break;
                        case SiteNatureType.APARTMENT_BUILDING:
                            OnPropertyChanged("ApartmentBuilding_BedroomsSentence");
                            OnPropertyChanged("ApartmentBuilding_MaidBedroomsSentence");
                            OnPropertyChanged("ApartmentBuilding_ApartmentsByFloorSentence");
                            OnPropertyChanged("ApartmentBuilding_FloorCountSentence");
                            OnPropertyChanged("ApartmentBuilding_BedroomsByApartments");
                            OnPropertyChanged("ApartmentBuilding_MaidBedroomsByApartments");
                            OnPropertyChanged("ApartmentBuilding_ApartmentsByFloor");
                            OnPropertyChanged("ApartmentBuilding_FloorCount");
                            break;
                        case SiteNatureType.RESIDENCE:
                            OnPropertyChanged("Residence_BedroomsSentence");
                            OnPropertyChanged("Residence_Bedrooms");
                            OnPropertyChanged("Residence_MaidBedroomsSentence");
                            OnPropertyChanged("Residence_MaidBedrooms");
                            break;
                        case SiteNatureType.SLAUGHTERHOUSE:
                            OnPropertyChanged("Slaughterhouse_SmallAnimalSentence");
                            OnPropertyChanged("Slaughterhouse_SmallAnimal");
                            OnPropertyChanged("Slaughterhouse_LargeAnimalSentence");
                            OnPropertyChanged("Slaughterhouse_LargeAnimal");
                            break;
                    }
                }
                catch
                {
                    // Any exception, such as a failed cast when DailyUse does not implement
                    // ISiteNature, yields an empty string and stops the remaining notifications.
                    sSiteNatureTypeStr = string.Empty;
                }

                return sSiteNatureTypeStr;
            }
        }

        /// <summary>
        /// Truncates toward zero to two decimals instead of rounding. For example, 12.3456 gives
        /// 1234.56, which truncates to 1234 and returns 12.34; -1.239 returns -1.23.
        /// </summary>
        public double Capacity
        {
            get
            {
                return Math.Truncate(ColdWaterTankCalc.DailyUse.Capacity * 100) / 100;
            }
        }

        /// <summary>
        /// Passed straight through from the active daily-use object. It is refreshed by
        /// SiteNatureTypeString after every swap.
        /// </summary>
        public bool AskQ
        {
            get { return ColdWaterTankCalc.DailyUse.AskQ; }
        }

        /// <summary>
        /// The site-nature wrappers follow one pattern. Outside SITE_NATURE mode they return 0
        /// without casting, and a failed cast inside try also returns 0.
        /// </summary>
        public int SiteNature_MaxQ
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }

                int iMaxQ = 0;
                try
                {
                    iMaxQ = ((ISiteNature)ColdWaterTankCalc.DailyUse).MaxQ;
                }
                catch
                {
                    iMaxQ = 0;
                }

                return iMaxQ;
            }
        }

        public int SiteNature_MinQ
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }

                int iMinQ = 0;
                try
                {
                    iMinQ = ((ISiteNature)ColdWaterTankCalc.DailyUse).MinQ;
                }
                catch
                {
                    iMinQ = 0;
                }

                return iMinQ;
            }
        }

        /// <summary>
        /// Q of the active site nature, used by the view together with SiteNature_MinQ and
        /// SiteNature_MaxQ.
        /// </summary>
        public int SiteNature_Q
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }

                int iAskQ = 0;
                try
                {
                    iAskQ = ((ISiteNature)ColdWaterTankCalc.DailyUse).Q;
                }
                catch
                {
                    iAskQ = 0;
                }
                return iAskQ;
            }
            set
            {
                // In manual mode the value is dropped and no notification is raised.
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return;
                }

                try
                {
                    ((ISiteNature)ColdWaterTankCalc.DailyUse).Q = value;
                    // Runs only if the assignment succeeded, so an exception skips the capacity
                    // refresh as well.
                    OnPropertyChanged("Capacity");
                }
                catch
                {
                    // do nothing...
                }
            }
        }

        /// <summary>
        /// The apartment-building text and number wrappers check two things: the mode, then the
        /// SiteNatureType. Only after both match do they cast to ApartmentBuilding inside a try.
        /// The type check itself sits outside the try.
        /// </summary>
        public string ApartmentBuilding_BedroomsSentence
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return string.Empty;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return string.Empty;
                }

                string sText = string.Empty;
                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    sText = oDayUse.BedroomsSentence;
                }
                catch
                {
                    sText = string.Empty;
                }
                return sText;
            }
        }

        public string ApartmentBuilding_MaidBedroomsSentence
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return string.Empty;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return string.Empty;
                }

                string sText = string.Empty;
                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    sText = oDayUse.MaidBedroomsSentence;
                }
                catch
                {
                    sText = string.Empty;
                }
                return sText;
            }
        }

        public string ApartmentBuilding_ApartmentsByFloorSentence
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return string.Empty;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return string.Empty;
                }

                string sText = string.Empty;
                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    sText = oDayUse.ApartmentsByFloorSentence;
                }
                catch
                {
                    sText = string.Empty;
                }
                return sText;
            }
        }

        public string ApartmentBuilding_FloorCountSentence
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return string.Empty;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return string.Empty;
                }

                string sText = string.Empty;
                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    sText = oDayUse.FloorCountSentence;
                }
                catch
                {
                    sText = string.Empty;
                }
                return sText;
            }
        }

        /// <summary>
        /// Bedrooms per apartment. The getter returns 0 and the setter does nothing unless the
        /// active object is an apartment building in site-nature mode.
        /// </summary>
        public int ApartmentBuilding_BedroomsByApartments
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return 0;
                }

                int iCount = 0;
                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    iCount = oDayUse.BedroomsByApartments;
                }
                catch
                {
                    iCount = 0;
                }
                return iCount;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return;
                }

                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    oDayUse.BedroomsByApartments = value;
                    // Every successful input setter raises only Capacity. The input's own
                    // notification comes later, through SiteNatureTypeString.
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        public int ApartmentBuilding_MaidBedroomsByApartments
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return 0;
                }

                int iCount = 0;
                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    iCount = oDayUse.MaidBedroomsByApartments;
                }
                catch
                {
                    iCount = 0;
                }
                return iCount;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return;
                }

                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    oDayUse.MaidBedroomsByApartments = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        public int ApartmentBuilding_ApartmentsByFloor
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return 0;
                }

                int iCount = 0;
                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    iCount = oDayUse.ApartmentsByFloor;
                }
                catch
                {
                    iCount = 0;
                }
                return iCount;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return;
                }

                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    oDayUse.ApartmentsByFloor = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        /// <summary>
        /// Number of floors of the apartment building. Its getter guards mode and type like the
        /// other apartment fields.
        /// </summary>
        public int ApartmentBuilding_FloorCount
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.APARTMENT_BUILDING)
                {
                    return 0;
                }

                int iCount = 0;
                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    iCount = oDayUse.FloorCount;
                }
                catch
                {
                    iCount = 0;
                }
                return iCount;
            }
            set
            {
                // The setter has no mode or type checks. When DailyUse is not an
                // ApartmentBuilding, the cast throws inside the try, the empty catch absorbs it,
                // and nothing changes or is raised.
                try
                {
                    ApartmentBuilding oDayUse = ((ApartmentBuilding)ColdWaterTankCalc.DailyUse);
                    oDayUse.FloorCount = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        /// <summary>
        /// Manual-mode wrappers mirror the site-nature ones but check for MANUAL mode and cast to
        /// ManualCalc.
        /// </summary>
        public int ManualCalc_P
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.MANUAL)
                {
                    return 0;
                }

                int iP = 0;
                try
                {
                    ManualCalc oDayUse = (ManualCalc)ColdWaterTankCalc.DailyUse;
                    iP = oDayUse.P;
                }
                catch
                {
                    iP = 0;
                }
                // Returns 0 outside manual mode or when the cast fails.
                return iP;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.MANUAL)
                {
                    return;
                }

                try
                {
                    ManualCalc oDayUse = (ManualCalc)ColdWaterTankCalc.DailyUse;
                    oDayUse.P = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        /// <summary>
        /// Manual Q as a double, shown truncated to two decimals the same way as Capacity.
        /// </summary>
        public double ManualCalc_Q
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.MANUAL)
                {
                    return 0;
                }

                double dQ = 0;
                try
                {
                    ManualCalc oDayUse = (ManualCalc)ColdWaterTankCalc.DailyUse;
                    dQ = oDayUse.Q;
                }
                catch
                {
                    dQ = 0;
                }
                // For example, a stored Q of 0.157 gives 15.7, which truncates to 15 and is shown
                // as 0.15. The setter still stores the full value typed.
                return Math.Truncate(dQ * 100) / 100;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.MANUAL)
                {
                    return;
                }

                try
                {
                    ManualCalc oDayUse = (ManualCalc)ColdWaterTankCalc.DailyUse;
                    oDayUse.Q = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        /// <summary>
        /// Prompt text for P when the site nature is a SIMPLE_DOUBLE. It is empty for any other
        /// type or mode.
        /// </summary>
        public string SimpleDouble_PSentence
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return string.Empty;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SIMPLE_DOUBLE)
                {
                    return string.Empty;
                }

                string sText = string.Empty;
                try
                {
                    SimpleDouble oDayUse = ((SimpleDouble)ColdWaterTankCalc.DailyUse);
                    sText = oDayUse.PSentence;
                }
                catch
                {
                    sText = string.Empty;
                }
                return sText;
            }
        }

        /// <summary>
        /// Decimal P of a SIMPLE_DOUBLE site nature, read truncated to two decimals like Capacity.
        /// </summary>
        public double SimpleDouble_P
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SIMPLE_DOUBLE)
                {
                    return 0;
                }

                double dP = 0;
                try
                {
                    dP = ((SimpleDouble)ColdWaterTankCalc.DailyUse).P;
                }
                catch
                {
                    dP = 0;
                }
                // For example, 2.999 gives 299.9, which truncates to 299 and is shown as 2.99.
                return Math.Truncate(dP * 100) / 100;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SIMPLE_DOUBLE)
                {
                    return;
                }

                try
                {
                    ((SimpleDouble)ColdWaterTankCalc.DailyUse).P = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        /// <summary>
        /// Prompt text for P when the site nature is a SIMPLE_INTEGER.
        /// </summary>
        public string SimpleInteger_PSentence
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return string.Empty;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SIMPLE_INTEGER)
                {
                    return string.Empty;
                }

                string sText = string.Empty;
                try
                {
                    SimpleInteger oDayUse = ((SimpleInteger)ColdWaterTankCalc.DailyUse);
                    sText = oDayUse.PSentence;
                }
                catch
                {
                    sText = string.Empty;
                }
                return sText;
            }
        }

        /// <summary>
        /// Whole-number P of a SIMPLE_INTEGER site nature. There is no truncation because the value
        /// is already an int.
        /// </summary>
        public int SimpleInteger_P
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SIMPLE_INTEGER)
                {
                    return 0;
                }

                int iP = 0;
                try
                {
                    iP = ((SimpleInteger)ColdWaterTankCalc.DailyUse).P;
                }
                catch
                {
                    iP = 0;
                }
                return iP;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SIMPLE_INTEGER)
                {
                    return;
                }

                try
                {
                    ((SimpleInteger)ColdWaterTankCalc.DailyUse).P = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        /// <summary>
        /// Residence text prompts. They are empty unless the active object is a RESIDENCE in
        /// site-nature mode.
        /// </summary>
        public string Residence_BedroomsSentence
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return string.Empty;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.RESIDENCE)
                {
                    return string.Empty;
                }

                string sText = string.Empty;
                try
                {
                    Residence oDayUse = ((Residence)ColdWaterTankCalc.DailyUse);
                    sText = oDayUse.BedroomsSentence;
                }
                catch
                {
                    sText = string.Empty;
                }
                return sText;
            }
        }

        public string Residence_MaidBedroomsSentence
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return string.Empty;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.RESIDENCE)
                {
                    return string.Empty;
                }

                string sText = string.Empty;
                try
                {
                    Residence oDayUse = ((Residence)ColdWaterTankCalc.DailyUse);
                    sText = oDayUse.MaidBedroomsSentence;
                }
                catch
                {
                    sText = string.Empty;
                }
                return sText;
            }
        }

        /// <summary>
        /// Bedroom count of a residence. The setter writes it into the model and refreshes
        /// Capacity.
        /// </summary>
        public int Residence_Bedrooms
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.RESIDENCE)
                {
                    return 0;
                }

                int iCount = 0;
                try
                {
                    Residence oDayUse = ((Residence)ColdWaterTankCalc.DailyUse);
                    iCount = oDayUse.Bedrooms;
                }
                catch
                {
                    iCount = 0;
                }
                return iCount;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.RESIDENCE)
                {
                    return;
                }

                try
                {
                    Residence oDayUse = ((Residence)ColdWaterTankCalc.DailyUse);
                    oDayUse.Bedrooms = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        /// <summary>
        /// Maid bedroom count of a residence, guarded and cast the same way as Residence_Bedrooms.
        /// </summary>
        public int Residence_MaidBedrooms
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.RESIDENCE)
                {
                    return 0;
                }

                int iCount = 0;
                try
                {
                    Residence oDayUse = ((Residence)ColdWaterTankCalc.DailyUse);
                    iCount = oDayUse.MaidBedrooms;
                }
                catch
                {
                    iCount = 0;
                }
                return iCount;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.RESIDENCE)
                {
                    return;
                }

                try
                {
                    Residence oDayUse = ((Residence)ColdWaterTankCalc.DailyUse);
                    oDayUse.MaidBedrooms = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        /// <summary>
        /// Large-animal count of a SLAUGHTERHOUSE site nature. It returns 0 and ignores writes for
        /// any other type.
        /// </summary>
        public int Slaughterhouse_LargeAnimal
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SLAUGHTERHOUSE)
                {
                    return 0;
                }

                int iCount = 0;
                try
                {
                    iCount = ((Slaughterhouse)ColdWaterTankCalc.DailyUse).LargeAnimal;
                }
                catch
                {
                    iCount = 0;
                }
                return iCount;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SLAUGHTERHOUSE)
                {
                    return;
                }

                try
                {
                    ((Slaughterhouse)ColdWaterTankCalc.DailyUse).LargeAnimal = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        /// <summary>
        /// Small-animal count of a SLAUGHTERHOUSE site nature, with the same guards as the
        /// large-animal count.
        /// </summary>
        public int Slaughterhouse_SmallAnimal
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return 0;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SLAUGHTERHOUSE)
                {
                    return 0;
                }

                int iCount = 0;
                try
                {
                    iCount = ((Slaughterhouse)ColdWaterTankCalc.DailyUse).SmallAnimal;
                }
                catch
                {
                    iCount = 0;
                }
                return iCount;
            }
            set
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SLAUGHTERHOUSE)
                {
                    return;
                }

                try
                {
                    ((Slaughterhouse)ColdWaterTankCalc.DailyUse).SmallAnimal = value;
                    OnPropertyChanged("Capacity");
                }
                catch { }
            }
        }

        /// <summary>
        /// Prompt text for the large-animal count, taken from the slaughterhouse object.
        /// </summary>
        public string Slaughterhouse_LargeAnimalSentence
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return string.Empty;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SLAUGHTERHOUSE)
                {
                    return string.Empty;
                }

                string sText = string.Empty;
                try
                {
                    sText = ((Slaughterhouse)ColdWaterTankCalc.DailyUse).LargeAnimalSentence;
                }
                catch
                {
                    sText = string.Empty;
                }
                return sText;
            }
        }

        /// <summary>
        /// Prompt text for the small-animal count, taken from the slaughterhouse object.
        /// </summary>
        public string Slaughterhouse_SmallAnimalSentence
        {
            get
            {
                if (ColdWaterTankCalc.DailyUse.DailyUseCalcMode != DailyUseCalcMode.SITE_NATURE)
                {
                    return string.Empty;
                }
                if (((ISiteNature)ColdWaterTankCalc.DailyUse).Type != SiteNatureType.SLAUGHTERHOUSE)
                {
                    return string.Empty;
                }

                string sText = string.Empty;
                try
                {
                    sText = ((Slaughterhouse)ColdWaterTankCalc.DailyUse).SmallAnimalSentence;
                }
                catch
                {
                    sText = string.Empty;
                }
                return sText;
            }
        }

        #endregion

        #region Propriedades Redefinidas..

        /// <summary>
        /// Page title shown by the wizard.
        /// </summary>
        public override string DisplayName
        {
            get { return "Consumo Diário"; }
        }

        #endregion

        #region Métodos Abstratos Redefinidos..

        /// <summary>
        /// Verifica se a janela é válida. Mostra mensagem de alerta caso a janela não seja válida e retorna se a janela é válida ou não.
        /// </summary>
        /// <returns>True - Se a janela é válida.</returns>
        internal override bool CheckMessage()
        {
            bool bIsValid = true;
            // Checks the truncated Capacity, so any raw capacity below 0.01, for example 0.004,
            // reads as 0 and fails. Negative values fail too.
            if (Capacity <= 0)
            {
                bIsValid = false;
                // Shows a modal box, then returns false so the caller does not proceed. A valid
                // page returns true without any message.
                MessageBox.Show(
                    "O resultado calculado para a capacidade não é válido. Entre com números válidos para prosseguir",
                    "Capacidade",
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }
            return bIsValid;
        }

        #endregion
    }
}
