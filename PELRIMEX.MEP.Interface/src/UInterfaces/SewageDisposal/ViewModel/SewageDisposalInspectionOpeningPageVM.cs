/*
 * Presents the inspection openings of the septic tank geometry held by the shared calculation
 * object as bindable WPF properties, for a first opening and a second ("other") opening that can
 * each be circular or rectangular. For each opening it keeps one circular and one rectangular
 * candidate, so switching the type only swaps which instance the geometry holds, and the values
 * typed into the inactive shape survive. It subscribes to the calculation object's PropertyChanged
 * and rebuilds these candidates whenever a change named GeometrySewage is reported. Setters write
 * straight into the model and then raise notifications for the warning icons and tooltips that
 * depend on them. Read-only summary properties format values from the calculation object, and
 * CheckMessage combines the geometry's validity flags to decide whether the page is valid.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    /// <summary>
    /// ViewModel para a página de aberturas de inspeção do tanque séptico
    /// </summary>
    class SewageDisposalInspectionOpeningPageVM : SewageDisposalPageBaseVM
    {
        #region Atributos
        /// <summary>
        /// Geometria circular do setor de ventilação
        /// </summary>
        private CircularSepticTankOpening _oFirstOpeningCircular;
        /// <summary>
        /// Geometria retangular do setor de ventilação
        /// </summary>
        private RectangularSepticTankOpening _oFirstOpeningRectangular;

        /// <summary>
        /// Geometria circular da abertura
        /// </summary>
        private CircularSepticTankOpening _oOtherOpeningCircular;

        /// <summary>
        /// Geometria retangular da abertura
        /// </summary>
        private RectangularSepticTankOpening _oOtherOpeningRectangular;

        /// <summary>
        /// Holds the current geometry cast to the cylindrical type, assigned in
        /// ChangeGeometrySewage; it keeps its earlier value when the geometry later becomes
        /// prismatic.
        /// </summary>
        protected SepticTankCylindricalGeometry _cylindrical;

        /// <summary>
        /// Holds the current geometry cast to the prismatic type, assigned in ChangeGeometrySewage;
        /// it keeps its earlier value when the geometry later becomes cylindrical.
        /// </summary>
        protected SepticTankPrismaticGeometry _prismatic;
    

        #endregion
        #region Construtor

        /// <summary>
        /// Uses _objCalc right after base(objCalc), so the base constructor must already have
        /// assigned it, and _objCalc.GeometrySewage must be set before this view model is built.
        /// </summary>
        public SewageDisposalInspectionOpeningPageVM(SewageDisposalCalc objCalc) : base(objCalc)
        {
            // Runs the reset once with a synthetic GeometrySewage event, so the candidate fields
            // are filled before any binding reads them; a null sender is fine because
            // ResetOpenings ignores it.
            this.ResetOpenings(null,new PropertyChangedEventArgs("GeometrySewage"));
            this._objCalc.PropertyChanged += this.ResetOpenings;
        }

        ~SewageDisposalInspectionOpeningPageVM()
        {
            // Removes the handler added in the constructor.
            this._objCalc.PropertyChanged -= this.ResetOpenings;
        }
        #endregion
        #region Eventos
        /// <summary>
        /// Evento para resetar as aberturas
        /// </summary>
        /// <param name="sender">Objeto que disparou o evento</param>
        /// <param name="e">Argumentos do evento</param>
        public void ResetOpenings(Object sender, PropertyChangedEventArgs e)
        {
            // Only a change reported under the name GeometrySewage triggers a reset; every other
            // property name, and a null name, is ignored.
            if ("GeometrySewage".Equals(e.PropertyName))
            {
                // Refreshes the cached geometry views and the section label first, then rebuilds
                // both openings' candidates from the geometry that is now current.
                this.ChangeGeometrySewage();
                // The fields are passed by ref, so ParametricReset replaces them in place; isFirst
                // is true only for the first opening and is passed to any candidate that has to be
                // created.
                this.ParametricReset(this._objCalc.GeometrySewage.FirstOpening, ref this._oFirstOpeningCircular, ref this._oFirstOpeningRectangular, true);
                this.ParametricReset(this._objCalc.GeometrySewage.OtherOpening, ref this._oOtherOpeningCircular, ref this._oOtherOpeningRectangular, false);
            }
        }

        private void ChangeGeometrySewage()
        {
            // Both the GeoType flag and the runtime type must agree; when they disagree, or the
            // type is neither, no cached field changes.
            if (this._objCalc.GeometrySewage.GeoType == GeometryType.CYLINDRICAL && this._objCalc.GeometrySewage is SepticTankCylindricalGeometry)
            {
                this._cylindrical = this._objCalc.GeometrySewage as SepticTankCylindricalGeometry;
            }
            else if (this._objCalc.GeometrySewage.GeoType == GeometryType.PRISMATIC && this._objCalc.GeometrySewage is SepticTankPrismaticGeometry)
            {
                this._prismatic = this._objCalc.GeometrySewage as SepticTankPrismaticGeometry;
            }
            // Raised in every case because the second-opening label depends on the geometry type.
            this.OnPropertyChanged("DisplaySpecificName");
        }
        #endregion
        #region Metodos
        /// <summary>
        /// The opening the geometry holds now becomes the candidate for its own shape. The
        /// candidate for the other shape is kept if it exists and its GeoType matches the held
        /// opening's; otherwise a new one is built for the current geometry type. For example, if
        /// the held opening is circular and reports PRISMATIC while the stored rectangular
        /// candidate reports CYLINDRICAL, a new rectangular one is created. If the held opening's
        /// Type is neither value, both candidates stay as they are.
        /// </summary>
        private void ParametricReset(SepticTankOpening reference, ref CircularSepticTankOpening circular,ref RectangularSepticTankOpening rectangular,bool isFirst)
        {
            if (reference.Type == OpeningType.CIRCULAR)
            {
                if (reference is CircularSepticTankOpening)
                {
                    circular = reference as CircularSepticTankOpening;
                }
                else
                {
                    // Type says circular but the instance is another class, so a new circular
                    // opening is built; it becomes only a candidate and is not placed into the
                    // geometry here.
                    circular = new CircularSepticTankOpening(this._objCalc.GeometrySewage.GeoType, isFirst);
                }

                // Keeping an existing rectangular candidate keeps the user's base and height
                // across resets, as long as its geometry type still matches.
                if (rectangular == null || rectangular.GeoType != reference.GeoType)
                {
                    rectangular = new RectangularSepticTankOpening(this._objCalc.GeometrySewage.GeoType, isFirst);
                }
            }//END IF
            else if (reference.Type == OpeningType.RECTANGULAR)
            {
                if (reference is RectangularSepticTankOpening)
                {
                    rectangular = reference as RectangularSepticTankOpening;
                }
                else
                {
                    // Type says rectangular but the instance is another class, so a new
                    // rectangular candidate is built; the geometry's own opening is left
                    // unchanged.
                    rectangular = new RectangularSepticTankOpening(this._objCalc.GeometrySewage.GeoType, isFirst);
                }

                // Keeps the existing circular candidate, and its diameter, unless it is missing or
                // was made for another geometry type.
                if (circular == null || circular.GeoType != reference.GeoType)
                {
                    circular = new CircularSepticTankOpening(this._objCalc.GeometrySewage.GeoType, isFirst);
                }
            }//END ELSE IF
        }
        #endregion
        #region Propriedades BindableViewData

        /// <summary>
        /// Heading for the second opening's section. A prismatic tank gives "Demais Aberturas",
        /// with the chamber count added for a series of chambers, e.g. 3 chambers gives "Demais
        /// Aberturas (3)". A cylindrical tank gives "Segunda Abertura", and any other type gives an
        /// empty string.
        /// </summary>
        public String DisplaySpecificName
        {
            get
            {
                String retorno = string.Empty;
                if (this._objCalc.GeometrySewage.GeoType == GeometryType.PRISMATIC)
                {
                    retorno = "Demais Aberturas";
                    if (this._objCalc.SepticTankType == SepticTankType.SERIES_OF_CHAMBERS)
                    {
                        retorno += " " + "(" + this._objCalc.GeometrySewage.NumberOfChambers + ")";
                    }
                }
                else if (this._objCalc.GeometrySewage.GeoType == GeometryType.CYLINDRICAL)
                {
                    retorno = "Segunda Abertura";
                }
                return retorno;
            }
        }


        public Boolean IsGeometryCylindrical
        {
            get
            {
                // Object.Equals boxes both enum values and compares them, which gives the same
                // result as ==.
                return Object.Equals(this._objCalc.GeometrySewage.GeoType, GeometryType.CYLINDRICAL);
            }
        }
        /// <summary>
        /// Geometria circular do setor de ventilação
        /// </summary>
        public CircularSepticTankOpening FirstOpeningCircular
        {
            get
            {
                return this._oFirstOpeningCircular;
            }
            // Only replaces the candidate and raises no notification; the geometry uses it only
            // after FirstOpeningType switches to circular.
            set
            {
                this._oFirstOpeningCircular = value;
            }

        }

        /// <summary>
        /// Geometria retangular do setor de ventilação
        /// </summary>
        public RectangularSepticTankOpening FirstOpeningRectangular
        {
            get
            {
                return this._oFirstOpeningRectangular;
            }
            // Only replaces the candidate and raises no notification; the geometry uses it only
            // after FirstOpeningType switches to rectangular.
            set
            {
                this._oFirstOpeningRectangular = value;
            }
        }

        /// <summary>
        /// Obtém e define o tipo da primeira abertura de inspeção do tanque séptico
        /// </summary>
        public OpeningType FirstOpeningType
        {
            get
            {
                return this._objCalc.GeometrySewage.FirstOpening.Type;
            }
            // Does nothing when the type does not change. Otherwise the stored candidate of the
            // requested shape becomes the geometry's FirstOpening, so later edits to diameter,
            // base or height act on the model directly. A value that is neither type raises the
            // shared notifications without changing the opening.
            set
            {
                if (value != this._objCalc.GeometrySewage.FirstOpening.Type)
                {
                    if (value == OpeningType.CIRCULAR)
                    {
                        this._objCalc.GeometrySewage.FirstOpening = this.FirstOpeningCircular as CircularSepticTankOpening;
                        // Only the fields of the shape that is now shown are refreshed; the hidden
                        // shape's fields need no update.
                        this.OnPropertyChanged("FirstOpeningDiameter");
                    }
                    else if (value == OpeningType.RECTANGULAR)
                    {
                        this._objCalc.GeometrySewage.FirstOpening = this.FirstOpeningRectangular as RectangularSepticTankOpening;
                        this.OnPropertyChanged("FirstOpeningBase");
                        this.OnPropertyChanged("FirstOpeningHeight");
                    }
                    // Every property that reads the first opening's type or its instance must
                    // refresh. Distance is included because each candidate instance carries its
                    // own Distance.
                    this.OnPropertyChanged("IsFirstOpeningRectangular");
                    this.OnPropertyChanged("IsFirstOpeningCircular");
                    this.OnPropertyChanged("FirstOpeningDistance");
                    this.OnPropertyChanged("FirstOpeningDistanceWarningVisib");
                    this.OnPropertyChanged("FirstOpeningDistanceWarningTooltip");
                    this.OnPropertyChanged("FirstOpeningMeasureWarningTooltip");
                    this.OnPropertyChanged("FirstOpeningMeasureWarningVisib");
                }
            }
        }
        /// <summary>
        /// Obtém se é circular
        /// </summary>
        public Boolean IsFirstOpeningCircular
        {
            get
            {
                return Object.Equals(OpeningType.CIRCULAR, this._objCalc.GeometrySewage.FirstOpening.Type);
            }

        }

        /// <summary>
        /// Obtém se é Rectangular
        /// </summary>
        public Boolean IsFirstOpeningRectangular
        {
            get
            {
                return Object.Equals(OpeningType.RECTANGULAR, this._objCalc.GeometrySewage.FirstOpening.Type);
            }
        }

        /// <summary>
        /// Diametro do setor de ventilação
        /// </summary>
        public Double FirstOpeningDiameter
        {
            get
            {
                // Rounds to two places with banker's rounding, e.g. 0.125 shows as 0.12 and 0.375
                // as 0.38, while the setter stores the unrounded value.
                return Math.Round(this.FirstOpeningCircular.Diameter, 2, MidpointRounding.ToEven);
            }
            set
            {
                // Writes to the circular candidate, which affects the model only while that
                // candidate is the geometry's FirstOpening; ParametricReset and the type setter
                // keep the two the same.
                this.FirstOpeningCircular.Diameter = value;
                this.OnPropertyChanged("FirstOpeningMeasureWarningTooltip");
                this.OnPropertyChanged("FirstOpeningMeasureWarningVisib");
            }
        }
        /// <summary>
        /// Base do setor de ventilação
        /// </summary>
        public Double FirstOpeningBase
        {
            get
            {
                // Shown rounded to two places with banker's rounding, the same as the diameter.
                return Math.Round(this.FirstOpeningRectangular.Base, 2, MidpointRounding.ToEven);
            }
            set
            {
                // Changes the rectangular candidate, which counts toward validation only while it
                // is the geometry's active first opening.
                this.FirstOpeningRectangular.Base = value;
                this.OnPropertyChanged("FirstOpeningMeasureWarningTooltip");
                this.OnPropertyChanged("FirstOpeningMeasureWarningVisib");
            }
        }
        /// <summary>
        /// Altura do setor de ventilação
        /// </summary>
        public Double FirstOpeningHeight
        {
            get
            {
                return Math.Round(this.FirstOpeningRectangular.Height, 2, MidpointRounding.ToEven);
            }
            set
            {
                // Changes the rectangular candidate; the dimension warning is refreshed because
                // the geometry's dimension check may depend on height.
                this.FirstOpeningRectangular.Height = value;
                this.OnPropertyChanged("FirstOpeningMeasureWarningTooltip");
                this.OnPropertyChanged("FirstOpeningMeasureWarningVisib");
            }
        }

        /// <summary>
        /// distancia do setor de ventilação
        /// </summary>
        public Double FirstOpeningDistance
        {
            get
            {
                // Reads from the geometry's active opening, not from a candidate, so the value
                // follows whichever shape is currently selected.
                return Math.Round(this._objCalc.GeometrySewage.FirstOpening.Distance, 2, MidpointRounding.ToEven);
            }
            set
            {
                // Writes into the active opening instance only; the inactive shape's candidate
                // keeps its own distance.
                this._objCalc.GeometrySewage.FirstOpening.Distance = value;
                this.OnPropertyChanged("FirstOpeningDistanceWarningVisib");
                this.OnPropertyChanged("FirstOpeningDistanceWarningTooltip");
            }
        }
        /// <summary>
        /// Visibilidade do "!" da distância do setor de ventilação
        /// </summary>
        public Visibility FirstOpeningDistanceWarningVisib
        {
            get
            {
                // The icon is shown when the geometry reports the distance as invalid; Hidden
                // rather than Collapsed keeps its space in the layout, so the form does not shift.
                if (!this._objCalc.GeometrySewage.IsFirstOpeningDistanceValid)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Visibilidade do "!"
        /// </summary>
        public Visibility FirstOpeningMeasureWarningVisib
        {
            get
            {
                // Relies on the geometry's own dimension check; the rules behind it are only
                // described by the tooltip below.
                if (!this._objCalc.GeometrySewage.IsFirstOpeningDimenstionValid)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Tooltip do "!"
        /// </summary>
        public String FirstOpeningMeasureWarningTooltip
        {
            // The text depends on the tank and on the shape. A cylindrical tank gives a 0.60 m
            // minimum, for the smaller side or for the diameter. A prismatic tank gives a 1.5 m
            // maximum side distance whatever the shape. Any other tank type gives an empty string.
            get
            {
                String retorno = string.Empty;

                if (this._objCalc.GeometrySewage.GeoType == GeometryType.CYLINDRICAL)
                {
                    if (this._objCalc.GeometrySewage.FirstOpening.Type == OpeningType.RECTANGULAR)
                    {
                        retorno = "A menor medida deve ser maior ou igual à 0,60m";
                    }
                    else if (this._objCalc.GeometrySewage.FirstOpening.Type == OpeningType.CIRCULAR)
                    {
                        retorno = "O diâmetro deve ser maior ou igual à 0,60m";
                    }
                }
                else if (this._objCalc.GeometrySewage.GeoType == GeometryType.PRISMATIC)
                {
                    retorno = "A distância máxima entre as laterias da abertura e da caixa deve ser 1,5m";
                }
                return retorno;
            }
        }


        public String FirstOpeningDistanceWarningTooltip
        {
            get
            {
                // Fixed text, because the distance rule is the same for every geometry and shape.
                return "A distância entre o nível do líquido e a face inferior do tampão de fechamento deve ser maior que 0,5m";
            }
        }


        /// <summary>
        ///Se o tanque tem geometria retangular,e tem duas aberturas será disponibilizada a check da outra abertura
        /// </summary>
        public Boolean EnalbeOtherOpening
        {
            get
            {
                // Passes the geometry's flag through unchanged; it also decides in
                // IsOtherOpeningOk whether the second opening is validated at all.
                return this._objCalc.GeometrySewage.EnalbeOtherOpening;
            }
        }

        /// <summary>
        /// Geometria circular da outra abertura
        /// </summary>
        public CircularSepticTankOpening OtherOpeningCircular
        {
            get
            {
                return this._oOtherOpeningCircular;
            }
            set
            {
                // Only replaces the candidate; the geometry uses it only after OtherOpeningType
                // switches to circular.
                this._oOtherOpeningCircular = value;
            }
        }

        /// <summary>
        /// Geometria retangular da outra abertura
        /// </summary>
        public RectangularSepticTankOpening OtherOpeningRectangular
        {
            get
            {
                return this._oOtherOpeningRectangular;
            }
            set
            {
                // Only replaces the candidate; the geometry uses it only after OtherOpeningType
                // switches to rectangular.
                this._oOtherOpeningRectangular = value;
            }
        }


        /// <summary>
        /// Obtém e define o tipo da outra abertura de inspeção do tanque séptico
        /// </summary>
        public OpeningType OtherOpeningType
        {
            get
            {
                return this._objCalc.GeometrySewage.OtherOpening.Type;
            }
            // Works like FirstOpeningType, but on the geometry's OtherOpening and its own pair of
            // candidates, so the two openings never share an instance.
            set
            {
                if (value != this._objCalc.GeometrySewage.OtherOpening.Type)
                {
                    if (value == OpeningType.CIRCULAR)
                    {
                        // The stored circular candidate becomes the geometry's second opening,
                        // keeping whatever diameter it held before.
                        this._objCalc.GeometrySewage.OtherOpening = this.OtherOpeningCircular as CircularSepticTankOpening;
                        this.OnPropertyChanged("OtherOpeningDiameter");
                    }
                    else if (value == OpeningType.RECTANGULAR)
                    {
                        // The stored rectangular candidate becomes the geometry's second opening,
                        // with its previous base and height.
                        this._objCalc.GeometrySewage.OtherOpening = this.OtherOpeningRectangular as RectangularSepticTankOpening;
                        this.OnPropertyChanged("OtherOpeningBase");
                        this.OnPropertyChanged("OtherOpeningHeight");
                    }
                    // Refreshes everything bound to the second opening's type or instance,
                    // including its distance, which belongs to the instance that is now active.
                    this.OnPropertyChanged("IsOtherOpeningRectangular");
                    this.OnPropertyChanged("IsOtherOpeningCircular");
                    this.OnPropertyChanged("OtherOpeningDistance");
                    this.OnPropertyChanged("OtherOpeningDistanceWarningVisib");
                    this.OnPropertyChanged("OtherOpeningDistanceWarningTooltip");
                    this.OnPropertyChanged("OtherOpeningMeasureWarningTooltip");
                    this.OnPropertyChanged("OtherOpeningMeasureWarningVisib");
                }
            }
        }

        /// <summary>
        /// Obtém se é circular
        /// </summary>
        public Boolean IsOtherOpeningCircular
        {
            get
            {
                return Object.Equals(OpeningType.CIRCULAR, this._objCalc.GeometrySewage.OtherOpening.Type);
            }

        }

        /// <summary>
        /// Obtém se é Rectangular
        /// </summary>
        public Boolean IsOtherOpeningRectangular
        {
            get
            {
                return Object.Equals(OpeningType.RECTANGULAR, this._objCalc.GeometrySewage.OtherOpening.Type);
            }
        }

        /// <summary>
        /// Diametro da outra abertura
        /// </summary>
        public Double OtherOpeningDiameter
        {
            get
            {
                // Two-place banker's rounding for display only; the model keeps the exact value.
                return Math.Round(this.OtherOpeningCircular.Diameter, 2, MidpointRounding.ToEven);
            }
            set
            {
                // Changes the circular candidate, which reaches the model only while it is the
                // geometry's active second opening.
                this.OtherOpeningCircular.Diameter = value;
                this.OnPropertyChanged("OtherOpeningMeasureWarningTooltip");
                this.OnPropertyChanged("OtherOpeningMeasureWarningVisib");
            }
        }
        /// <summary>
        /// Base da outra abertura
        /// </summary>
        public Double OtherOpeningBase
        {
            get
            {
                return Math.Round(this.OtherOpeningRectangular.Base, 2, MidpointRounding.ToEven);
            }
            set
            {
                // Changes the rectangular candidate; the warning icon and its text are refreshed
                // afterwards.
                this.OtherOpeningRectangular.Base = value;
                this.OnPropertyChanged("OtherOpeningMeasureWarningTooltip");
                this.OnPropertyChanged("OtherOpeningMeasureWarningVisib");
            }
        }
        /// <summary>
        /// Altura da outra abertura
        /// </summary>
        public Double OtherOpeningHeight
        {
            get
            {
                return Math.Round(this.OtherOpeningRectangular.Height, 2, MidpointRounding.ToEven);
            }
            set
            {
                // Changes the rectangular candidate; the same two warning notifications follow.
                this.OtherOpeningRectangular.Height = value;
                this.OnPropertyChanged("OtherOpeningMeasureWarningTooltip");
                this.OnPropertyChanged("OtherOpeningMeasureWarningVisib");
            }
        }

        /// <summary>
        /// distancia da outra abertura
        /// </summary>
        public Double OtherOpeningDistance
        {
            get
            {
                // Read from the active second opening, so switching the shape can change the value
                // shown.
                return Math.Round(this._objCalc.GeometrySewage.OtherOpening.Distance, 2, MidpointRounding.ToEven);
            }
            set
            {
                // Only the distance warning depends on this value, so only its icon and tooltip
                // are refreshed.
                this._objCalc.GeometrySewage.OtherOpening.Distance = value;
                this.OnPropertyChanged("OtherOpeningDistanceWarningVisib");
                this.OnPropertyChanged("OtherOpeningDistanceWarningTooltip");
            }
        }

        /// <summary>
        /// OtherOpeningDistanceWarningVisib da outra abertura
        /// </summary>
        public Visibility OtherOpeningDistanceWarningVisib
        {
            get
            {
                // Shown whenever the geometry marks the second opening's distance invalid, even
                // when the second opening is not enabled; page validation ignores that case.
                if (!this._objCalc.GeometrySewage.IsOtherOpeningDistanceValid)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Visibilidade do "!" da medida da outra abertura
        /// </summary>
        public Visibility OtherOpeningMeasureWarningVisib
        {
            get
            {
                // Uses the geometry's dimension check for the second opening, with the same
                // visibility rule as the first.
                if (!this._objCalc.GeometrySewage.IsOtherOpeningDimenstionValid)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Tooltip o "!" da medida da outra abertura
        /// </summary>
        public String OtherOpeningMeasureWarningTooltip
        {
            get
            {
                // The same choice of text as the first opening's tooltip, but it reads the second
                // opening's shape.
                String retorno = string.Empty;

                if (this._objCalc.GeometrySewage.GeoType == GeometryType.CYLINDRICAL)
                {
                    if (this._objCalc.GeometrySewage.OtherOpening.Type == OpeningType.RECTANGULAR)
                    {
                        retorno = "A menor medida deve ser maior ou igual à 0,60m";
                    }
                    else if (this._objCalc.GeometrySewage.OtherOpening.Type == OpeningType.CIRCULAR)
                    {
                        retorno = "O diâmetro deve ser maior ou igual à 0,60m";
                    }
                }
                else if (this._objCalc.GeometrySewage.GeoType == GeometryType.PRISMATIC)
                {
                    retorno = "A distância máxima entre as laterias da abertura e da caixa deve ser 1,5m";
                }
                return retorno;
            }
        }


        public String OtherOpeningDistanceWarningTooltip
        {
            get
            {
                // The same fixed distance rule as the first opening.
                return "A distância entre o nível do líquido e a face inferior do tampão de fechamento deve ser maior que 0,5m";
                
            }
        }

        #region Resumo

        public Double VolumeResume
        {
            get
            {
                // Divides the useful total volume by 1000, then rounds to two places with banker's
                // rounding.
                return Math.Round(this._objCalc.UsefulTotalVolume / 1000, 2, MidpointRounding.ToEven);
            }
        }

        public String TankGeometryResume
        {
            get
            {
                // Turns the geometry enum into its display name through the converter; the as cast
                // gives null if the converter returns something that is not a string.
                EnumNameConverter converter = new EnumNameConverter();
                return converter.Convert(this._objCalc.GeometrySewage.GeoType, typeof(GeometryType), null, System.Globalization.CultureInfo.CurrentCulture) as String;
            }
        }

        public String DimensionsResume
        {
            get
            {
                // Both casts use as, so the one that does not match the runtime type is null; only
                // the branch for the matching GeoType reads it.
                SepticTankCylindricalGeometry cylindricalGeometry = this._objCalc.GeometrySewage as SepticTankCylindricalGeometry;
                SepticTankPrismaticGeometry prismaticGeometry = this._objCalc.GeometrySewage as SepticTankPrismaticGeometry;

                String retorno = String.Empty;
                if (this._objCalc.GeometrySewage.GeoType == GeometryType.CYLINDRICAL && cylindricalGeometry != null)
                {
                    // Concatenating a double formats it with the current culture, so 1.5 appears
                    // as "1,5" in a Portuguese culture.
                    retorno = "O diâmetro interno do tanque é de " + Math.Round(cylindricalGeometry.Diameter, 2, MidpointRounding.ToEven) + " m";
                }
                else if (this._objCalc.GeometrySewage.GeoType == GeometryType.PRISMATIC)
                {
                    // Length and width are each rounded to two places before they are put into the
                    // sentence.
                    retorno = "O tanque possui " + Math.Round(prismaticGeometry.Length, 2, MidpointRounding.ToEven) + " m de comprimento por " + Math.Round(prismaticGeometry.Width, 2, MidpointRounding.ToEven) + " m  de lagura";
                }//END IF ELSE IF
                return retorno;
            }
        }

        public String CleaningIntervalResume
        {
            get
            {
                // The plural "s" is added only when the interval is above 1; e.g. 1 gives "A cada
                // 1 ano ..." and 2 gives "A cada 2 anos ...".
                String retorno = "A cada " + this._objCalc.CleaningInterval + " ano";
                if (this._objCalc.CleaningInterval > 1)
                {
                    retorno += "s";

                }
                retorno += " o tanque séptico deverá receber limpezas e manutenções preventivas";
                return retorno;

            }
        }

        public Double IntakeTubeResume
        {
            get
            {
                // The intake tube value is rounded to two places for display.
                return Math.Round(this._objCalc.GeometrySewage.IntakeTube, 2, MidpointRounding.ToEven);
            }
        }

        public Double TotalHeightResume
        {
            get
            {
                // Returns the concrete geometry's WorkingHeight for either known type; any other
                // type gives 0.
                if (this._objCalc.GeometrySewage.GeoType == GeometryType.CYLINDRICAL)
                {
                    SepticTankCylindricalGeometry cylindricalGeometry = this._objCalc.GeometrySewage as SepticTankCylindricalGeometry;
                    return Math.Round(cylindricalGeometry.WorkingHeight, 2, MidpointRounding.ToEven);
                }
                else if (this._objCalc.GeometrySewage.GeoType == GeometryType.PRISMATIC)
                {
                    SepticTankPrismaticGeometry prismaticGeometry = this._objCalc.GeometrySewage as SepticTankPrismaticGeometry;
                    return Math.Round(prismaticGeometry.WorkingHeight, 2, MidpointRounding.ToEven);
                }
                return 0;
            }
        }

        public Double FilterEnvironmentHeightResume
        {
            get
            {
                // Returns the concrete geometry's TotalHeight for either known type; any other
                // type gives 0.
                if (this._objCalc.GeometrySewage.GeoType == GeometryType.CYLINDRICAL)
                {
                    SepticTankCylindricalGeometry cylindricalGeometry = this._objCalc.GeometrySewage as SepticTankCylindricalGeometry;
                    return Math.Round(cylindricalGeometry.TotalHeight, 2, MidpointRounding.ToEven);
                }
                else if (this._objCalc.GeometrySewage.GeoType == GeometryType.PRISMATIC)
                {
                    SepticTankPrismaticGeometry prismaticGeometry = this._objCalc.GeometrySewage as SepticTankPrismaticGeometry;
                    return Math.Round(prismaticGeometry.TotalHeight, 2, MidpointRounding.ToEven);
                }

                return 0;
            }
        }

        #endregion

        /// <summary>
        /// DisplayName
        /// </summary>
        public override String DisplayName
        {
            get
            {
                // Fixed page title.
                return "Aberturas de Inspeção";
            }
        }

        #endregion
        #region Metodos
        private Boolean IsOtherOpeningOk()
        {
            // When the second opening is not enabled it passes whatever its values are; otherwise
            // both its dimension and its distance must be valid.
            return !this._objCalc.GeometrySewage.EnalbeOtherOpening ||
                    (this._objCalc.GeometrySewage.IsOtherOpeningDimenstionValid && this._objCalc.GeometrySewage.IsOtherOpeningDistanceValid);
        }

        private Boolean IsFirstOpeningOk()
        {
            // The first opening is always required, so both of its checks must pass.
            return this._objCalc.GeometrySewage.IsFirstOpeningDimenstionValid && this._objCalc.GeometrySewage.IsFirstOpeningDistanceValid;
        }

        /// <summary>
        /// Checa se a página esta valida
        /// </summary>
        internal override Boolean CheckMessage()
        {
            // The page is valid only when both openings pass; this is the base class's validation
            // hook.
            return this.IsFirstOpeningOk() && this.IsOtherOpeningOk();
        }
        #endregion
    }
}
