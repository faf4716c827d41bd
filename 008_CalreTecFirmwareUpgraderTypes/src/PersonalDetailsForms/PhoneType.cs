/*
 * Phone kinds from Mobile 0 to Other 7; PersonDetails stores the numbers as text.
 */
namespace CalreTec.FirmwareUpgrader.Types.PersonalDetailsForms
{
    public enum PhoneType
    {
        Mobile,
        Work,
        Home,
        Main,
        WorkFax,
        HomeFax,
        Pager,
        Other
    }
}
