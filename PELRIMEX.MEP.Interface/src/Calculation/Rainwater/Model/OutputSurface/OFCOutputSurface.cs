using System;
using System.Collections.Generic;
using System.Reflection;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model.OutputSurface
{
    /// <summary>
    /// Classe abstrata base para as classes de superfícies disponíveis
    /// </summary>
    public abstract class OFCOutputSurface : ICloneable
    {
        private readonly string _sName;

        public OFCOutputSurface(string sName)
        {
            _sName = sName;
        }

        /// <summary>
        /// Nome da superfície
        /// </summary>
        public string Name
        {
            get { return _sName; }
        }

        /// <summary>
        /// Abstração para retornar a área da superfície
        /// </summary>
        public abstract double Area { get; }

        /// <summary>
        /// Retorna a área formatada para exibição
        /// </summary>
        public virtual void FormattedArea(ref List<string> lstStrings)
        {
            
        }

        /// <summary>
        /// Retorna uma cópia do objeto
        /// </summary>
        /// <returns>Cópia </returns>
        public object Clone()
        {
            // The copy has the same runtime type as the source, so both property lists come from
            // one type and index c lines up the same property on each side.
            object o = Activator.CreateInstance(GetType());

            var pInfos = o.GetType().GetProperties();
            int c = 0;
            foreach (var info in GetType().GetProperties())
            {
                // Read-only properties such as Area and Name are skipped. Only settable dimensions
                // are copied, and the name comes from the constructor.
                if (info.CanWrite)
                {
                    pInfos[c].SetValue(o, info.GetValue(this, null), null);
                }

                // The counter also advances for skipped properties, so the index stays aligned
                // with the foreach.
                c++;
            }

            return o;
        }
    }
}
