/*
 * Checks a participant's page, entering and cancelling metrics, and the tools list, on the default
 * data signed in as the admin or an instructor. Calls and mail do not dial or send; their
 * addresses are collected in Phone.Opened.
 */
using System;
using System.Globalization;
using Xunit;

namespace Tests
{
	public class ParticipantTests
	{
		[Fact]
		public void ParticipantShowsDetailsSessionsAndHandsOnCallsAndMail()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Admin);
			var screen = run.Run("menu", "tap Participants", "tap Ann Baker").Replace("\r", "");
			// Age from a birth date of 12 April 1968. For example, on 1 March 2030 it is 2030 -
			// 1968 - 1 = 61, because that year's birthday has not yet come.
			var age = DateTime.Today.Year - 1968 - (DateTime.Today < new DateTime(DateTime.Today.Year, 4, 12) ? 1 : 0);
			Assert.Contains(age + " years old\n<https://photos.communityhealth.example/ann-baker.jpg>", screen);
			Assert.Contains("Diabetes Prevention\n<calendar.png>  Mon/Wed: ", screen);
			Assert.Contains("<pointer.png>  Downtown Y\n[3] Add Metrics For This Session\nOther Sessions\n[4] Healthy Weight", screen);
			Assert.Contains("[5] Diabetes Prevention\n    <calendar.png>  Sat: ", screen);
			run.Run("tap 555-020-2001", "tap ann.baker@mail.example");
			// The dashes are dropped from the phone number, and the tel address gets a trailing
			// slash.
			Assert.Equal(new[] { "tel://5550202001/", "mailto:ann.baker@mail.example" }, run.Phone.Opened);

			screen = run.Run("back", "tap Dan Evans");
			Assert.Contains("Healthy Weight\n<calendar.png>  Tue/Thu: ", screen.Replace("\r", ""));
			// Dan Evans has a Healthy Weight session, yet his page offers no Add Metrics button.
			Assert.DoesNotContain("Add Metrics", screen);
			screen = run.Run("back", "tap Eva Fisher");
			Assert.Contains("No current or upcoming sessions", screen);
			Assert.Contains("Cooking for Health", screen);
		}

		[Fact]
		public void MetricsAreSavedWithTheClassDateOrDiscarded()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Instructor);
			var screen = run.Run("menu", "tap Participants", "tap Cara Diaz", "tap Add Metrics For This Session");
			Assert.Contains("[1] date: " + DateTime.Today.ToString("yyyy-MM-dd"), screen);
			Assert.Contains("Weight (lbs)", screen);
			Assert.Contains("Pick Value:  (Complete|Partial|No Entry)", screen);
			// A class date three days ahead is not taken; the field stays at today.
			Assert.Contains("[1] date: " + DateTime.Today.ToString("yyyy-MM-dd"), run.Run("date 1 = " + DateTime.Today.AddDays(3).ToString("yyyy-MM-dd")));
			// Cancel discards the typed 181, and reopening the form starts from empty values.
			run.Run("type 3 = 181", "tap Cancel", "tap Add Metrics For This Session", "type 3 = 180", "pick 7 = Partial");
			Assert.Contains("Pick Value: Partial", run.Screen);
			var classDate = DateTime.Today.AddDays(-2);
			screen = run.Run("date 1 = " + classDate.ToString("yyyy-MM-dd"), "tap Save");
			Assert.Contains("== Cara Diaz ==", screen);
			screen = run.Run("back", "tap sync.png");
			// After Save and sync, the list shows the chosen class date in the current culture's
			// "ddd, MMM d, yyyy" form. Other participants are unchanged.
			Assert.Contains("Cara Diaz  #10003\n    Diabetes Prevention\n    Last Entered: " + classDate.ToString("ddd, MMM d, yyyy", CultureInfo.CurrentCulture), screen.Replace("\r", ""));
			Assert.Contains("Ann Baker  #10001\n    Diabetes Prevention\n    Last Entered: None", screen.Replace("\r", ""));
		}

		[Fact]
		public void ToolsOpenTheirAddressesAndBackReturns()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Admin);
			var screen = run.Run("menu", "tap Tools").Replace("\r", "");
			Assert.Contains("[1] BMI Calculator\n    Work out a body mass index from height and weight", screen);
			// Tapping a tool that has an address shows that address as a web line.
			Assert.Contains("web: https://tools.communityhealth.example/guide", run.Run("tap Program Guide"));
			Assert.Contains("[2] Food Diary", run.Run("back"));
		}
	}
}
