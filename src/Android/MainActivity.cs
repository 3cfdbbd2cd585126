/*
 * Starts the Android app. The launcher activity initialises Xamarin.Forms with itself and its
 * saved state, then loads the shared App; Forms must be initialised before App builds any page.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace communityhealth.Android
{
	/// <summary>
	/// Rotation and screen-size changes are handled by the running activity, so it is not recreated
	/// and OnCreate does not run again.
	/// </summary>
	[Activity(Label = "Community Health", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class MainActivity : FormsApplicationActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			Xamarin.Forms.Forms.Init(this, bundle);
			LoadApplication(new App());
		}
	}
}
