/*
 * Holds a person's name parts, company and title, plus phone and email collections exposed only as
 * read-only sequences. Phones are stored as (type, number) tuples in which a PhoneType name
 * becomes its numeric value as text, so AddPhone and RemovePhone normalize the type the same way
 * to find matches. Both methods log through Serilog and throw ArgumentException when the type is
 * null or empty, and AddPhone does the same for a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms
{
    public class PersonDetails
    {
        private readonly Dictionary<string, string> _email;
        private readonly List<Tuple<string, string>> _phones;

        public string NamePrefix { get; set; }

        public string Name { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string NameSuffix { get; set; }

        public string Company { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Exposes the list itself typed as IEnumerable, so callers see later additions and
        /// removals rather than a snapshot.
        /// </summary>
        public IEnumerable<Tuple<string, string>> Phones => _phones;

        public IEnumerable<KeyValuePair<string, string>> Emails => _email;

        public PersonDetails()
        {
            _phones = new List<Tuple<string, string>>();
            _email = new Dictionary<string, string>();
        }

        public void AddPhone(string number, string phoneType)
        {
            if (!string.IsNullOrEmpty(phoneType))
            {
                string phoneTypeInt;
                // Enum.TryParse is case-sensitive and also accepts numeric text: "Work" and "1"
                // both become "1", while "work", "Fax" or an undefined "42" are kept as given.
                if (Enum.TryParse(phoneType, out PhoneType type) &&
                    Enum.IsDefined(typeof(PhoneType), type))
                    phoneTypeInt = ((int) type).ToString(System.Globalization.CultureInfo.CurrentCulture);
                else
                    phoneTypeInt = phoneType;

                // Matching is ordinal on the normalized type and the number, so the same number
                // may sit under Work and Home, but adding it under "Work" and then "1" throws.
                var sameNumberInListCount = _phones.Count(p => p.Item1 == phoneTypeInt && p.Item2 == number);
                if (sameNumberInListCount == 0)
                    _phones.Add(new Tuple<string, string>(phoneTypeInt, number));
                else
                {
                    const string error = "The same number with type already exists.";

                    Serilog.Log.Logger.Error(error);
                    throw new ArgumentException(error);
                }
            }
            else
            {
                const string error = "phoneType parameter can't be null or empty.";

                Serilog.Log.Logger.Error(error);
                throw new ArgumentException(error);
            }
        }

        public void RemovePhone(string number, string phoneType)
        {
            if (!string.IsNullOrEmpty(phoneType))
            {
                string phoneTypeInt;
                if (Enum.TryParse(phoneType, out PhoneType type) &&
                    Enum.IsDefined(typeof(PhoneType), type))
                    phoneTypeInt = ((int) type).ToString(System.Globalization.CultureInfo.CurrentCulture);
                else
                    phoneTypeInt = phoneType;

                // Uses the same normalization as AddPhone, so removing with type "Work" finds an
                // entry added with type "1".
                var itemToRemove = _phones.FirstOrDefault(p => p.Item1 == phoneTypeInt && p.Item2 == number);

                // A missing entry is ignored without error, unlike an empty type, which throws.
                if (itemToRemove != null)
                    _phones.Remove(itemToRemove);
            }
            else
            {
                const string error = "phoneType parameter can't be null or empty.";

                Serilog.Log.Logger.Error(error);
                throw new ArgumentException(error);
            }
        }
    }
}
