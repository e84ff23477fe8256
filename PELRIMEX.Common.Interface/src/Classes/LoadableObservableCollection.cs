using System.ComponentModel;

namespace PELRIMEX.Common.Interface.Classes
{
    /// <summary>
    /// A list the palette binds to, with a flag that tells the view a load is running.
    /// </summary>
    public class LoadableObservableCollection<T> : AsyncObservableCollection<T>
    {
        private bool _bIsLoading;

        public bool IsLoading
        {
            get { return _bIsLoading; }
            set
            {
                if (_bIsLoading == value)
                    return;

                _bIsLoading = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsLoading"));
            }
        }
    }
}
