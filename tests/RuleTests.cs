/*
 * Checks app logic directly, without a running AppRun: grouping, the in-memory search services and
 * their filters, the filters each search page builds, display labels, and the stored profile. The
 * database test uses its own SQLite file in the temporary folder. Labels that depend on today are
 * built from DateTime.Today, so they hold on any run date.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using communityhealth;
using SQLite;
using Xunit;

namespace Tests
{
	public class RuleTests
	{
		static Participant Person(string first, string last) => new Participant { FirstName = first, LastName = last };

		[Fact]
		public void GroupsAreKeyedByUpperCaseFirstLetterAndSorted()
		{
			// "diet" goes under "D", so keys are upper-cased. Inside a group, "Diabetes" comes
			// before "diet".
			var programs = ProgramGroup.CreateGroups(new[] { new communityhealth.Program { ProgramName = "diet" }, new communityhealth.Program { ProgramName = "Arthritis" }, new communityhealth.Program { ProgramName = "Diabetes" } });
			Assert.Equal(new[] { "A", "D" }, programs.Select(g => g.Title));
			Assert.Equal(new[] { "Diabetes", "diet" }, programs[1].Select(p => p.ProgramName));

			// Sessions are keyed by full program name with the titles sorted, and ids 1 and 3 keep
			// their input order inside "Walk".
			var sessions = SessionGroup.CreateGroups(new[] { new Session { id = 1, ProgramName = "Walk" }, new Session { id = 2, ProgramName = "Cook" }, new Session { id = 3, ProgramName = "Walk" } });
			Assert.Equal(new[] { "Cook", "Walk" }, sessions.Select(g => g.Title));
			Assert.Equal(new[] { 1, 3 }, sessions[1].Select(s => s.id));

			var people = new[] { Person("zoe", "Adams"), Person("Al", "Young"), Person("Amy", "Brown") };
			// With true, keys come from last names (Adams, Brown, Young give A, B, Y); with false
			// they come from first names, and "zoe" becomes Z.
			var byLast = ParticipantGroup.CreateGroups(people, true);
			Assert.Equal(new[] { "A", "B", "Y" }, byLast.Select(g => g.Title));
			var byFirst = ParticipantGroup.CreateGroups(people, false);
			Assert.Equal(new[] { "A", "Z" }, byFirst.Select(g => g.Title));
			// Al Young and Amy Brown share group A, yet come out as Brown, Young, so members are
			// ordered by last name even when keyed by first name.
			Assert.Equal(new[] { "Brown", "Young" }, byFirst[0].Select(p => p.LastName));

			var instructors = new[] { new Instructor { FirstName = "dana", LastName = "Reyes" }, new Instructor { FirstName = "Chris", LastName = "Lee" } };
			Assert.Equal(new[] { "C", "D" }, InstructorGroup.CreateGroups(instructors, false).Select(g => g.Title));
			Assert.Equal(new[] { "L", "R" }, InstructorGroup.CreateGroups(instructors, true).Select(g => g.Title));
		}

		[Fact]
		public void MemoryServicesMatchFilters()
		{
			var ann = Person("Ann", "Lee");
			var ben = Person("Ben", "Annis");
			var cara = Person("Cara", "Diaz");
			var people = new List<Participant> { ann, ben, cara };
			var participants = ParticipantMemoryService.FromList(people);
			// The participant service and the generic service must give the same answer to every
			// filter below.
			var generic = new MemoryService<Participant>(people);
			foreach (var search in new Func<Filter, IList<Participant>>[]
			{
				f => participants.SearchAsync(f, 200, CancellationToken.None).Result,
				f => generic.SearchAsync(f, 200, CancellationToken.None).Result
			})
			{
				// "ann cara" is split into words and any word may match, so Ann and Cara are
				// returned and Ben is not.
				Assert.Equal(new[] { ann, cara }, search(new ContainsFilter("FirstName", "ann cara")));
				// Matching ignores case. Ann matches two of the filters but appears once, Ben
				// matches through Annis, and results keep list order.
				Assert.Equal(new[] { ann, ben }, search(new OrFilter(new[] { new ContainsFilter("FirstName", "ANN"), new ContainsFilter("LastName", "ann"), new ContainsFilter("FirstName", "an") })));
				Assert.Equal(new[] { cara }, search(new EqualsFilter("LastName", "diaz")));
				// Equals ignores case but needs the whole value: "diaz" finds Diaz, and "dia"
				// finds nothing.
				Assert.Empty(search(new EqualsFilter("LastName", "dia")));
				Assert.Equal(3, search(new ContainsFilter("FirstName", "")).Count);
				// An And filter with no parts must throw, whatever the exception type.
				Assert.ThrowsAny<Exception>(() => search(new AndFilter()));
			}
			var instructors = InstructorMemoryService.FromList(new[] { new Instructor { FirstName = "Sam" } });
			instructors.ClearCache();
			// ClearCache empties a service built by FromList.
			Assert.Empty(instructors.SearchAsync(new ContainsFilter("FirstName", ""), 200, CancellationToken.None).Result);
		}

		[Fact]
		public void SearchFiltersNameOnePropertyOrAllOfThem()
		{
			var program = (ContainsFilter)new ProgramSearch("walk").Filter;
			Assert.Equal(("ProgramName", "walk"), (program.PropertyName, program.Value));

			var sessions = (OrFilter)new SessionSearch("y").Filter;
			// A session search looks in program name, location and days label, in that order.
			Assert.Equal(new[] { "ProgramName", "Location", "DaysLabel" }, sessions.Filters.Cast<ContainsFilter>().Select(f => f.PropertyName));
			foreach (var all in new[] { new InstructorSearch("lee").Filter, new ParticipantSearch("lee").Filter })
				Assert.Equal(new[] { "FirstName", "LastName" }, ((OrFilter)all).Filters.Cast<ContainsFilter>().Select(f => f.PropertyName));

			var one = new ParticipantSearch("lee") { Property = ParticipantSearchProperty.LastName };
			// Choosing one property narrows the participant search to a single filter on it.
			// Results stay empty until a search is run.
			Assert.Equal("LastName", ((ContainsFilter)one.Filter).PropertyName);
			Assert.Empty(one.Results);
		}

		[Fact]
		public void LabelsHaveTheirZeroAndEmptyForms()
		{
			var session = new Session { Days = "Mon", StartDate = "2026-01-05", EndDate = "2026-03-02", WeightLoss = 12.34m, Attendance = 87.6m };
			// Weight loss keeps one decimal (12.34 gives 12.3%), and attendance is rounded to a
			// whole number (87.6 gives 88%).
			Assert.Equal("Weight Loss: 12.3%", session.WeightLossLabel);
			Assert.Equal("Attendance: 88%", session.AttendanceLabel);
			// Days first, then start and end dates in the "M" month-day form, joined by " - ".
			Assert.Equal("Mon: " + new DateTime(2026, 1, 5).ToString("M") + " - " + new DateTime(2026, 3, 2).ToString("M"), session.DaysLabel);
			Assert.Equal("Weight Loss: 0%", new Session().WeightLossLabel);
			Assert.Equal("Attendance: 0%", new Session().AttendanceLabel);

			var participant = new Participant { memberNumber = "7", DateofBirth = DateTime.Today.AddYears(-30).AddDays(1), WeightLoss = 3m };
			// The birthday falls tomorrow, so 30 years less a day still reads 29.
			Assert.Equal("29 years old", participant.AgeLabel);
			Assert.Equal("#7", participant.MemberNumberLabel);
			Assert.Equal("Last Entered: None", participant.LastMetricLabel);
			participant.LastMetric = new DateTime(2025, 1, 6);
			Assert.Equal("Last Entered: " + string.Format("{0:ddd, MMM d, yyyy}", participant.LastMetric), participant.LastMetricLabel);
			// A whole weight loss of 3 prints as 3%, with no trailing decimal.
			Assert.Equal("Weight Loss: 3%", participant.WeightLossLabel);
			Assert.Equal("Attendance: 0%", participant.AttendanceLabel);

			// An upcoming count of "0" reads None; any other count is shown as given.
			Assert.Equal("Active/Upcoming Sessions: None", new communityhealth.Program { UpcomingSessions = "0" }.UpcomingSessionsLabel);
			Assert.Equal("Active/Upcoming Sessions: 2", new communityhealth.Program { UpcomingSessions = "2" }.UpcomingSessionsLabel);

			// No next class reads None; otherwise the date is shown as "ddd, MMM d, yyyy".
			Assert.Equal("Next Class: None", new Instructor().NextClassLabel);
			Assert.Equal("Next Class: " + string.Format("{0:ddd, MMM d, yyyy}", new DateTime(2027, 1, 2)), new Instructor { NextClass = new DateTime(2027, 1, 2) }.NextClassLabel);
		}

		[Fact]
		public void DatabaseKeepsOneProfile()
		{
			// A fresh file name for each run, so no profile is left from an earlier run.
			var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
			using var connection = new SQLiteConnection(path, false);
			var database = new communityhealthDatabase(connection);
			Assert.False(database.HasUserProfile());
			database.SaveUserProfile(new UserProfile { id = "1", email = "a@x" });
			database.SaveUserProfile(new UserProfile { id = "2", email = "b@x" });
			Assert.True(database.HasUserProfile());
			// The second save replaces the first, so only the b@x profile is kept.
			Assert.Equal("b@x", database.GetUserProfile().email);
			database.ClearProfile();
			Assert.Null(database.GetUserProfile());
		}
	}
}
