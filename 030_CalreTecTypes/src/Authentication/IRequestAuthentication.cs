/*
 * Contract for a settable pair of user name and password.
 */
namespace CalreTec.Types.Authentication
{
    public interface IRequestAuthentication
    {
        string UserName { get; set; }

        string Password { get; set; }
    }
}
