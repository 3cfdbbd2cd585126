/*
 * Checks start-up through AppRun: the splash screen comes first and the database file is created
 * under the personal folder. The login page then lists four numbered controls, and the
 * forgot-password link opens a portal page that Done closes again.
 */
using System;
using System.IO;
using communityhealth;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void SplashOpensTheDatabaseThenShowsTheLoginPage()
		{
			using var run = new AppRun();
			// Carriage returns are stripped so the two-line title matches under either line-ending
			// style.
			Assert.Contains("Community\nHealth", run.FirstScreen.Replace("\r", ""));
			Assert.DoesNotContain("Login", run.FirstScreen);
			var home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			// The database file is expected at databases/communityhealth.db under the personal
			// folder.
			Assert.True(File.Exists(Path.Combine(home, "databases", "communityhealth.db")));
			Assert.NotNull(App.Database);
			Assert.Contains("[1] enter your email: ", run.Screen);
			Assert.Contains("[2] enter your password: ", run.Screen);
			Assert.Contains("[3] Login", run.Screen);
			Assert.Contains("[4] Forgot your password?", run.Screen);
		}

		[Fact]
		public void ForgotPasswordShowsThePortalUntilDone()
		{
			using var run = new AppRun();
			var screen = run.Run("tap Forgot your password?");
			Assert.Contains("web: https://web-portal.example/Account/ForgotPassword", screen);
			Assert.Contains("[1] Done", screen);
			Assert.Contains("[3] Login", run.Run("tap Done"));
		}
	}
}
