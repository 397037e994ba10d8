/*
 * Carries a single settable string, ResponseUrl, with no defaults or validation.
 */
namespace BackItUp.Sns
{
    public class AuthResponse
    {
        public AuthResponse()
        {
        }

        public string ResponseUrl
        {
            get;
            set;
        }
    }
}
