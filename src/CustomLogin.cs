/*
 * Plain data holders: a User carrying only an id, and a CustomLogin pairing a user with an
 * authentication token.
 */
namespace communityhealth
{
    public class User
    {
        public User()
        {
        }

        public string userId
        {
            get;
            set;
        }
    }

    public class CustomLogin
    {
        public CustomLogin()
        {
        }

        public User user
        {
            get;
            set;
        }

        public string authenticationToken
        {
            get;
            set;
        }
    }
}
