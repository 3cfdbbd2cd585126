using communityhealth;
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
		public void ReturnKeyMovesToThePasswordThenSignsIn()
		{
			using var run = new AppRun();
			var screen = run.Run("type 1 = " + AppRun.Instructor, "return");
			Assert.Contains("enter your password: _", screen);
			screen = run.Run("type 2 = teach123", "return");
			Assert.Contains("SESSIONS", screen);
		}
	}
}
