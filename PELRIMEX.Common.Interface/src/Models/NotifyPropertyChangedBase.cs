/*
 * Base class implementing INotifyPropertyChanged, with helpers that raise the event for one named
 * property or for every public property of the runtime type.
 */
using System.ComponentModel;
using System.Reflection;

namespace PELRIMEX.Common.Interface.Models
{
    public abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Member
        public event PropertyChangedEventHandler PropertyChanged;


        protected void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void FireAllPropertiesChanged()
        {
            var objType = this.GetType();
            // GetProperties without flags returns the public properties of the runtime type,
            // inherited ones included, so a derived model raises one event per public property.
            var arrProperties = objType.GetProperties();

            foreach (var objProperty in arrProperties)
            {
                FirePropertyChanged(objProperty.Name);
            }
        }
        #endregion
    }
}
