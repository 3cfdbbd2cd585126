/*
 * Base for view models. Title and Icon raise PropertyChanged with their own names when set, so
 * bound views refresh, while CanLoadMore is a plain auto-property that notifies nothing.
 */
using System.ComponentModel;

namespace communityhealth
{
	/// <summary>
	/// Title and Icon are what BaseView binds its page to.
	/// </summary>
	public class BaseViewModel : INotifyPropertyChanged
	{
		string title, icon;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Title
		{
			get { return title; }
			set { title = value; OnPropertyChanged("Title"); }
		}

		public string Icon
		{
			get { return icon; }
			set { icon = value; OnPropertyChanged("Icon"); }
		}

		public bool CanLoadMore { get; set; }

		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers nothing is raised.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
