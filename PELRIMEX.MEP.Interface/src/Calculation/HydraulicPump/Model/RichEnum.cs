using System;
using System.Text;
using PELRIMEX.Common.Interface.General;
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using System.Windows.Controls;
using System.Globalization;

namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model
{
    /// <summary>
    /// Pairs an enum value of T with a numeric coefficient. T is expected to be an enum, which the
    /// constraint cannot enforce.
    /// </summary>
    public class RichEnum<T> where T : IConvertible//enum is not acceptatble as a constraint, T : enum is not allowed
    {
        //Member variables
        private readonly T _eType;
        private readonly double _dCoefficient;

        //Constructors
        public RichEnum(RichEnum<T> eType)
        {
            _eType = eType.Type;
            _dCoefficient = eType.Coefficient;
        }

        /// <summary>
        /// Parsing ignores case; an unknown name throws from Enum.Parse instead of leaving
        /// defaults.
        /// </summary>
        public RichEnum(string sName, double dCoefficient)
        {
            /*Parsea sName para obtener eType (enum del tipo T) en vez de objeto, además ignora la capitalización*/
            if (Enum.Parse(typeof(T), sName, true) != null)
            {
                _eType = (T)Enum.Parse(typeof(T), sName, true);
                _dCoefficient = dCoefficient;
            }
        }

        public RichEnum(T eType, double dCoefficient)
        {
            //eType y el coeficiente se guardan directamente
            _eType = eType;
            _dCoefficient = dCoefficient;


        }

        //Properties
        public T Type
        {
            get { return _eType; }
        }

        public double Coefficient
        {
            get { return _dCoefficient; }
        }
        
        //Read-Only Property
        public string Name
        {
            get { return GetName(Type); }
        }

        /*Usa un conversor del espacio de nombres custom para obtener el nombre del eType
         */
        public static string GetName(T eType)
        {
            EnumResourceNameConverter conv = new EnumResourceNameConverter();
            // The name is always resolved against OFCMaterialType in the current UI culture,
            // whatever T is.
            return conv.Convert(eType, typeof(OFCMaterialType), null, CultureInfo.CurrentUICulture) as string;
        }
    }

}
