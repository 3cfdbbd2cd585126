using System;
using System.Threading.Tasks;
using Backend;
using communityhealth;
using DeviceStandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The backend stand-in and the app on the phone stand-in, as the start program joins them.
	/// </summary>
	sealed class AppRun : IDisposable
	{
		bool stopped;

		public const string Admin = "admin@communityhealth.example";
		public const string Instructor = "dana@communityhealth.example";

		public AppRun(Data data = null)
		{
			Backend = BackendServer.StartAsync(data).GetAwaiter().GetResult();
			App.BackendAddress = Backend.Address;
			Phone = new Phone();
			Phone.Start();
			// Read before Settle, so this is the screen as it stood right after Start.
			FirstScreen = Phone.Screen;
			Phone.Settle();
		}

		public string FirstScreen { get; }
		public BackendServer Backend { get; }
		public Phone Phone { get; }
		public string Screen => Phone.Screen;

		public string Run(params string[] commands)
		{
			foreach (var command in commands)
				Phone.Run(command);
			return Screen;
		}

		public string SignIn(string email, string password = null)
		{
			// Without a password, the admin address gets "admin123" and any other address gets
			// "teach123".
			return Run("type enter your email = " + email, "type enter your password = " + (password ?? (email == Admin ? "admin123" : "teach123")), "tap Login");
		}

		public void StopBackend()
		{
			// Task.Run runs the disposal off the calling thread, so its awaits never resume on a
			// synchronization context the caller has set. Wait blocks until it ends, and the flag
			// makes a second call do nothing.
			if (!stopped)
				Task.Run(() => Backend.DisposeAsync().AsTask()).Wait();
			stopped = true;
		}

		public void Dispose()
		{
			// The phone is closed before the backend is stopped.
			Phone.Dispose();
			StopBackend();
		}
	}
}
