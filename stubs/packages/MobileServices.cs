// Stand-in for the Azure Mobile Services client: only the members the app calls, over real HTTP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Microsoft.WindowsAzure.MobileServices
{
	public class MobileServiceUser
	{
		public MobileServiceUser(string userId)
		{
			UserId = userId;
		}

		public string UserId { get; }
		public string MobileServiceAuthenticationToken { get; set; }
	}

	public class MobileServiceInvalidOperationException : InvalidOperationException
	{
		public MobileServiceInvalidOperationException(string message, HttpResponseMessage response) : base(message)
		{
			Response = response;
		}

		public HttpResponseMessage Response { get; }
	}

	public class MobileServiceClient
	{
		static readonly HttpClient http = new HttpClient();
		readonly string applicationUrl;
		readonly string applicationKey;

		public MobileServiceClient(string applicationUrl, string applicationKey)
		{
			this.applicationUrl = applicationUrl;
			this.applicationKey = applicationKey;
		}

		public MobileServiceUser CurrentUser { get; set; }

		public Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters)
		{
			return SendAsync<T>(apiName, null, method, parameters);
		}

		public Task<U> InvokeApiAsync<T, U>(string apiName, T body, HttpMethod method, IDictionary<string, string> parameters)
		{
			return SendAsync<U>(apiName, JsonConvert.SerializeObject(body), method, parameters);
		}

		async Task<T> SendAsync<T>(string apiName, string body, HttpMethod method, IDictionary<string, string> parameters)
		{
			var query = parameters == null ? "" : string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
			// The address is joined exactly as given, so applicationUrl must end in a slash; the
			// real client adds a missing trailing slash itself.
			var request = new HttpRequestMessage(method, applicationUrl + "api/" + apiName + (query.Length > 0 ? "?" + query : ""));
			request.Headers.Add("X-ZUMO-APPLICATION", applicationKey);
			if (CurrentUser?.MobileServiceAuthenticationToken != null)
				request.Headers.Add("X-ZUMO-AUTH", CurrentUser.MobileServiceAuthenticationToken);
			if (body != null)
				request.Content = new StringContent(body, Encoding.UTF8, "application/json");
			var response = await http.SendAsync(request).ConfigureAwait(false);
			var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			if (!response.IsSuccessStatusCode)
				throw new MobileServiceInvalidOperationException(text, response);
			return JsonConvert.DeserializeObject<T>(text);
		}
	}
}
