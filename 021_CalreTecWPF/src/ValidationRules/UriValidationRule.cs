/*
 * A WPF validation rule that accepts empty input and absolute URIs and rejects anything else with
 * an error message.
 */
using System;
using System.Globalization;
using System.Windows.Controls;


namespace CalreTec.WPF.ValidationRules
{
  public class UriValidationRule : ValidationRule
  {
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      // A value that is not a string becomes null here, and so it passes as valid.
      string validationString = value as string;

      if (string.IsNullOrEmpty(validationString))
      {
        return ValidationResult.ValidResult;
      }

      Uri testValue;

      // Relative forms such as "docs/page" fail, because UriKind.Absolute requires a scheme.
      if (Uri.TryCreate(validationString, UriKind.Absolute, out testValue))
      {
        return ValidationResult.ValidResult;
      }

      return new ValidationResult(false, "String is not a valid URI");
    }
  }
}
