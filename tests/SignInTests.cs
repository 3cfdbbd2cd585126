/*
 * Drives the app through AppRun, which returns the rendered screen as text after each scripted
 * action, to check sign-in outcomes. A known pair reaches the home screen and stores a profile,
 * and a wrong or empty pair keeps the login page with an error. A backend that answers sign-in but
 * not the profile fetch shows a connection error, and the return key moves between fields. Each
 * test builds its own AppRun in a using declaration, so it is disposed when the test ends.
 */
using System.Linq;
using System.Threading.Tasks;
using communityhealth;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Xunit;

namespace Tests
{
	public class SignInTests
	{
		[Fact]
		public void KnownPairStoresTheProfileAndOpensHome()
		{
			using var run = new AppRun();
			var screen = run.SignIn(AppRun.Admin);
			Assert.Contains("== Community Health ==", screen);
			Assert.Contains("SESSIONS", screen);
			var profile = App.Database.GetUserProfile();
			Assert.Equal(AppRun.Admin, profile.email);
			// The stored userId is the email with the "custom:" prefix, the same shape the stub
			// server in the third test returns.
			Assert.Equal("custom:" + AppRun.Admin, profile.userId);
			Assert.True(profile.isAdmin);
			Assert.False(string.IsNullOrEmpty(profile.authenticationToken));
		}

		[Theory]
		[InlineData(AppRun.Admin, "wrong")]
		[InlineData("", "")]
		public void WrongOrEmptyPairStaysOnTheLoginPage(string email, string password)
		{
			using var run = new AppRun();
			var screen = run.SignIn(email, password);
			Assert.Contains("Invalid username/password. Please try again", screen);
			Assert.Contains("Login", screen);
			Assert.DoesNotContain("SESSIONS", screen);
		}

		[Fact]
		public void AProfileThatCannotBeFetchedIsToldAndKeepsTheLoginPage()
		{
			// A minimal local app that maps only the CustomLogin endpoint, so sign-in succeeds but
			// the later profile request has nothing to answer.
			var builder = WebApplication.CreateSlimBuilder();
			// Port 0 lets the system pick a free port, and the real address is read back from Urls
			// once the app has started.
			builder.WebHost.UseUrls("http://127.0.0.1:0");
			using var signInOnly = builder.Build();
			signInOnly.MapPost("/Api/CustomLogin", () => new { user = new { userId = "custom:" + AppRun.Admin }, authenticationToken = "token" });
			Task.Run(() => signInOnly.StartAsync()).Wait();
			using var run = new AppRun();
			// Assigned after the AppRun is built and before the data is cleared, so the sign-in
			// below goes to this stub.
			App.BackendAddress = signInOnly.Urls.First() + "/";
			MyFunctions.ClearAllData();
			var screen = run.SignIn(AppRun.Admin);
			Assert.Contains("!! Error: Check your connection and try again", screen);
			// Dismissing the error must leave the login page settled, with no loading marker and
			// no stored profile.
			screen = run.Run("answer OK");
			Assert.Contains("Login", screen);
			Assert.DoesNotContain("(loading...)", screen);
			Assert.Null(App.Database.GetUserProfile());
		}

		[Fact]
		public void ReturnKeyMovesToThePasswordThenSignsIn()
		{
			using var run = new AppRun();
			// "type 1" fills the numbered field [1]. Return then moves the cursor, shown as the
			// trailing underscore, to the password field.
			var screen = run.Run("type 1 = " + AppRun.Instructor, "return");
			Assert.Contains("enter your password: _", screen);
			screen = run.Run("type 2 = teach123", "return");
			Assert.Contains("SESSIONS", screen);
		}
	}
}
