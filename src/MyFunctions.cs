/*
 * Static helpers for the signed-in user: one sends a stored profile's email, names, id and role
 * flags to Xamarin Insights under the profile's id, and the other wipes the locally saved profile,
 * reporting any failure as a warning instead of throwing.
 */
using System;
using Xamarin;
using System.Collections.Generic;

namespace communityhealth
{
	public class MyFunctions
	{
		public MyFunctions ()
		{
		}

		public static void IdentifyInsightUser(UserProfile profile){
			// The flags go in as their ToString text, since the details map holds only strings.
			Dictionary<string, string> insightUserDetails = new Dictionary<string, string>{{ "Email", profile.email },
				{ "FirstName", profile.firstName },
				{ "LastName", profile.lastName },
				{ "ID", profile.id},{ "Admin", profile.isAdmin.ToString()},{ "Instructor", profile.isInstructor.ToString()}
			};
			Xamarin.Insights.Identify (profile.id, insightUserDetails);
		}

		//clears the locally stored user profile
		public static void ClearAllData(){
			try {
				App.Database.ClearProfile();
			} catch(Exception e){
				var po = new Dictionary<string, string>() {
					{ "Action", "Clear All Data Helper" }
				};
				Xamarin.Insights.Report (e, po, Xamarin.Insights.Severity.Warning);
			}
		}
	}
}
