/*
 * A Button with four extra bindable properties for its image. Each public property only reads and
 * writes its BindableProperty through GetValue and SetValue, so it can be set from bindings and
 * styles and raises change notification.
 */
using Xamarin.Forms;

namespace communityhealth
{
	/// <summary>
	/// A button that shows an image beside, above or below its text; ImageButtonRenderer draws it.
	/// </summary>
	public class ImageButton : Button
	{
		/// <summary>
		/// Defaults to null, so no image is shown until one is set.
		/// </summary>
		public static readonly BindableProperty SourceProperty =
			BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageButton), null);

		/// <summary>
		/// An int, unlike the double-typed size requests of View; it defaults to 0 when never set.
		/// </summary>
		public static readonly BindableProperty ImageWidthRequestProperty =
			BindableProperty.Create(nameof(ImageWidthRequest), typeof(int), typeof(ImageButton), default(int));

		public static readonly BindableProperty ImageHeightRequestProperty =
			BindableProperty.Create(nameof(ImageHeightRequest), typeof(int), typeof(ImageButton), default(int));

		/// <summary>
		/// When never set, the image sits to the left of the text.
		/// </summary>
		public static readonly BindableProperty OrientationProperty =
			BindableProperty.Create(nameof(Orientation), typeof(ImageOrientation), typeof(ImageButton), ImageOrientation.ImageToLeft);

		public ImageSource Source
		{
			get { return (ImageSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public int ImageWidthRequest
		{
			get { return (int)GetValue(ImageWidthRequestProperty); }
			set { SetValue(ImageWidthRequestProperty, value); }
		}

		public int ImageHeightRequest
		{
			get { return (int)GetValue(ImageHeightRequestProperty); }
			set { SetValue(ImageHeightRequestProperty, value); }
		}

		public ImageOrientation Orientation
		{
			// Unboxes the stored enum value.
			get { return (ImageOrientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}
	}
}
