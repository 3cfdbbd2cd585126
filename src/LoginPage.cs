using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin;

namespace communityhealth
{
	/// <summary>
	/// This class represents the login page that allows the user to login.
	/// This class defines all the controls on the login user interface
	/// and also defines the response to the login button click by sending
	/// the username and password to the cloud based service for authentication.
	/// </summary>
	public class LoginPage : ContentPage
	{
		/// <summary>
		/// The spinner is started when a login begins and stopped only on failure; on success the
		/// page is covered by the home view instead.
		/// </summary>
		ActivityIndicator indicator;
		
		MyLabel incorrect;
		MyUsernameEntry username;
		MyPasswordEntry password;
		MyButton login;
		StackLayout stack;
		MobileServiceClient MobileService;

		/// <summary>
		/// Initializes a new instance of the <see cref="LoginPage"/> class.
		/// </summary>
		public LoginPage() {
			BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor();

			stack = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Spacing = 50,
				Padding = new Thickness (0, 30, 0, 0)
			};


			var horstack = new StackLayout (){ Orientation = StackOrientation.Horizontal, Spacing = 15 };
			var label = new StackLayout{ 
				Spacing = 0,
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Center,
				Children ={ 
					new MyLabel {
						Text = "Community",
						CustomFont = "Neris-SemiBold",
						CustomFontSize = (float)Device.OnPlatform(28, 32, 28),
						TextColor = Color.White,
						VerticalOptions = LayoutOptions.EndAndExpand
					},
					new MyLabel {
						Text = "Health",
						CustomFont = "Neris-SemiBold",
						CustomFontSize = (float)Device.OnPlatform(30, 34, 30),
						TextColor = Helpers.Color.Teal.ToFormsColor(),
						VerticalOptions = LayoutOptions.EndAndExpand
					}
				}
			};



			var logo = new Image {
				Source = "ymcalogo"
			};
			horstack.Children.Add (label);
			horstack.Children.Add (logo);
			stack.Children.Add (horstack);

			var input = new StackLayout { 
				Orientation= StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				Padding = new Thickness (0, 0, 0, 0),
				Spacing = 35
			};

			var username_stack = new StackLayout (){ Orientation = StackOrientation.Horizontal, Spacing = 2 };
			var username_label_stack = new StackLayout (){ Orientation = StackOrientation.Vertical, Spacing = 15 };
			var userpic = new Image{ Source = "male.png" };
			//username stuff
			username = new MyUsernameEntry {
				WidthRequest = 200,
				Placeholder = "enter your email",
			};
			// Pressing return in the email field moves focus to the password field rather than
			// submitting.
			username.Completed += (object sender, EventArgs e) => {
				password.Focus();
			};

			var userBoxView = new BoxView {
				Color = Color.White,
				WidthRequest = 230,
				HeightRequest = 1
			};

			username_label_stack.Children.Add (userpic);
			username_label_stack.Children.Add (username);

			username_stack.Children.Add (username_label_stack);
			username_stack.Children.Add (userBoxView);
			input.Children.Add (username_stack);

			//password stuff
			var password_stack = new StackLayout (){ Orientation = StackOrientation.Horizontal, Spacing = 2 };
			var password_label_stack = new StackLayout (){ Orientation = StackOrientation.Vertical, Spacing = 15 };
			var lockpic = new Image{ Source = "locked.png" };
			password = new MyPasswordEntry {
				IsPassword = true,
				WidthRequest = 200,
				Placeholder = "enter your password",
			};
			// Pressing return in the password field runs the same login steps as the button.
			password.Completed += async (object sender, EventArgs e) => {
				indicator.IsRunning = true;
				incorrect.IsVisible = false;
				await ExecuteLoginCommand();
			};
			var pwBoxView = new BoxView {
				Color = Color.White,
				WidthRequest = 230,
				HeightRequest = 1
			};

			incorrect = new MyLabel () {
				Text = "Invalid username/password. Please try again",
				CustomFont = "Neris-Light",
				CustomFontSize = 10,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.Center,
				IsVisible = false
			};

			password_label_stack.Children.Add (lockpic);
			password_label_stack.Children.Add (password);

			password_stack.Children.Add (password_label_stack);
			password_stack.Children.Add (pwBoxView);
			input.Children.Add (password_stack);

			input.Children.Add (incorrect);

			indicator = new ActivityIndicator {
				IsRunning = false,
				IsEnabled = true,
				Color = Color.White 
			};

			//creates the login button
			login = new MyButton {
				Text = "Login",
				CustomFont = "Neris-Light",
				CustomFontSize = 20,
				BorderWidth = 1,
				BorderColor = Color.White,
				WidthRequest = 225,
				HorizontalOptions = LayoutOptions.Center
			};

			//adds a task to the button that will run the login
			login.Clicked += async (object sender, EventArgs e) => {
				indicator.IsRunning = true;
				incorrect.IsVisible = false;

				// Wait until it finishes the task
				await ExecuteLoginCommand ();

			};

			//creates the forgot button
			var forgot = new Button { 
				Text = "Forgot your password?",
				TextColor = Color.White,
				FontFamily = "Neris-Light",
				FontSize = 16
			};
			// A second forgot-password button built on MyButton; only one of the two is placed on
			// screen, chosen per platform below.
			var forgotDroid = new MyButton {
				Text = "Forgot your password?",
				TextColor = Color.White,
				CustomFont = "Neris-Light",
				CustomFontSize = 16
			};

			//sends the user to be able to reset password for that device
			forgot.Clicked+= async (object sender, EventArgs e) => {
				Tool t = new Tool();
				t.url = "https://web-portal.example/Account/ForgotPassword";
				// Send you to a WebPage instance
				await Navigation.PushModalAsync (new WebPage (t, true));
			};

			forgotDroid.Clicked+= async (object sender, EventArgs e) => {
				Tool t = new Tool();
				t.url = "https://web-portal.example/Account/ForgotPassword";
				// Send you to a WebPage instance
				await Navigation.PushModalAsync (new WebPage (t, true));
			};

			var loginforgot = new StackLayout{ 
				Orientation = StackOrientation.Horizontal,
				Spacing = 10,
				Children = { login }
			};

			// The first action runs on iOS and the second on Android, so each platform gets
			// exactly one forgot-password button.
			Device.OnPlatform (
				()=>{
					loginforgot.Children.Add(forgot);},
				()=>{
					loginforgot.Children.Add(forgotDroid);});

			stack.Children.Add (input);
			stack.Children.Add (loginforgot);
			stack.Children.Add (indicator);

			Content = stack;

		}

		/// <summary>
		/// Executes the login command when the user clicks the login button.
		/// It also calls the cloud based authentication and if the username
		/// and password matches with the credentials stored in the list it 
		/// sends the user to the home screen of the applications
		/// </summary>
		/// <returns>The login command.</returns>
		protected async Task ExecuteLoginCommand(){
			LoginWebService service = new LoginWebService();
			// Times only the authentication call, so the reported duration excludes the profile
			// fetch and database save.
			ITrackHandle handle = Xamarin.Insights.TrackTime("TimeToAuthenticate");
			handle.Start ();
			var result = await service.AuthenticateUserAsync(username.Text, password.Text);
			handle.Stop ();
			// A null user means the credentials were rejected; the page stays open and shows the
			// error text.
			if (result?.user != null) {
				string AzureURL = App.BackendAddress;
				string UniqueApplicationKey = "YOUR_APPLICATION_KEY";
				MobileService = new MobileServiceClient (AzureURL,UniqueApplicationKey);
				// The client must be registered with App before CurrentUser is set, because the
				// next lines read it back through App.mobileService.
				App.SetMobileService (MobileService);
				App.mobileService.CurrentUser = new MobileServiceUser (result.user.userId);
				// Attaching the token from the login result lets the profile call below run as
				// this user without a second sign-in.
				App.mobileService.CurrentUser.MobileServiceAuthenticationToken = result.authenticationToken;
				var parameters = new Dictionary<string, string> { { "userName", result.user.userId.Replace("custom:", string.Empty) } };
				UserProfile profile;
				try
				{
					profile = await App.mobileService.InvokeApiAsync<UserProfile>("UserProfile", HttpMethod.Get, parameters);
				}
				catch (Exception ex)
				{
					indicator.IsRunning = false;
					await DisplayAlert("Error", "Check your connection and try again", "OK");
					Xamarin.Insights.Report(ex, new Dictionary<string, string>{{"Action", "ExecuteLoginCommand"}, {"View", "LoginPage"}}, Xamarin.Insights.Severity.Warning);
					return;
				}
				// These fields come from the login result, not the profile API, and are filled in
				// before the profile is saved so the stored copy holds the token.
				profile.email = result.user.userId.Replace("custom:", string.Empty);
				profile.userId = result.user.userId;
				profile.authenticationToken = result.authenticationToken;
				App.Database.SaveUserProfile (profile);
				MyFunctions.IdentifyInsightUser (profile);

				await Navigation.PushModalAsync(new HomeView());

			} else {
				// Rejected credentials reset the spinner and show the error text.
				incorrect.IsVisible = true;
				indicator.IsRunning = false;
				login.IsVisible = true;
			}
		}
	}
}
