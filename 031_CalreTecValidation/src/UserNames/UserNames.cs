/*
 * Checks that a user name is an email address, a phone number or a WeChat ID, as DataAnnotations
 * attributes. Each single-format validator fails non-string or null values, then applies its
 * pattern through RegularExpressionAttribute, which must match the whole string. UserNameValidator
 * checks length first, then tries the email, phone and WeChat checks in that order, succeeding on
 * the first match.
 */
using System.ComponentModel.DataAnnotations;

namespace CalreTec.Validation.UserNames
{
    public class EmailAddressValidator : ValidationAttribute
    {
        private const string EmailRegularExpression =
            @"^(?:[a-zA-Z0-9][-!#$%&'*+-/=?^_`{|}~\.]*){0,63}[a-zA-Z0-9][@](?:[a-zA-Z0-9][-\.]?)*[a-zA-Z0-9]+$";

        private const string ValidationErrorMsg = "User name is not a valid E-Mail Address.";

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (!(value is string)) return new ValidationResult("Not valid string");

            var val = (string) value;
            var r = new RegularExpressionAttribute(EmailRegularExpression);
            // RegularExpressionAttribute counts an empty string as valid, so "" passes here;
            // UserNameValidator's length check rejects it before this is reached.
            if (!r.IsValid(val)) return new ValidationResult(ValidationErrorMsg);

            return ValidationResult.Success;
        }
    }

    public class PhoneNumberValidator : ValidationAttribute
    {
        /// <summary>
        /// Only 7 to 15 ASCII digits: "1234567" passes, while "123456" and "+1234567" fail.
        /// </summary>
        private const string RegularExpression = @"^[0-9]{7,15}$";

        private const string ValidationErrorMsg =
            @"User name is not a valid phone number,cannot start with zero(""0"") must be numbers only and between 7 and 15 digits.";

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (!(value is string)) return new ValidationResult("Not valid string");

            var val = (string) value;
            var r = new RegularExpressionAttribute(RegularExpression);
            if (!r.IsValid(val)) return new ValidationResult(ValidationErrorMsg);

            return ValidationResult.Success;
        }
    }

    public class UserNameValidator : ValidationAttribute
    {
        /// <summary>
        /// The constants are compile-time values, so this message is complete despite being
        /// declared above them; the actual length is appended at failure time, e.g. a 3-character
        /// name ends it with 3.
        /// </summary>
        private static readonly string LengthValidationError =
            "Not valid length for userName should be between " +
            $"{MinUserNameLength} and {MaxUserNameLength} characters, but is actually: ";

        public const int MinUserNameLength = 6;
        public const int MaxUserNameLength = 256;
        public const string NotValidStringErrorMsg = "Not valid string";
        private const string ValidationErrorMsg = "User name may be: Mail, Phone Number or WeChateID";

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (!(value is string)) return new ValidationResult(NotValidStringErrorMsg);

            var val = (string) value;

            // Bounds are inclusive, 6 to 256 characters, and run before any format check, so a
            // 5-digit string fails here rather than at the phone check.
            if (val.Length < MinUserNameLength || val.Length > MaxUserNameLength)
            {
                return new ValidationResult(LengthValidationError + val.Length);
            }

            var emailValidator = new EmailAddressValidator();
            // The bool IsValid overload is true when the overridden check returns Success; the
            // sub-validators' own messages are dropped, and only the combined message below is
            // returned when all three fail.
            if (emailValidator.IsValid(val)) return ValidationResult.Success;

            var phoneNumberValidator = new PhoneNumberValidator();
            if (phoneNumberValidator.IsValid(val)) return ValidationResult.Success;

            var weChatIdValidator = new WeChatIdValidator();
            if (weChatIdValidator.IsValid(val)) return ValidationResult.Success;

            return new ValidationResult(ValidationErrorMsg);
        }
    }


    public class WeChatIdValidator : ValidationAttribute
    {
        /// <summary>
        /// A letter, then 5 to 19 letters, digits, underscores or hyphens, so 6 to 20 characters in
        /// all: "a12345" passes, "1abcde" fails.
        /// </summary>
        private const string RegularExpression = "^[a-zA-Z][a-zA-Z0-9_-]{5,19}$";

        private const string ValidationErrorMsg =
            "User name is not a valid WeChat ID. Please see WeChat help center at: ";

        private const string WeChatHelpCenterURL =
            @"https://help.wechat.com/cgi-bin/micromsg-bin/oshelpcenter?opcode=2&id=120813euejvf141023auafrf&lang=en&plat=2&Channel=helpcenter";

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (!(value is string)) return new ValidationResult("Not valid string");

            var val = (string) value;
            var r = new RegularExpressionAttribute(RegularExpression);
            if (!r.IsValid(val))
                return new ValidationResult($"{ValidationErrorMsg}{WeChatHelpCenterURL}");

            return ValidationResult.Success;
        }
    }
}
