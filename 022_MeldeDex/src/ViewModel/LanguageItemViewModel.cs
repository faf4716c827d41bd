/*
 * Represents one selectable language built around a CultureInfo. Selecting it switches the
 * localization culture and saves the culture name to the settings. Deselecting the item whose name
 * matches the saved language is reverted, so the saved language stays selected.
 */
using System.Globalization;
using System.Security;
using GalaSoft.MvvmLight;
using WPFLocalizeExtension.Engine;
using MeldeDex.Properties;

namespace MeldeDex.ViewModel
{
    public class LanguageItemViewModel : ViewModelBase
    {
        #region Methods

        public CultureInfo Model
        {
            get => _model;
            set {
                if (Equals(_model, value))
                    return;

                _model = value;
                RaisePropertyChanged(ModelPropertyName);
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (_isSelected == value)
                    return;

                _isSelected = value;
                RaisePropertyChanged(IsSelectedPropertyName);
                // Selecting applies the culture app-wide through LocalizeDictionary and persists
                // the name immediately.
                if (_isSelected)
                {
                    LocalizeDictionary.Instance.Culture = Model;
                    Settings.Default.SelectedLanguage = Model.Name;
                    Settings.Default.Save();
                }
                else
                {
                    // The flag is put back to true without a second notification, so bindings have
                    // already received false.
                    if (_model.Name == Settings.Default.SelectedLanguage)
                        _isSelected = true;
                }
            }
        }

        #endregion

        #region Ctor

        public LanguageItemViewModel(CultureInfo model)
        {
            Model = model;
            // The field already defaults to false, so the guard makes this a no-op and the saved
            // language is not applied here.
            IsSelected = false;

        }

        #endregion

        #region Vars

        public const string ModelPropertyName = "Model";
        public const string IsSelectedPropertyName = "IsSelected";


        private bool _isSelected;
        private CultureInfo _model;

        #endregion
    }
}
