// Stand-in for the WPFLocalizeExtension package (not served here): holds the UI culture the
// program sets and tells listeners when it changes.
using System.ComponentModel;
using System.Globalization;

namespace WPFLocalizeExtension.Engine
{
    public class LocalizeDictionary : INotifyPropertyChanged
    {
        private CultureInfo _culture = CultureInfo.CurrentUICulture;

        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        public event PropertyChangedEventHandler PropertyChanged;

        public CultureInfo Culture
        {
            get => _culture;
            set
            {
                _culture = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Culture)));
            }
        }
    }
}
