/*
 * Checks the four list sections (programs, instructors, sessions and participants) on the default
 * data: their lettered or named group headings, search, the sync button, and the list each row
 * opens. Each test signs in on its own AppRun. The offline test swaps the static App.mobileService
 * to force a failed first load, then puts the working client back before syncing.
 */
using communityhealth;
using Microsoft.WindowsAzure.MobileServices;
using Xunit;

namespace Tests
{
	public class ListTests
	{
		[Fact]
		public void ProgramsGroupSearchSyncAndOpenTheirSessions()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Admin);
			var screen = run.Run("menu", "tap Programs");
			// Programs are grouped under the first letter of their name. A program with no active
			// or upcoming sessions shows None rather than 0.
			Assert.Contains("-- C --\n[5] Cooking for Health\n    Active/Upcoming Sessions: None\n-- D --\n[6] Daily Walking\n    Active/Upcoming Sessions: 1", screen.Replace("\r", ""));
			screen = run.Run("type Search for program = diab");
			Assert.Contains("Diabetes Prevention", screen);
			Assert.DoesNotContain("Daily Walking", screen);
			// The "diab" search text is left in place, yet the sync button brings Daily Walking
			// back.
			Assert.Contains("Daily Walking", run.Run("tap sync.png"));
			screen = run.Run("tap Diabetes Prevention");
			Assert.Contains("== Sessions ==", screen);
			Assert.Contains("Downtown Y", screen);
			Assert.Contains("Northgate Y", screen);
			// Eastside Y is absent, so only the tapped program's sessions are listed.
			Assert.DoesNotContain("Eastside Y", screen);
		}

		[Fact]
		public void InstructorsGroupSearchSyncAndOpenTheirSessions()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Admin);
			var screen = run.Run("menu", "tap Instructors").Replace("\r", "");
			// Instructors are grouped by the first letter of their first name: Dana under D, Sam
			// under S.
			Assert.Contains("-- D --\n[4] Dana Reyes\n    dana@communityhealth.example\n    (555) 010-1002\n    Next Class: ", screen);
			Assert.Contains("-- S --\n[6] Sam Patel", screen);
			screen = run.Run("type Search for instructor = lopez");
			Assert.Contains("Maria Lopez", screen);
			Assert.DoesNotContain("Sam Patel", screen);
			// Here the search is emptied with "type ... =" before the sync.
			Assert.Contains("Sam Patel", run.Run("type Search for instructor =", "tap sync.png"));
			screen = run.Run("tap Dana Reyes");
			// The instructor's sessions are grouped under program names, and Riverside Y, a
			// session not theirs, is absent.
			Assert.Contains("-- Diabetes Prevention --", screen);
			Assert.Contains("-- Healthy Weight --", screen);
			Assert.DoesNotContain("Riverside Y", screen);
		}

		[Fact]
		public void SessionsGroupSearchRefreshAndOpenTheirParticipants()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Admin);
			var screen = run.Run("menu", "tap Sessions").Replace("\r", "");
			// Sessions are grouped under the full program name. Each row shows days and dates,
			// time, location, weight loss and attendance.
			Assert.Contains("-- Arthritis Exercise --\n[3] <calendar.png>  Mon/Fri: ", screen);
			Assert.Contains("    <time.png>  11:00 AM - 12:00 PM\n    <pointer.png>  Riverside Y\n    Weight Loss: 1.2%\n    Attendance: 78%", screen);
			// The three searches reach the location, the days label ("fri") and the program name
			// ("walking") in turn.
			Assert.DoesNotContain("Riverside Y", run.Run("type Search for session = downtown"));
			Assert.Contains("Community Kitchen", run.Run("type Search for session = fri"));
			Assert.Contains("Daily Walking", run.Run("type Search for session = walking"));
			Assert.Contains("Riverside Y", run.Run("type Search for session =", "tap sync.png"));
			screen = run.Run("tap Riverside Y");
			Assert.Contains("== Participants ==", screen);
			Assert.Contains("Frank Green  #10006", screen);
			Assert.Contains("Gina Hall  #10007", screen);
			Assert.DoesNotContain("Ann Baker", screen);
		}

		[Fact]
		public void ParticipantsGroupSearchSyncAndOpenTheParticipant()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Admin);
			var screen = run.Run("menu", "tap Participants").Replace("\r", "");
			Assert.Contains("-- B --\n[3] Ann Baker  #10001\n    Diabetes Prevention\n    Last Entered: None\n    Weight Loss: 3.4%\n    Attendance: 93%", screen);
			Assert.Contains("Hugo Irwin", screen);
			screen = run.Run("type Search for participant = ann");
			Assert.Contains("Ann Baker", screen);
			Assert.DoesNotContain("Hugo Irwin", screen);
			// Words separated by a space each match alone, so "hugo gina" keeps Hugo Irwin.
			Assert.Contains("Hugo Irwin", run.Run("type Search for participant = hugo gina"));
			Assert.Contains("Ann Baker", run.Run("type Search for participant =", "tap sync.png"));
			Assert.Contains("== Hugo Irwin ==", run.Run("tap Hugo Irwin"));
		}

		[Fact]
		public void SyncAfterAFailedFirstLoadShowsTheList()
		{
			using var run = new AppRun();
			run.SignIn(AppRun.Admin);
			var online = App.mobileService;
			// Same signed-in user, but the address has "offline/" added. Loads through this client
			// must fail with the connection message.
			var offline = new MobileServiceClient(run.Backend.Address + "offline/", "key") { CurrentUser = online.CurrentUser };
			foreach (var (section, listed) in new[] { ("Programs", "Daily Walking"), ("Instructors", "Sam Patel"), ("Sessions", "Riverside Y") })
			{
				App.mobileService = offline;
				Assert.Contains("!! Error: Check your connection and try again", run.Run("menu", "tap " + section));
				// The working client is put back before sync, so the sync, not the failed load,
				// fills the list.
				App.mobileService = online;
				var screen = run.Run("answer OK", "tap sync.png");
				Assert.Contains(listed, screen);
				Assert.DoesNotContain("!! Error", screen);
			}
		}

		[Fact]
		public void AnInstructorsListsHoldOnlyTheirOwn()
		{
			using var run = new AppRun();
			// An instructor's programs, sessions and participants leave out those of other
			// instructors.
			run.SignIn(AppRun.Instructor);
			var programs = run.Run("menu", "tap Programs");
			Assert.Contains("Healthy Weight", programs);
			Assert.DoesNotContain("Daily Walking", programs);
			var sessions = run.Run("menu", "tap Sessions");
			Assert.Contains("Eastside Y", sessions);
			Assert.DoesNotContain("Riverside Y", sessions);
			var participants = run.Run("menu", "tap Participants");
			Assert.Contains("Dan Evans", participants);
			Assert.DoesNotContain("Hugo Irwin", participants);
		}
	}
}
