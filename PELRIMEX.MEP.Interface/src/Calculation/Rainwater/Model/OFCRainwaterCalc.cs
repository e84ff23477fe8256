/*
 * Holds a rainwater calculation's return time, intensity, optional reference city and outputs;
 * Intensity follows the city whenever one is set.
 */
using System.Collections.Generic;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
	public class OFCRainwaterCalc
	{
		#region Fields
		
		private int _iReturnTime;
		private bool _bIsSpecialReturnTime;
		private OFCCity _oReferenceCity;
		private int _iIntensity;
		private List<OFCRainwaterOutput> _lstRainwaterOutputs; 
		#endregion

		#region Contstructors

		public OFCRainwaterCalc()
		{
			_iReturnTime = 1;
			_iIntensity = 0;
		}

		#endregion

		#region Properties

		public OFCCity ReferenceCity
		{
			get	{ return _oReferenceCity; }
			set { _oReferenceCity = value; }
		}

		/// <summary>
		/// A set value stays hidden while ReferenceCity is non-null.
		/// </summary>
		public int Intensity
		{
			get
			{
				int iRetorno = 0;
				if (ReferenceCity != null)
					iRetorno = ReferenceCity.RainwaterIntensity;
				else
					iRetorno = _iIntensity;
				return iRetorno;
			}
			set { _iIntensity = value; }
		}


		public int ReturnTime
		{
			get { return _iReturnTime; }
			set { _iReturnTime = value; }
		}

		public bool IsSpecialReturnTime
		{
			get { return _bIsSpecialReturnTime; }
			set { _bIsSpecialReturnTime = value; }
		}

		/// <summary>
		/// Created empty on first read; assigning null makes the next read create a new empty list.
		/// </summary>
		public List<OFCRainwaterOutput> RainwaterOutputs
		{
			get
			{
				if (_lstRainwaterOutputs == null)
					_lstRainwaterOutputs = new List<OFCRainwaterOutput>();
				return _lstRainwaterOutputs;
			}
			set { _lstRainwaterOutputs = value; }
		}

		#endregion
	}
}
