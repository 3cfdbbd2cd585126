// Stand-in for the app's mobile backend: the API the app calls, answered from data.json and the request.
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Backend
{
	public record User(string Email, string Password, string Id, string FirstName, string LastName, bool IsAdmin, bool IsInstructor);
	public record InstructorRow(string Id, string FirstName, string LastName, string Email, string PhoneNumber);
	public record ProgramRow(int Id, string ProgramName);
	public record SessionRow(int Id, int ProgramId, string InstructorId, string Days, int StartOffset, int EndOffset, string Times, string Location, decimal WeightLoss, decimal Attendance);
	public record ParticipantRow(int Id, string FirstName, string LastName, string MemberNumber, DateTime DateofBirth, string Phone, string Email, string Photo);
	public record Enrolment(int SessionId, int ParticipantId, decimal WeightLoss, decimal Attendance);
	public record MetricRow(int ProgramId, int Id, string MetricName, bool EntryVisible, bool PickerVisible);
	public record ToolRow(int Id, string Name, string Description, string Url);
	public record SavedMetric(int MetricID, string MetricValue, DateTime DateEntered, int MemberID, int SessionID);
	public record Data(List<User> Users, List<InstructorRow> Instructors, List<ProgramRow> Programs, List<SessionRow> Sessions,
		List<ParticipantRow> Participants, List<Enrolment> Enrolments, List<MetricRow> Metrics, List<ToolRow> Tools, string Alert);

	public sealed class BackendServer : IAsyncDisposable
	{
		readonly WebApplication app;
		readonly Data data;
		readonly ConcurrentDictionary<string, User> tokens = new();
		readonly ConcurrentQueue<SavedMetric> saved = new();

		BackendServer(WebApplication app, Data data)
		{
			this.app = app;
			this.data = data;
		}

		public string Address => app.Urls.First() + "/";

		public static Data LoadData()
		{
			var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"));
			return JsonSerializer.Deserialize<Data>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
		}

		public static async Task<BackendServer> StartAsync(Data data = null)
		{
			data ??= LoadData();
			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls("http://127.0.0.1:0");
			var server = new BackendServer(builder.Build(), data);
			server.Map();
			await server.app.StartAsync();
			return server;
		}

		public async ValueTask DisposeAsync()
		{
			await app.StopAsync();
			await app.DisposeAsync();
		}

		void Map()
		{
			app.MapPost("/Api/CustomLogin", (HttpRequest request) =>
			{
				var form = request.Form;
				var user = data.Users.FirstOrDefault(u => u.Email == form["username"] && u.Password == form["password"]);
				if (user == null)
					return Results.Json(new { error = "Invalid username or password" }, statusCode: 401);
				var token = Guid.NewGuid().ToString("N");
				tokens[token] = user;
				return Results.Json(new { user = new { userId = "custom:" + user.Email }, authenticationToken = token });
			});
			var api = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
				tokens.ContainsKey(context.HttpContext.Request.Headers["X-ZUMO-AUTH"].ToString())
					? await next(context)
					: Results.Json(new { error = "Unauthorized" }, statusCode: 401));

			api.MapGet("/UserProfile", (string userName) =>
				data.Users.FirstOrDefault(u => u.Email == userName) is User u
					? Results.Json(new { id = u.Id, firstName = u.FirstName, lastName = u.LastName, isAdmin = u.IsAdmin, isInstructor = u.IsInstructor })
					: Results.NotFound());

			api.MapGet("/Dashboard", (string Id) =>
			{
				var open = SessionsOf(Id).Where(s => !IsPast(s)).ToList();
				var participants = data.Enrolments.Where(e => open.Any(s => s.Id == e.SessionId)).Select(e => e.ParticipantId).Distinct().Count();
				return new { sessions = open.Count, participants, alert = data.Alert };
			});

			api.MapGet("/Program", (string Id) =>
				data.Programs.Where(p => SessionsOf(Id).Any(s => s.ProgramId == p.Id)).Select(p => new
				{
					id = p.Id,
					ProgramName = p.ProgramName,
					UpcomingSessions = SessionsOf(Id).Count(s => s.ProgramId == p.Id && !IsPast(s)).ToString()
				}));

			api.MapGet("/Instructor", () => data.Instructors.Select(i => new
			{
				i.Id, i.FirstName, i.LastName, i.Email, i.PhoneNumber,
				NextClass = SessionsOf(i.Id).Where(s => !IsPast(s)).Select(s => (DateTime?)Max(Date(s.StartOffset), DateTime.Today)).Min()
			}));

			api.MapGet("/Session", (int programID, string instructorID, int memberID) =>
				SessionsOf(instructorID)
					.Where(s => programID == 0 || s.ProgramId == programID)
					.Where(s => memberID == 0 || data.Enrolments.Any(e => e.SessionId == s.Id && e.ParticipantId == memberID))
					.Select(Describe));

			api.MapGet("/Participant", (int? id, int sessionID = 0, string instructorID = "0") =>
			{
				if (id.HasValue)
					return Results.Json(data.Participants.FirstOrDefault(p => p.Id == id)?.Photo ?? "");
				var sessions = SessionsOf(instructorID).Where(s => sessionID == 0 || s.Id == sessionID).ToList();
				return Results.Json(data.Enrolments
					.Select(e => (e, s: sessions.FirstOrDefault(s => s.Id == e.SessionId)))
					.Where(x => x.s != null)
					.GroupBy(x => x.e.ParticipantId)
					.Select(g => g.OrderBy(x => IsPast(x.s)).ThenBy(x => IsPast(x.s) ? -x.s.EndOffset : x.s.StartOffset).First())
					.Select(x => Describe(data.Participants.First(p => p.Id == x.e.ParticipantId), x.e, x.s)));
			});

			api.MapGet("/Metric", (int sessionID) =>
			{
				var session = data.Sessions.FirstOrDefault(s => s.Id == sessionID);
				return data.Metrics.Where(m => m.ProgramId == session?.ProgramId)
					.Select(m => new { id = m.Id, metricName = m.MetricName, entryVisible = m.EntryVisible, pickerVisible = m.PickerVisible });
			});

			api.MapPost("/Metric", (List<SavedMetric> metrics) =>
			{
				foreach (var metric in metrics)
					saved.Enqueue(metric);
				return metrics.Count;
			});

			api.MapGet("/Tool", () => data.Tools.Select(t => new { id = t.Id, name = t.Name, description = t.Description, url = t.Url }));
		}

		IEnumerable<SessionRow> SessionsOf(string instructorId)
		{
			return data.Sessions.Where(s => instructorId == "0" || s.InstructorId == instructorId);
		}

		static DateTime Date(int offset) => DateTime.Today.AddDays(offset);
		static DateTime Max(DateTime a, DateTime b) => a > b ? a : b;
		static bool IsPast(SessionRow s) => Date(s.EndOffset) < DateTime.Today;

		object Describe(SessionRow s) => new
		{
			id = s.Id,
			ProgramName = data.Programs.First(p => p.Id == s.ProgramId).ProgramName,
			s.Days,
			StartDate = Date(s.StartOffset).ToString("yyyy-MM-dd"),
			EndDate = Date(s.EndOffset).ToString("yyyy-MM-dd"),
			s.Times,
			s.Location,
			Past = IsPast(s),
			Current = !IsPast(s) && Date(s.StartOffset) <= DateTime.Today,
			Upcoming = Date(s.StartOffset) > DateTime.Today,
			s.WeightLoss,
			s.Attendance
		};

		object Describe(ParticipantRow p, Enrolment e, SessionRow s) => new
		{
			id = p.Id,
			p.FirstName,
			p.LastName,
			memberNumber = p.MemberNumber,
			p.DateofBirth,
			ProgramName = data.Programs.First(x => x.Id == s.ProgramId).ProgramName,
			p.Phone,
			p.Email,
			LastMetric = saved.Where(m => m.MemberID == p.Id).Select(m => (DateTime?)m.DateEntered).Max(),
			e.WeightLoss,
			e.Attendance
		};
	}
}
