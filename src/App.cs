using Xamarin.Forms;
using SQLite;
using Microsoft.WindowsAzure.MobileServices;

namespace communityhealth
{
	/// <summary>
	/// Holds static services, the database and the navigation view model. Each stays null until its
	/// setter is called.
	/// </summary>
	public class App : Application
	{
		static SQLiteConnection conn;
		static communityhealthDatabase database;

		static LeftNavViewModel lvm;

		static MobileServiceClient MobileService;

		/// <summary>
		/// Address of the mobile backend that signs users in and serves the app's data.
		/// </summary>
		public static string BackendAddress { get; set; } = "https://mobile-backend.example/";

		public static IInstructorService InstructorService { get; set; }

		public static IProgramService ProgramService { get; set; }

		public static ISessionService SessionService { get; set; }

		public static IParticipantService ParticipantService { get; set; }

		public static void SetDatabaseConnection(SQLiteConnection connection)
		{
			conn = connection;
			// Each call builds a new communityhealthDatabase, replacing the previous one.
			database = new communityhealthDatabase(conn);

		}

		public static communityhealthDatabase Database
		{
			get
			{
				return database;
			}
		}

		public static void SetLeftNavViewModel()
		{
			lvm = new LeftNavViewModel();
		}

		public static LeftNavViewModel LeftNavViewModel
		{
			get
			{
				return lvm;
			}
		}

		public static MobileServiceClient mobileService
		{
			get { return MobileService; }
			set { MobileService = value; }
		}

		public static void SetMobileService(MobileServiceClient MobileService)
		{
			mobileService = MobileService;
		}

		public App()
		{
			MainPage = new SplashPage();
		}

		protected override void OnStart()
		{
			// Handle when your app starts
		}

		/// <summary>
		/// The inactivity handler starts when the app goes to the background, and OnResume stops
		/// it.
		/// </summary>
		protected override void OnSleep()
		{
			// Handle when your app sleeps
			System.Diagnostics.Debug.WriteLine("OnSleep");
			InactivityHandler.Start();
		}

		protected override void OnResume()
		{
			// Handle when your app resumes
			System.Diagnostics.Debug.WriteLine("Derp");
			InactivityHandler.Stop();

			// Database must already be set before the first resume, or this call throws.
			UserProfile profile = App.Database.GetUserProfile();

			// With no stored profile, the login page is pushed modally over the current page,
			// unless it is already the page on top.
			var modals = App.Current.MainPage.Navigation.ModalStack;
			if (profile == null && !(modals.Count > 0 && modals[modals.Count - 1] is LoginPage))
			{
				App.Current.MainPage.Navigation.PushModalAsync(new LoginPage());
			}
		}
	}
}
