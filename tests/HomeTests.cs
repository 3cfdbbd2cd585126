using System;
using System.IO;
using System.Reflection;
using Backend;
using communityhealth;
using Xunit;

namespace Tests
{
	public class HomeTests
	{
		[Fact]
		public void DashboardCountsAreTheUsersOwnAndTheBannerFollowsTheAlert()
		{
			using (var run = new AppRun())
			{
				var screen = run.SignIn(AppRun.Admin);
				// Removing "\r" lets the count-above-label checks hold whatever line ending the
				// screen uses.
				Assert.Contains("5\nSESSIONS", screen.Replace("\r", ""));
				Assert.Contains("7\nPARTICIPANTS", screen.Replace("\r", ""));
				Assert.Contains("Flu shots are available at every branch this week", screen);
			}
			// The default data is copied with the alert emptied, so the dashboard must drop the
			// alert image banner.
			using (var run = new AppRun(BackendServer.LoadData() with { Alert = "" }))
			{
				var screen = run.SignIn(AppRun.Instructor);
				Assert.Contains("2\nSESSIONS", screen.Replace("\r", ""));
				Assert.Contains("4\nPARTICIPANTS", screen.Replace("\r", ""));
				Assert.DoesNotContain("<alert.png>", screen);
			}
		}

		[Fact]
		public void MenuFitsEachUserAndSectionsKeepTheirState()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Instructor);
			var menu = run.Run("menu");
			// For the instructor, slot 4 of the menu is Participants and there is no Instructors
			// entry; for the admin, slot 4 is Instructors.
			Assert.Contains("[4] Participants", menu);
			Assert.DoesNotContain("Instructors", menu);
			run.Run("tap Logout", "answer Yes");
			run.SignIn(AppRun.Admin);
			Assert.Contains("[4] Instructors", run.Run("menu"));
			Assert.Contains("== Programs ==", run.Run("tap Programs", "type Search for program = walk"));
			run.Run("menu", "tap Home");
			var programs = run.Run("menu", "tap Programs");
			// The "walk" search typed earlier survives the trip to Home and back, and it still
			// filters, so Diabetes stays hidden.
			Assert.Contains("Search for program: walk", programs);
			Assert.DoesNotContain("Diabetes", programs);
			Assert.Contains("== Instructors ==", run.Run("menu", "tap Instructors"));
			Assert.Contains("== Sessions ==", run.Run("menu", "tap Sessions"));
			Assert.Contains("== Participants ==", run.Run("menu", "tap Participants"));
			Assert.Contains("BMI Calculator", run.Run("menu", "tap Tools"));
			Assert.Contains("SESSIONS", run.Run("menu", "tap Home"));
		}

		[Fact]
		public void LogoutAsksFirstFromTheDashboardAndTheMenu()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Admin);
			Assert.Contains("!! Logout?", run.Run("tap Logout"));
			Assert.Contains("SESSIONS", run.Run("answer No"));
			// Answering No keeps the stored profile, so the user stays signed in.
			Assert.NotNull(App.Database.GetUserProfile());
			Assert.Contains("Login", run.Run("tap Logout", "answer Yes"));
			Assert.Null(App.Database.GetUserProfile());
			run.SignIn(AppRun.Admin);
			Assert.Contains("[1] Home", run.Run("menu", "tap Logout", "answer No"));
			Assert.NotNull(App.Database.GetUserProfile());
			Assert.Contains("enter your email", run.Run("tap Logout", "answer Yes"));
			Assert.Null(App.Database.GetUserProfile());
		}

		[Fact]
		public void SleepStartsTheInactivityTimerAndResumeWithoutAProfileSignsOut()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Admin);
			// Reads the private static inactivityTimer by reflection, so renaming or retyping that
			// field breaks this test.
			var timer = typeof(InactivityHandler).GetField("inactivityTimer", BindingFlags.NonPublic | BindingFlags.Static);
			run.Run("sleep");
			var running = (System.Timers.Timer)timer.GetValue(null);
			Assert.True(running.Enabled);
			Assert.Equal(TimeSpan.FromMinutes(30).TotalMilliseconds, running.Interval);
			Assert.Contains("SESSIONS", run.Run("resume"));
			Assert.False(running.Enabled);
			run.Run("sleep");
			// The timer as it stands after the first of two sleeps. The resume must stop it
			// whether the second sleep kept it or replaced it.
			var first = (System.Timers.Timer)timer.GetValue(null);
			run.Run("sleep");
			// With no profile stored, the resume must sign out to the login screen.
			MyFunctions.ClearAllData();
			Assert.Contains("enter your email", run.Run("resume"));
			Assert.False(first.Enabled);
		}

		[Fact]
		public void RefusedTokenAndUnreachableBackendAreToldApart()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Admin);
			// A token the backend refuses must give the invalid-credentials message, not the
			// connection message.
			App.mobileService.CurrentUser.MobileServiceAuthenticationToken = "expired";
			Assert.Contains("!! Error: Invalid credentials, please log out and back in", run.Run("menu", "tap Programs"));
			run.Run("answer OK");
			run.StopBackend();
			var errors = new StringWriter();
			var standardError = Console.Error;
			// Insights writes to standard error, so it is captured here. The finally restores the
			// real stream even when an assert fails.
			Console.SetError(errors);
			try
			{
				Assert.Contains("!! Error: Check your connection and try again", run.Run("menu", "tap Home"));
				run.Run("answer OK");
			}
			finally
			{
				Console.SetError(standardError);
			}
			// The exception type name and the extra data, as Key=Value pairs joined by ", ", show
			// where the failed load came from.
			Assert.Contains("Insights report (Warning): HttpRequestException", errors.ToString());
			Assert.Contains("Action=GetData, View=DashboardPage", errors.ToString());
		}
	}
}
