/*
 * Shows the app title on a dark teal background while it opens the local SQLite database, gives
 * that connection to App, prepares the left menu view model, and after one second opens the login
 * page modally. The constructor starts this work without awaiting it, so the page is already
 * visible while setup runs.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin;
using SQLite;

namespace communityhealth
{
	public class SplashPage : BaseView
	{
		public SplashPage ()
		{
			var stack = new StackLayout { 
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Children = {
					new StackLayout{ 
						Spacing = 0,
						Orientation = StackOrientation.Vertical,
						VerticalOptions = LayoutOptions.End,
						Children ={ 
							new MyLabel {
								Text = "Community",
								CustomFont = "Neris-SemiBold",
								CustomFontSize = 38,
								TextColor = Color.White,
								VerticalOptions = LayoutOptions.EndAndExpand
							},
							new MyLabel {
								Text = "Health",
								CustomFont = "Neris-SemiBold",
								CustomFontSize = 38,
								TextColor = Helpers.Color.Teal.ToFormsColor(),
								VerticalOptions = LayoutOptions.EndAndExpand
							}
						}
					}
				}
			};
			Content = stack;
			this.BackgroundColor = Helpers.Color.DarkTeal.ToFormsColor ();

			CheckForLogin ();
		}

		private async void CheckForLogin(){
			string dbName = "communityhealth.db";
			string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			folder = System.IO.Path.Combine(folder, "databases");
			// CreateDirectory does nothing if the folder exists, so every launch reuses the same
			// database file under the Personal folder's databases directory.
			System.IO.Directory.CreateDirectory(folder);
			string path = System.IO.Path.Combine(folder, dbName);
			var documentsPath = System.IO.Path.GetFullPath(path);
			var database = new SQLiteConnection (documentsPath, false);
			// This is set before the login page is pushed, because a successful login saves the
			// profile through App.Database.
			App.SetDatabaseConnection (database);

			//for left menu
			App.SetLeftNavViewModel ();

			//Simulates a 1sec backend process
			await Task.Delay (1000);

			await Navigation.PushModalAsync(new LoginPage());
		}
	}
}
