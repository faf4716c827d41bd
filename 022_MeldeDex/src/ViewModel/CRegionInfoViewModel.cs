/*
 * Wraps a CRegionInfo for binding: each property reads straight from the model, and each setter
 * writes through only on a real change, raising PropertyChanging before the write and
 * PropertyChanged after it. The public name constants are the exact strings the setters raise, so
 * listeners can compare against them.
 */
using GalaSoft.MvvmLight;
using CalreTec.Localization;

namespace MeldeDex.ViewModel
{
    public class CRegionInfoViewModel : ViewModelBase
    {
        /// <summary>
        /// Listeners get the property name here while the model still holds the old value, so they
        /// can read that value before it is replaced.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        // MvvmLight's ViewModelBase raises no PropertyChanging, so this class does.
        protected void RaisePropertyChanging(string propertyName) => PropertyChanging?.Invoke(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));

        /// <summary>
        /// Every property goes through this object, so a null model makes any get or set throw
        /// NullReferenceException; the protected setter lets derived view models replace it.
        /// </summary>
        public CRegionInfo Model { get; protected set; }

        /// <summary>
        /// The <see cref="Id" /> property's name.
        /// </summary>
        public const string IdPropertyName = "Id";

        public int Id
        {
            get
            {
                return Model.Id;
            }

            set
            {
                // An unchanged value returns here with no event raised, so assigning 5 when Id is
                // already 5 notifies nobody.
                if (Model.Id == value)
                {
                    return;
                }

                RaisePropertyChanging(IdPropertyName);
                Model.Id = value;
                RaisePropertyChanged(IdPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="CulturedName" /> property's name.
        /// </summary>
        public const string CulturedNamePropertyName = "CulturedName";

        public string CulturedName
        {
            get
            {
                return Model.CulturedName;
            }

            set
            {
                // String == compares ordinally, so a change in letter case alone, such as "de" to
                // "DE", still counts and raises both events.
                if (Model.CulturedName == value)
                {
                    return;
                }

                RaisePropertyChanging(CulturedNamePropertyName);
                Model.CulturedName = value;
                RaisePropertyChanged(CulturedNamePropertyName);
            }
        }

        /// <summary>
        /// The <see cref="ThreeLetterISOLanguageName" /> property's name.
        /// </summary>
        public const string ThreeLetterISOLanguageNamePropertyName = "ThreeLetterISOLanguageName";
        public string ThreeLetterISOLanguageName
        {
            get
            {
                return Model.ThreeLetterISOLanguageName;
            }

            set
            {
                if (Model.ThreeLetterISOLanguageName == value)
                {
                    return;
                }

                RaisePropertyChanging(ThreeLetterISOLanguageNamePropertyName);
                Model.ThreeLetterISOLanguageName = value;
                RaisePropertyChanged(ThreeLetterISOLanguageNamePropertyName);
            }
        }

        /// <summary>
        /// The <see cref="InternationalPhoneCode" /> property's name.
        /// </summary>
        public const string InternationalPhoneCodePropertyName = "InternationalPhoneCode";

        /// <summary>
        /// A ushort holds 0 to 65535, so a code such as 49 fits but a negative value cannot be
        /// stored.
        /// </summary>
        public ushort InternationalPhoneCode
        {
            get
            {
                return Model.InternationalPhoneCode;
            }

            set
            {
                if (Model.InternationalPhoneCode == value)
                {
                    return;
                }

                RaisePropertyChanging(InternationalPhoneCodePropertyName);
                Model.InternationalPhoneCode = value;
                RaisePropertyChanged(InternationalPhoneCodePropertyName);
            }
        }

        /// <summary>
        /// The <see cref="TwoLetterISORegionName" /> property's name.
        /// </summary>
        public const string TwoLetterISORegionNamePropertyName = "TwoLetterISORegionName";

        public string TwoLetterISORegionName
        {
            get
            {
                return Model.TwoLetterISORegionName;
            }

            set
            {
                if (Model.TwoLetterISORegionName == value)
                {
                    return;
                }

                RaisePropertyChanging(TwoLetterISORegionNamePropertyName);
                Model.TwoLetterISORegionName = value;
                RaisePropertyChanged(TwoLetterISORegionNamePropertyName);
            }
        }

        /// <summary>
        /// The model is stored as given, with no null check and no events raised.
        /// </summary>
        public CRegionInfoViewModel(CRegionInfo model)
        {
            Model = model;
        }
    }
}
