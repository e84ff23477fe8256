/*
 * Static entry points that open the electrical kit dialogs modally over a native parent window and
 * turn each dialog's outcome into return values. Every method sets the dialog's owner through
 * WindowInteropHelper from the given handle before ShowDialog, and reads the dialog's results only
 * when ShowDialog returns true, otherwise returning null or false.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Interop;
using System.Collections.Generic;
using PELRIMEX.Controller.Interface.UI.ElectricalKit;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.IO.File.Data;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Interface
{
	public static class WindowUIController
	{
		#region ElectricalKit windows

		public static bool RunCreateElectricalKitWindow( IntPtr iParentHwnd, ModelLibrary objLibrary )
		{
			KitWindow		winKit	= new KitWindow( objLibrary );

			WindowInteropHelper	winInteropHelper	= new WindowInteropHelper( winKit );
			winInteropHelper.Owner	= iParentHwnd;

			return winKit.ShowDialog().Value;
		}

		public static List< ModelProduct > RunSelectItemsWindow( IntPtr iParentHwnd, ModelLibrary objLibrary )
		{
			SelectItemsWindow	winSelect	= new SelectItemsWindow( objLibrary );

			WindowInteropHelper	winInteropHelper	= new WindowInteropHelper( winSelect );
			winInteropHelper.Owner	= iParentHwnd;

			bool bResult	= winSelect.ShowDialog().Value;

			if ( bResult )
			{
				// Copies SelectedItems into a new list, so the caller does not hold the dialog's
				// collection.
				return new List<ModelProduct>( winSelect.SelectedItems );
			}
			else
			{
				return null;
			}
		}

		public static bool RunEditElectricalKitWindow( IntPtr iParentHwnd, ref List<PELRIMEXProject> lstSelectedKits, ref List<PELRIMEXProduct> lstRemovedProducts )
		{
			KitMultipleEditWindow	winKit	= new KitMultipleEditWindow( lstSelectedKits );

			WindowInteropHelper	winInteropHelper	= new WindowInteropHelper( winKit );
			winInteropHelper.Owner	= iParentHwnd;

			bool? bResult	= winKit.ShowDialog();

			if ( bResult.Value )
			{
				// The caller's original list object is emptied before the reference is rebound to
				// the dialog's Kits, so other references to that list see it empty; on false both
				// ref arguments are left untouched.
				lstSelectedKits.Clear();

				lstSelectedKits		= winKit.Kits;
				lstRemovedProducts	= winKit.RemovedProducts;
			}

			return bResult.Value;
		}

		public static bool RunCreateElectricalItemWindow( IntPtr iParentHwnd, ModelLibrary objLibrary )
		{
			// Opens the item dialog with no preset category.
			return RunCreateElectricalItemWindow( iParentHwnd, objLibrary, null );
		}
		public static bool RunCreateElectricalItemWindow( IntPtr iParentHwnd, ModelLibrary objLibrary, Category objCategory )
		{
			ItemWindow	winKit	= new ItemWindow( objLibrary, objCategory );

			WindowInteropHelper	winInteropHelper	= new WindowInteropHelper( winKit );
			winInteropHelper.Owner	= iParentHwnd;

			return winKit.ShowDialog().Value;
		}

		public static Controller.Core.Entities.PELRIMEX_PRODUCT RunEditElectricalItemWindow( IntPtr iParentHwnd, ModelLibrary objLibrary, ModelProduct objProduct )
		{
			ItemWindow	winItem	= new ItemWindow( objLibrary, objProduct );

			WindowInteropHelper	winInteropHelper	= new WindowInteropHelper( winItem );
			winInteropHelper.Owner	= iParentHwnd;

			if ( winItem.ShowDialog().Value )
			{
				return winItem.Item;
			}
			else
			{
				return null;
			}
		}

		#endregion
		#region Public methods

		internal static bool RunPotencyWindow( IntPtr iParentHwnd, ref double dPotencyDisplay, ref double dPotencyFactor )
		{
			// The ref values seed the dialog and are overwritten only on OK; after a cancel they
			// keep what the caller passed in.
			PotencyWindow	winPotency	= new PotencyWindow( dPotencyDisplay, dPotencyFactor );

			WindowInteropHelper	winInteropHelper	= new WindowInteropHelper( winPotency );
			winInteropHelper.Owner	= iParentHwnd;

			if ( winPotency.ShowDialog().Value )
			{
				dPotencyDisplay	= winPotency.PotencyDisplay;
				dPotencyFactor	= winPotency.PotencyFactor;

				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion
	}
}
