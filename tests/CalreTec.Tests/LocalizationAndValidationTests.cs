/*
 * Tests validation through ValidatableViewModelBase, resource lookup through WpfLocExtHelper, the
 * country list of CountriesDictionary and the phone number cleanup of the registration form. The
 * validation tests use a small view model with one required-name rule. The localization test calls
 * AddAssembly to register the resource assembly before any GetUiString call.
 */
using System;
using System.Globalization;
using System.Linq;
using CalreTec.Dictionary.Localization;
using CalreTec.Dictionary.Resources;
using CalreTec.Dictionary.Resources.Countries;
using CalreTec.WPF.Localization;
using CalreTec.WPF.Validation;
using MeldeDex.ViewModel;
using MvvmValidation;
using Xunit;

namespace CalreTec.Tests
{
    public class LocalizationAndValidationTests
    {
        /// <summary>
        /// Registers one rule in its constructor, so every instance starts with Name required.
        /// ValidateName runs just that rule, and AddChild makes the child's rules part of the
        /// parent's validation.
        /// </summary>
        private class NamedViewModel : ValidatableViewModelBase
        {
            public string Name { get; set; }

            public NamedViewModel()
            {
                Validator.AddRule(() => Name, () => string.IsNullOrEmpty(Name) ? RuleResult.Invalid("Name is required") : RuleResult.Valid());
            }

            public void ValidateName() => Validator.Validate(() => Name);

            public void AddChild(NamedViewModel child) => Validator.AddChildValidatable(child);
        }

        [Fact]
        public void RuleFailsAndPassesThroughValidatableViewModelBase()
        {
            var vm = new NamedViewModel();
            vm.ValidateName();
            Assert.False(vm.IsValid);
            // The indexer gives the error text of a property, and null once its rules pass.
            Assert.Equal("Name is required", vm[nameof(NamedViewModel.Name)]);

            vm.Name = "element";
            vm.ValidateName();
            Assert.True(vm.IsValid);
            Assert.Null(vm[nameof(NamedViewModel.Name)]);
        }

        [Fact]
        public void InvalidChildMakesParentInvalid()
        {
            var parent = new NamedViewModel { Name = "configuration" };
            var child = new NamedViewModel();
            parent.AddChild(child);

            // The parent's own name is set, so the single error in the result comes from the
            // child; validating the parent also marks the child invalid.
            var result = parent.ValidateSync();
            Assert.False(result.IsValid);
            Assert.Equal("Name is required", result.ErrorList.Single());
            Assert.False(child.IsValid);

            // Once the child is removed, the parent's result depends on its own rule only.
            parent.IValidator.RemoveChildValidatable(child);
            Assert.True(parent.ValidateSync().IsValid);
        }

        [Fact]
        public void GetUiStringResolvesDictionaryKeyAndFallsBackToEnglish()
        {
            WpfLocExtHelper.AddAssembly(typeof(Strings).Assembly);

            Assert.Equal("You can't leave this empty", WpfLocExtHelper.GetUiString(nameof(Strings.YouCantLeaveThisEmpty), new CultureInfo("en-US")));
            // This key has no fr-FR text here, so the English text comes back.
            Assert.Equal("Port already in use", WpfLocExtHelper.GetUiString(nameof(Strings.Port_already_in_use), new CultureInfo("fr-FR")));
            Assert.Null(WpfLocExtHelper.GetUiString("NoSuchKey", new CultureInfo("en-US")));
        }

        [Fact]
        public void GetCountriesListsCountriesForSupportedCultureOnly()
        {
            var english = new CultureInfo("en-US");
            Assert.True(LocalizationHelper.IsSupportedCulture(english));

            var countries = CountriesDictionary.GetCountries(english);
            Assert.Equal(234, countries.Length);
            var germany = countries.Single(c => c.CulturedName == "Germany");
            Assert.Equal("DE", germany.TwoLetterISORegionName);
            Assert.Equal(49, germany.InternationalPhoneCode);
            // Germany's entry carries eng, the language of the en-US list, not a German language
            // name.
            Assert.Equal("eng", germany.ThreeLetterISOLanguageName);

            // A culture without a country list makes GetCountries throw.
            Assert.Throws<NotSupportedException>(() => CountriesDictionary.GetCountries(new CultureInfo("fr-FR")));
        }

        [Fact]
        public void PhoneNumberDropsLeadingZerosAndTheCountryCodeOnceAndRefusesSeparators()
        {
            var vm = new RegistrationFormViewModel();
            vm.Address.SelectedCountry = vm.Address.Countries.Single(c => c.InternationalPhoneCode == 49);

            // Traced: 004949301234 loses its two leading zeros and becomes 4949301234, then loses
            // one leading 49 and becomes 49301234; the second 49 stays as part of the number.
            vm.PhoneNumber = "004949301234";
            Assert.Equal("49301234", vm.PhoneNumber);
            Assert.Null(vm[nameof(vm.PhoneNumber)]);

            // A comma is refused, so the indexer reports an error for PhoneNumber.
            vm.PhoneNumber = "1,234";
            Assert.NotNull(vm[nameof(vm.PhoneNumber)]);
        }
    }
}
