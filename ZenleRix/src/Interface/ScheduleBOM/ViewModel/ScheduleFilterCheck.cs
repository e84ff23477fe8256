/*
 * Presents one product-filter flag of a schedule as a checkable item. The checked state is read
 * from the schedule's flag set when the item is built. Each later change to IsChecked writes
 * straight back into that flag set and raises a change notification. Several items built on one
 * schedule therefore edit the same value.
 */
using System.ComponentModel;
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using ZenleRix.ScheduleBOM.Model;

namespace ZenleRix.Interface.ScheduleBOM.ViewModel
{
    public class ScheduleFilterCheck : INotifyPropertyChanged
    {
        private OFCSchedule _objSchedule;
        private BRAVAFENScheduleProductFilterView _eProductFilter;
        private bool _bIsSelected = false;

        public ScheduleFilterCheck(OFCSchedule objSchedule, BRAVAFENScheduleProductFilterView eProductFilter)
        {
            this._objSchedule = objSchedule;
            this._eProductFilter = eProductFilter;
            // Checked only when every bit of this flag is already in the schedule's filter: with a
            // filter of A|B, the item for A starts checked and the item for C does not.
            this._bIsSelected = (objSchedule.ScheduleProductFilter & eProductFilter) == eProductFilter;
        }

        public string Name
        {
            get
            {
                // The display text comes from EnumResourceNameConverter for the current UI
                // culture; a result that is not a string becomes null through the as cast.
                return new EnumResourceNameConverter().Convert(_eProductFilter, _eProductFilter.GetType(), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
            }
        }

        public OFCSchedule Schedule
        {
            get
            {
                return _objSchedule;
            }
            set
            {
                _objSchedule = value;
            }
        }

        public BRAVAFENScheduleProductFilterView ProductFilter
        {
            get { return _eProductFilter; }
            set { _eProductFilter = value; }
        }

        public bool IsChecked
        {
            get { return _bIsSelected; }
            set
            {
                // The early return matters because the clear step below toggles bits, so clearing
                // twice would set the flag again.
                if (_bIsSelected == value)
                {
                    return;
                }
                else
                {
                    _bIsSelected = value;
                    if (value)
                    {
                        // Checking ORs the flag in and leaves the other flags untouched.
                        _objSchedule.ScheduleProductFilter |= _eProductFilter;
                    }
                    else
                    {
                        // Clearing uses XOR, which removes the bit when it is present: with A|B,
                        // unchecking A leaves B.
                        _objSchedule.ScheduleProductFilter ^= _eProductFilter;
                    }
                    this.FirePropertyChanged("IsChecked");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChanged(string sPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
    }
}
