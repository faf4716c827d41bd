/*
 * Wraps a SimpleAddress for editing in a WPF form. The text fields write straight into the wrapped
 * model. Country and state are picked from lists of region view models that PopulateCountries and
 * PopulateStates fill. The selection getters find the model's stored region in those lists by Id,
 * so the lists must hold that region before a binding reads the selection. Each real edit raises
 * its change notice, re-runs its validation rules and sets IsDirty; nothing in this class sets
 * IsDirty back to false.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using CalreTec.Localization;
using CalreTec.Dictionary.Resources;
using CalreTec.Reflection;
using CalreTec.WPF.Localization;
using CalreTec.WPF.Validation;
using CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms;

using MvvmValidation;

namespace MeldeDex.ViewModel
{
    /// <summary>
    /// SimpleAddress view model
    /// </summary>
    public class SimpleAddressViewModel : ValidatableViewModelBase
    {
        #region Constants

        /// <summary>
        /// IsDirty property name
        /// </summary>
        public const string IsDirtyPropertyName = "IsDirty";

        /// <summary>
        /// SelectedCountry property name
        /// </summary>
        public const string SelectedCountryPropertyName = "SelectedCountry";

        /// <summary>
        /// Countries property name
        /// </summary>
        public const string CountriesPropertyName = "Countries";

        /// <summary>
        /// IsCountreisEnabled property name
        /// </summary>
        public const string IsCountriesEnabledPropertyName = "IsCountriesEnabled";

        /// <summary>
        /// SelectedState property name
        /// </summary>
        public const string SelectedStatePropertyName = "SelectedState";

        /// <summary>
        /// States property name
        /// </summary>
        public const string StatesPropertyName = "States";

        /// <summary>
        /// IsStatesEnabled property name
        /// </summary>
        public const string IsStatesEnabledPropertyName = "IsStatesEnabled";

        /// <summary>
        /// IsStatesVisible property name
        /// </summary>
        public const string IsStatesVisiblePropertyName = "IsStatesVisible";

        /// <summary>
        /// City property name
        /// </summary>
        public const string CityPropertyName = "City";

        /// <summary>
        /// ZipCode property name
        /// </summary>
        public const string ZipCodePropertyName = "ZipCode";

        /// <summary>
        /// Street property name
        /// </summary>
        public const string StreetPropertyName = "Street";

        #endregion

        #region Members

        /// <summary>
        /// _countries
        /// </summary>
        private readonly ObservableCollection<CRegionInfoExtendedViewModel> _countries;

        /// <summary>
        /// _states
        /// </summary>
        private readonly ObservableCollection<CRegionInfoExtendedViewModel> _states;

        /// <summary>
        /// _isCountriesEnabled
        /// </summary>
        private bool _isCountriesEnabled;

        /// <summary>
        /// _isDirty
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// _isStatesEnabled
        /// </summary>
        private bool _isStatesEnabled;

        /// <summary>
        /// _isStatesVisible
        /// </summary>
        private bool _isStatesVisible;

        #endregion

        #region Properties

        /// <summary>
        /// Managed model
        /// </summary>
        public SimpleAddress Model { get; }

        /// <summary>
        /// IsDirty
        /// </summary>
        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                // Raises a change notice only on an actual change, so listeners on IsDirty see
                // each transition between true and false once.
                if (_isDirty == value) return;

                _isDirty = value;
                RaisePropertyChanged(IsDirtyPropertyName);
            }
        }

        /// <summary>
        /// Selected country
        /// </summary>
        public CRegionInfoExtendedViewModel SelectedCountry
        {
            get
            {
                // Maps the model's stored region to the list entry with the same Id. First throws
                // if no entry matches, so Model.Country's Id must be among the populated
                // countries. If two entries share an Id, the earlier one is returned.
                return Model.Country != null ? _countries.First(p => p.Id == Model.Country.Id) : null;
            }
            set
            {
                // A null selection clears the model and returns at once, so no change notice,
                // validation or dirty flag follows it.
                if (value == null)
                {
                    Model.Country = null;

                    return;
                }

                // Picking the region already stored does nothing. The check compares Ids rather
                // than references, because the getter hands out list entries while the model keeps
                // its own copy.
                if (Model.Country != null && Model.Country.Id == value.Id) return;

                Model.Country = value.Model.CopyBase(); // Use CopyBase, because this one of type CRegionInfo, not CRegionInfoExtended

                // Model.Country already holds the new region here, so the getter and the
                // validation rules below both see it.
                RaisePropertyChanged(SelectedCountryPropertyName);

                // Validate
                Validator.Validate(() => SelectedCountry);

                IsDirty = true;
            }
        }

        /// <summary>
        /// Countries
        /// </summary>
        public IEnumerable<CRegionInfoExtendedViewModel> Countries => _countries;

        /// <summary>
        /// IsCountreisEnabled
        /// </summary>
        public bool IsCountriesEnabled
        {
            get => _isCountriesEnabled;
            set
            {
                if (_isCountriesEnabled == value) return;

                _isCountriesEnabled = value;
                RaisePropertyChanged(IsCountriesEnabledPropertyName);
            }
        }

        /// <summary>
        /// Selected state
        /// </summary>
        public CRegionInfoExtendedViewModel SelectedState
        {
            get
            {
                // Same lookup as SelectedCountry: Model.State's Id must appear in the list filled
                // by PopulateStates.
                return Model.State != null ? _states.First(p => p.Id == Model.State.Id) : null;
            }
            set
            {
                if (value == null)
                {
                    Model.State = null;

                    return;
                }

                if (Model.State != null && Model.State.Id == value.Id) return;

                Model.State = value.Model.CopyBase(); // Use CopyBase, because this one of type CRegionInfo, not CRegionInfoExtended

                RaisePropertyChanged(SelectedStatePropertyName);

                // Validate
                Validator.Validate(() => SelectedState);

                IsDirty = true;
            }
        }

        /// <summary>
        /// States
        /// </summary>
        public IEnumerable<CRegionInfoExtendedViewModel> States => _states;

        /// <summary>
        /// IsStatesEnabled
        /// </summary>
        public bool IsStatesEnabled
        {
            get => _isStatesEnabled;
            set
            {
                if (_isStatesEnabled == value) return;

                _isStatesEnabled = value;
                RaisePropertyChanged(IsStatesEnabledPropertyName);
            }
        }

        /// <summary>
        /// IsStatesVisible
        /// </summary>
        public bool IsStatesVisible
        {
            get => _isStatesVisible;
            set
            {
                if (_isStatesVisible == value) return;

                _isStatesVisible = value;
                RaisePropertyChanged(IsStatesVisiblePropertyName);
            }
        }

        /// <summary>
        /// City
        /// </summary>
        public string City
        {
            // Unlike the region selections, the text fields keep no local state; they read and
            // write the wrapped SimpleAddress directly.
            get => Model.City;
            set
            {
                if (Model.City == value) return;

                Model.City = value;
                RaisePropertyChanged(CityPropertyName);

                // Validate
                Validator.Validate(() => City);

                IsDirty = true;
            }
        }

        /// <summary>
        /// ZipCode
        /// </summary>
        public string ZipCode
        {
            get => Model.ZipCode;
            set
            {
                if (Model.ZipCode == value) return;

                Model.ZipCode = value;
                RaisePropertyChanged(ZipCodePropertyName);

                // Validate
                Validator.Validate(() => ZipCode);

                IsDirty = true;
            }
        }

        /// <summary>
        /// Street
        /// </summary>
        public string Street
        {
            get => Model.Street;
            set
            {
                if (Model.Street == value) return;

                Model.Street = value;
                RaisePropertyChanged(StreetPropertyName);

                // Validate
                Validator.Validate(() => Street);

                IsDirty = true;
            }
        }

        #endregion

        #region C'Tor

        /// <summary>
        /// C'Tor
        /// </summary>
        /// <param name="model">Model</param>
        public SimpleAddressViewModel(SimpleAddress model)
        {
            // The model is kept by reference, so every edit made through this view model lands in
            // the caller's SimpleAddress at once.
            Model = model;

            // Init mebers
            _countries = new ObservableCollection<CRegionInfoExtendedViewModel>();
            _states = new ObservableCollection<CRegionInfoExtendedViewModel>();

            // Prepare validation rules
            ReflectionHelper.GetPropertyName(() => Strings.YouCantLeaveThisEmpty);
            // Country has two rules. The required rule rejects a null selection outright, and the
            // custom rule below rejects it only while the country list has entries.
            Validator.AddRequiredRule(() => SelectedCountry, nameof(Strings.YouCantLeaveThisEmpty).GetUiString());
            Validator.AddRule(() => SelectedCountry, () =>
            {
                if (SelectedCountry == null && _countries.Count > 0)
                {
                    return RuleResult.Invalid(nameof(Strings.YouCantLeaveThisEmpty).GetUiString());
                }

                return RuleResult.Valid();
            });

            // State has only the conditional rule. A missing state is valid while the state list
            // is empty, e.g. after PopulateStates with an empty array, and invalid once at least
            // one state is listed.
            Validator.AddRule(() => SelectedState, () =>
            {
                if (SelectedState == null && _states.Count > 0)
                {
                    return RuleResult.Invalid(nameof(Strings.YouCantLeaveThisEmpty).GetUiString());
                }

                return RuleResult.Valid();
            });

            // City, zip code and street each use the required rule with the same localized
            // message.
            Validator.AddRequiredRule(() => City, nameof(Strings.YouCantLeaveThisEmpty).GetUiString());
            Validator.AddRequiredRule(() => ZipCode, nameof(Strings.YouCantLeaveThisEmpty).GetUiString());
            Validator.AddRequiredRule(() => Street, nameof(Strings.YouCantLeaveThisEmpty).GetUiString());

            // Set UI States
            IsCountriesEnabled = true;
            // The country and state pickers start enabled and the state picker visible; these
            // flags change only through their public setters.
            IsStatesEnabled = true;
            IsStatesVisible = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Populate managed countries
        /// </summary>
        /// <param name="countries">List of countries</param>
        public void PopulateCountries(CRegionInfo[] countries)
        {
            // Replaces the whole list. Each CRegionInfo is wrapped in a CRegionInfoExtended and
            // then in a view model, so the entries are new objects and are matched to the model
            // only by Id. A null array throws when enumerated; an empty one leaves the list empty.
            _countries.Clear();
            foreach (var country in countries) _countries.Add(new CRegionInfoExtendedViewModel(new CRegionInfoExtended(country)));

            // Update
            RaisePropertyChanged(SelectedCountryPropertyName);
        }

        /// <summary>
        /// Populate managed states
        /// </summary>
        /// <param name="states">List of states</param>
        public void PopulateStates(CRegionInfo[] states)
        {
            // Works like PopulateCountries. Raising SelectedState afterwards makes bindings look
            // the stored state up again in the new list, which throws if its Id is no longer
            // listed.
            _states.Clear();
            foreach (var state in states) _states.Add(new CRegionInfoExtendedViewModel(new CRegionInfoExtended(state)));

            // Update
            RaisePropertyChanged(SelectedStatePropertyName);
        }

        #endregion
    }
}
