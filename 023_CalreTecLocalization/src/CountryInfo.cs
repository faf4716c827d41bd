/*
 * A plain country record holding an id, English and cultured names, and a phone code.
 */
namespace CalreTec.Localization
{
    public class CountryInfo
    {
        public int Id { get; set; }
        public string EnglishName { get; set; }
        public string CulturedName { get; set; }
        public ushort PhoneCode { get; set; }
    }
}
