/*
 * Holds the signed-in user's profile as returned by the UserProfile API, plus the login's user id
 * and token, and is stored in the local SQLite "userprofile" table.
 */
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using SQLite;

namespace communityhealth
{
	[Table("userprofile")]
	public class UserProfile
	{
		public UserProfile ()
		{
		}

		public string id { get; set; }
		public string firstName { get; set; }
		public string lastName { get; set; }
		public string email { get; set; }
		public bool isAdmin { get; set; }
		public bool isInstructor { get; set; }
		public string userId { get; set; }
		public string authenticationToken { get; set; }
	    
	}
}
