using System.ComponentModel;

namespace CustomizationKit
{
    /// <summary>
    /// Whether a package is open; the ribbon buttons, menu items and navigation that need a
    /// package bind their IsEnabled to IsPackageLoaded.
    /// </summary>
    public class PackageLoaded_PropertyClass : INotifyPropertyChanged
    {
        private bool _isPackageLoaded;

        public event PropertyChangedEventHandler PropertyChanged;

        public PackageLoaded_PropertyClass(bool isPackageLoaded)
        {
            _isPackageLoaded = isPackageLoaded;
        }

        public bool IsPackageLoaded
        {
            get { return _isPackageLoaded; }
            set
            {
                _isPackageLoaded = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPackageLoaded)));
            }
        }
    }
}
