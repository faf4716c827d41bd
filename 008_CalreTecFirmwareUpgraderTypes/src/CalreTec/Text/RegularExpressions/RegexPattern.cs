/*
 * Holds a regular-expression pattern together with a display form and a sample input, as a data
 * contract whose three properties serialize under fixed member names.
 */
using System.Runtime.Serialization;

namespace CalreTec.Text.RegularExpressions
{
    [DataContract(Name = "RegexPattern",
        Namespace = "http://www.CalreTec.Text.RegularExpressions.com")]
    public class RegexPattern
    {
        [DataMember(Name = "Pattern")]
        public string Pattern { get; set; }

        [DataMember(Name = "VisualPattern")]
        public string VisualPattern { get; set; }

        [DataMember(Name = "PatternExample")]
        public string PatternExample { get; set; }

        public RegexPattern()
        {
        }

        /// <summary>
        /// Stores the three strings as given; none is checked, so null or empty values pass through
        /// unchanged.
        /// </summary>
        public RegexPattern(string pattern, string visualPattern, string patternExample)
        {
            Pattern = pattern;
            VisualPattern = visualPattern;
            PatternExample = patternExample;
        }
    }
}
