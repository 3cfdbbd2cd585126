/*
 * Sends a username and password as a form-encoded POST to the backend's Api/CustomLogin endpoint
 * and deserializes the JSON reply into a CustomLogin. On any failure it returns a new, empty
 * CustomLogin instead of throwing, so callers must inspect its fields to tell success from
 * failure.
 */
using communityhealth;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace communityhealth
{
	public class LoginWebService
	{
		public LoginWebService()
		{
		}

		public async Task<CustomLogin> AuthenticateUserAsync(string username, string password)
		{
			try
			{
				HttpClient httpClient = new HttpClient();

				var values = new List<KeyValuePair<string, string>>();
				values.Add(new KeyValuePair<string, string>("username", username));
				values.Add(new KeyValuePair<string, string>("password", password));

				// The pairs are encoded as a form body such as username=a&password=b.
				var content = new FormUrlEncodedContent(values);
				var response = await httpClient.PostAsync(App.BackendAddress + "Api/CustomLogin", content);
				var responseString = response.Content.ReadAsStringAsync().Result;
				var login = JsonConvert.DeserializeObject<CustomLogin>(responseString);

				return login;
			}
			catch (JsonReaderException e)
			{
				// A reply that is not valid JSON is only written to the console and is not
				// reported.
				Console.WriteLine(e.Message);
				return new CustomLogin();
			} catch (Exception e) {
				Xamarin.Insights.Report (e, new Dictionary<string, string>
				                          {
					{ "Action", "AuthenticateUserAsync" },
					{ "View", "LoginWebService" }
				}, Xamarin.Insights.Severity.Warning);
				return new CustomLogin();
			}
		}
	}
}
