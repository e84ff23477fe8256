/*
 * Modal dialog that edits an apparent power value and a power factor. The constructor seeds both
 * fields, Window_Loaded shows them in the text boxes, each box's LostFocus handler parses and
 * stores what the user typed, and callers read PotencyDisplay and PotencyFactor once ShowDialog
 * returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Markup;

using PELRIMEX.Controller.Interface.Services;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface;

namespace PELRIMEX.Controller.Interface.UI.ElectricalKit
{
	/// <summary>
	/// Interaction logic for PotencyWindow.xaml
	/// </summary>
	public partial class PotencyWindow : Window
	{
		#region Constants

		private const String CONST_S_FILL_POTENCY_DISPLAY		= "Por favor preencha a potência aparente utilizando apenas números";
		private const String CONST_S_FILL_POTENCY_DISPLAY_TITLE	= "Potência Aparente";
		
		private const String CONST_S_POTENCY_FACTOR_FORMAT		= "{0:N3}";
		private const String CONST_S_POTENCY_DISPLAY_FORMAT		= "{0:N1}";

		private const double CONST_D_POTENCY_FACTOR_DEFAULT		= 1.000;
		private const double CONST_D_POTENCY_DISPLAY_DEFAULT	= 0.000;

		#endregion

		#region Class members

		/// <summary>
		/// Hold the last accepted values; a text box is rewritten from these whenever its input
		/// fails to parse or falls out of range.
		/// </summary>
		double _dPotencyDisplay;
		double _dPotencyFactor;

		#endregion

		#region Constructor and destructor

		/// <summary>
		/// Starts with an apparent power of 0, which Validate treats as unfilled, and a power
		/// factor of 1.
		/// </summary>
		internal PotencyWindow()
		{
			DialogAutoPositioner.AttachPositionerToWindow(this);
			InitializeComponent();

			_dPotencyDisplay	= CONST_D_POTENCY_DISPLAY_DEFAULT;
			_dPotencyFactor		= CONST_D_POTENCY_FACTOR_DEFAULT;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PotencyWindow(double dPotencyDisplay, double dPotencyFactor)
		{
			DialogAutoPositioner.AttachPositionerToWindow(this);
			InitializeComponent();
		
			_dPotencyDisplay	= dPotencyDisplay;
			_dPotencyFactor		= dPotencyFactor;
		}

		#endregion

		#region Private methods

		private bool Validate()
		{
			// Exact comparison with the 0.000 default: the display value counts as unfilled only
			// while it stays zero, so any parsed nonzero entry such as 2.5 passes.
			if (_dPotencyDisplay == CONST_D_POTENCY_DISPLAY_DEFAULT)
			{
				MessageBox.Show( CONST_S_FILL_POTENCY_DISPLAY, CONST_S_FILL_POTENCY_DISPLAY_TITLE, MessageBoxButton.OK, MessageBoxImage.Information );
				return false;
			}
			return true;
		}
		#endregion

		#region Public properties

		public double PotencyDisplay
		{
			get { return _dPotencyDisplay; }
		}
		
		public double PotencyFactor
		{
			get { return _dPotencyFactor; }
		}

		#endregion

		#region Events handler

		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			// N1 and N3 use the current culture and add group separators, e.g. 1500 shows as
			// 1,500.0 under en-US; double.TryParse accepts such separators, so the shown text
			// parses back to the same value.
			txtPotencyDisplay.Text	= String.Format( CONST_S_POTENCY_DISPLAY_FORMAT, _dPotencyDisplay );
			txtPotencyFactor.Text	= String.Format( CONST_S_POTENCY_FACTOR_FORMAT, _dPotencyFactor );
			txtPotencyDisplay.Focus();
		}

		private void txtPotencyDisplay_LostFocus( object sender, RoutedEventArgs e )
		{
			double dValue = 0.0;

			if ( double.TryParse( txtPotencyDisplay.Text, out dValue ) )
			{
				txtPotencyDisplay.Text	= String.Format( CONST_S_POTENCY_DISPLAY_FORMAT, dValue );
				_dPotencyDisplay		= dValue;
			}
			else
			{
				txtPotencyDisplay.Text	= String.Format( CONST_S_POTENCY_DISPLAY_FORMAT, _dPotencyDisplay );
			}
		}

		private void txtPotencyFactor_LostFocus( object sender, RoutedEventArgs e )
		{
			double dValue = 0.0;

			if ( double.TryParse( txtPotencyFactor.Text, out dValue ) )
			{
				// The factor is accepted only within 0 to 1 inclusive; 1.2 parses but the box
				// reverts to the previous factor.
				if ( dValue >= 0 && dValue <= 1 )
				{
					txtPotencyFactor.Text	= String.Format( CONST_S_POTENCY_FACTOR_FORMAT, dValue );
					_dPotencyFactor			= dValue;
				}
				else
				{
					txtPotencyFactor.Text	= String.Format( CONST_S_POTENCY_FACTOR_FORMAT, _dPotencyFactor );
				}
			}
			else
			{
				txtPotencyFactor.Text	= String.Format( CONST_S_POTENCY_FACTOR_FORMAT, _dPotencyFactor );
			}
		}

		private void btnOk_Click( object sender, RoutedEventArgs e )
		{
			// Moving focus to the button makes the text box that held focus raise LostFocus and
			// store its typed value before Validate reads the fields.
			btnOk.Focus();
			if ( !Validate() ) return;

			DialogResult	= true;
			Close();
		}

		private void btnCancel_Click( object sender, RoutedEventArgs e )
		{
			DialogResult	= false;
			Close();
		}

		#endregion
	}
}
