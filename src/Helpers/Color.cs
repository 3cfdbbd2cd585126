namespace communityhealth.Helpers
{
	/// <summary>
	/// The app's own palette, turned into Forms colours where a view needs one.
	/// </summary>
	public class Color
	{
		public static readonly Color DarkTeal = new Color(0x0B, 0x3C, 0x49);
		public static readonly Color Teal = new Color(0x3E, 0xB1, 0xB4);
		public static readonly Color AlertRed = new Color(0xC8, 0x32, 0x32);
		public static readonly Color GroupingGray = new Color(0x5A, 0x64, 0x69);

		readonly int red, green, blue;

		public Color(int red, int green, int blue)
		{
			this.red = red;
			this.green = green;
			this.blue = blue;
		}

		public Xamarin.Forms.Color ToFormsColor()
		{
			return Xamarin.Forms.Color.FromRgb(red, green, blue);
		}
	}
}
