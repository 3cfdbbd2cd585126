// The phone stand-in: runs the app on its own main-thread loop, shows the visible page as text and
// takes the user's input by command. The start program and the tests both drive it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using communityhealth;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStandIn
{
	public sealed class Phone : IDisposable
	{
		class Target
		{
			public string Label;
			public Action Tap;
			public Action<string> Set;
			public Action Return;
		}

		readonly MainLoop loop = new MainLoop();
		readonly List<AlertArguments> alerts = new List<AlertArguments>();
		readonly List<Target> targets = new List<Target>();
		readonly SynchronizationContext previous = SynchronizationContext.Current;
		readonly HashSet<VisualElement> watched = new HashSet<VisualElement>();
		Page shown;
		Entry focused;

		public Phone()
		{
			SynchronizationContext.SetSynchronizationContext(loop);
			Device.PlatformServices = new PlatformServices(loop, uri => Opened.Add(uri.ToString()));
			Device.SetIdiom(TargetIdiom.Phone);
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
		}

		public App App { get; private set; }
		public List<string> Opened { get; } = new List<string>();
		public string Screen { get; private set; }

		/// <summary>
		/// Starts the app; the first screen is shown before anything the app started has finished.
		/// </summary>
		public void Start()
		{
			App = new App();
			App.SendStart();
			Refresh();
			Render();
		}

		public void Dispose()
		{
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
			SynchronizationContext.SetSynchronizationContext(previous);
		}

		/// <summary>
		/// Runs the main-thread loop until the app is idle: nothing queued here or on the thread
		/// pool, no async handler of the app still running (or only ones waiting on an open alert),
		/// then shows the screen.
		/// </summary>
		public void Settle(double seconds = 0)
		{
			var until = DateTime.UtcNow.AddSeconds(seconds);
			var giveUp = until.AddSeconds(20);
			var quietSince = DateTime.UtcNow;
			while (DateTime.UtcNow < giveUp)
			{
				if (loop.RunOne(10))
				{
					quietSince = DateTime.UtcNow;
					continue;
				}
				if (Refresh())
					continue;
				var idle = (!loop.Busy || alerts.Count > 0) && ThreadPool.PendingWorkItemCount == 0;
				if (idle && DateTime.UtcNow >= until && DateTime.UtcNow - quietSince > TimeSpan.FromMilliseconds(100))
					break;
			}
			Render();
		}

		/// <summary>
		/// Carries out one command line and returns the screen after it.
		/// </summary>
		public string Run(string line)
		{
			var words = line.Trim().Split(' ', 2);
			var rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0].ToLowerInvariant())
			{
				case "tap": Tap(rest); break;
				case "type":
				case "pick":
				case "date": Set(rest); break;
				case "return": ReturnKey(rest); break;
				case "answer": Answer(rest); break;
				case "menu": Menu(); break;
				case "back": Back(); break;
				case "sleep": App.SendSleep(); break;
				case "resume": App.SendResume(); break;
				case "wait": Settle(double.Parse(rest, CultureInfo.InvariantCulture)); return Screen;
				case "": break;
				default: throw new ArgumentException("Commands: tap, type, pick, date, return, answer, menu, back, sleep, resume, wait, quit");
			}
			Settle();
			return Screen;
		}

		public void Tap(string target) => (Find(target).Tap ?? throw new ArgumentException("Nothing to tap: " + target))();
		/// <summary>
		/// The return key of the named entry, or of the one being typed into.
		/// </summary>
		public void ReturnKey(string target)
		{
			if (target.Length == 0 && focused != null)
				focused.SendCompleted();
			else
				(Find(target).Return ?? throw new ArgumentException("No return key: " + target))();
		}

		/// <summary>
		/// "target = value", or "number value": types into an entry, picks an item or sets a date.
		/// </summary>
		public void Set(string command)
		{
			var at = command.IndexOf('=');
			var parts = at >= 0 ? new[] { command.Substring(0, at).Trim(), command.Substring(at + 1).Trim() } : command.Split(' ', 2);
			var target = Find(parts[0]);
			(target.Set ?? throw new ArgumentException("Nothing to type into: " + parts[0]))(parts.Length > 1 ? parts[1] : "");
		}

		public void Answer(string button)
		{
			var alert = alerts.FirstOrDefault() ?? throw new ArgumentException("No alert is open");
			if (!string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase) && !string.Equals(button, alert.Cancel, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("The alert has no button " + button);
			alerts.RemoveAt(0);
			alert.SetResult(string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase));
		}

		public void Menu()
		{
			var page = Top();
			if (page is NavigationPage navigation)
				page = navigation.CurrentPage;
			((page as MasterDetailPage) ?? throw new ArgumentException("This page has no menu")).IsPresented = true;
		}

		/// <summary>
		/// If no page handles the back button and no modal is open, nothing happens here. On
		/// Android, FormsApplicationActivity then falls back to the activity's own back handling,
		/// which leaves the app.
		/// </summary>
		public void Back()
		{
			var top = Top();
			if (!top.SendBackButtonPressed() && top.Navigation.ModalStack.Count > 0)
				top.Navigation.PopModalAsync();
		}

		Target Find(string target)
		{
			if (int.TryParse(target, out var number) && number >= 1 && number <= targets.Count)
				return targets[number - 1];
			return targets.FirstOrDefault(t => string.Equals(t.Label, target, StringComparison.OrdinalIgnoreCase))
				?? targets.FirstOrDefault(t => t.Label.Contains(target, StringComparison.OrdinalIgnoreCase))
				?? throw new ArgumentException("Not on screen: " + target);
		}

		Page Top()
		{
			var modals = App.MainPage.Navigation.ModalStack;
			return modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage;
		}

		static Page Visible(Page page)
		{
			if (page is MasterDetailPage masterDetail)
				return Visible(masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail);
			if (page is NavigationPage navigation)
				return Visible(navigation.CurrentPage);
			return page;
		}

		/// <summary>
		/// Lets every page the app holds reach the platform, and tells pages when they come into
		/// or go out of view. True when the visible page changed.
		/// </summary>
		bool Refresh()
		{
			foreach (var page in new[] { App.MainPage }.Concat(App.MainPage.Navigation.ModalStack))
				Enable(page);
			var visible = Visible(Top());
			if (visible == shown)
				return false;
			shown?.SendDisappearing();
			shown = visible;
			shown.SendAppearing();
			return true;
		}

		static void Enable(Page page)
		{
			page.IsPlatformEnabled = true;
			if (page is MasterDetailPage masterDetail)
			{
				Enable(masterDetail.Master);
				Enable(masterDetail.Detail);
			}
			if (page is NavigationPage navigation)
				foreach (var child in navigation.Navigation.NavigationStack)
					Enable(child);
		}

		void Render()
		{
			targets.Clear();
			var lines = new List<string>();
			if (!string.IsNullOrEmpty(shown.Title))
				lines.Add("== " + shown.Title + " ==");
			if (Top() is MasterDetailPage masterDetail && !masterDetail.IsPresented)
				lines.Add("(menu)");
			var toolbar = shown.ToolbarItems.Select(item => Number(new Target { Label = item.Text ?? (item.IconImageSource as FileImageSource)?.File, Tap = ((IMenuItemController)item).Activate }));
			if (shown.ToolbarItems.Count > 0)
				lines.Add("toolbar: " + string.Join("  ", toolbar));
			if (shown is ContentPage content && content.Content != null)
				lines.AddRange(Lines(content.Content));
			var alert = alerts.FirstOrDefault();
			if (alert != null)
				lines.Add("!! " + alert.Title + ": " + alert.Message.Trim() + "  " + string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => "<" + b + ">")));
			Screen = string.Join(Environment.NewLine, lines);
		}

		string Number(Target target)
		{
			targets.Add(target);
			return "[" + targets.Count + "] " + target.Label;
		}

		IEnumerable<string> Lines(View view)
		{
			if (!view.IsVisible)
				return Enumerable.Empty<string>();
			switch (view)
			{
				case StackLayout stack when stack.Orientation == StackOrientation.Horizontal && !stack.Children.Any(child => child is Layout):
					var parts = stack.Children.SelectMany(Lines).ToList();
					return parts.Count == 0 ? parts : new[] { string.Join("  ", parts) };
				case Layout<View> layout:
					return layout.Children.SelectMany(Lines).ToList();
				case ContentView contentView:
					return contentView.Content == null ? Enumerable.Empty<string>() : Lines(contentView.Content);
				case ScrollView scroll:
					return Lines(scroll.Content);
				case ListView list:
					return Rows(list);
				case Label label when string.IsNullOrEmpty(label.Text):
					return Enumerable.Empty<string>();
				case Label label:
					var tap = label.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
					return new[] { tap == null ? label.Text : Number(new Target { Label = label.Text, Tap = () => tap.SendTapped(label) }) };
				case Button button:
					return new[] { Number(new Target { Label = button.Text, Tap = button.SendClicked }) };
				case Entry entry:
					if (watched.Add(entry))
						entry.FocusChangeRequested += (sender, e) => { focused = entry; e.Result = true; };
					var value = entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text;
					return new[] { Number(new Target { Label = entry.Placeholder, Set = text => { focused = entry; entry.Text = text; }, Return = entry.SendCompleted }) + ": " + value + (entry == focused ? "_" : "") };
				case Picker picker:
					// Text that is not among the items makes IndexOf return -1, which clears the
					// selection. On a device the picker offers only its listed items.
					return new[] { Number(new Target { Label = picker.Title, Set = item => picker.SelectedIndex = picker.Items.IndexOf(item) }) + ": " + picker.SelectedItem + " (" + string.Join("|", picker.Items) + ")" };
				case DatePicker date:
					return new[] { Number(new Target { Label = "date", Set = text => date.Date = DateTime.Parse(text, CultureInfo.InvariantCulture) }) + ": " + date.Date.ToString("yyyy-MM-dd") };
				case Image image:
					return new[] { "<" + Source(image.Source) + ">" };
				case ActivityIndicator spinner:
					return spinner.IsRunning ? new[] { "(loading...)" } : Enumerable.Empty<string>();
				case WebView web:
					return new[] { "web: " + (web.Source as UrlWebViewSource)?.Url };
				default:
					return Enumerable.Empty<string>();
			}
		}

		static string Source(ImageSource source)
		{
			if (source is FileImageSource file)
				return file.File;
			if (source is UriImageSource uri)
				return uri.Uri.ToString();
			return "";
		}

		IEnumerable<string> Rows(ListView list)
		{
			var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
			var lines = new List<string>();
			if (!list.IsGroupingEnabled)
			{
				for (var i = 0; i < items.Count; i++)
					lines.AddRange(Row(list, items[i], -1, i));
				return lines;
			}
			for (var g = 0; g < items.Count; g++)
			{
				var group = items.GetGroup(g);
				if (group.HeaderContent != null)
					lines.AddRange(Cell(group.HeaderContent).Select(text => "-- " + text + " --"));
				for (var i = 0; i < group.Count; i++)
					lines.AddRange(Row(list, group[i], g, i));
			}
			return lines;
		}

		IEnumerable<string> Row(ListView list, Cell cell, int group, int index)
		{
			var tap = new Target { Tap = () => { if (group < 0) list.NotifyRowTapped(index, cell); else list.NotifyRowTapped(group, index, cell); } };
			targets.Add(tap);
			var number = targets.Count;
			var lines = Cell(cell).ToList();
			tap.Label = string.Join(" ", lines);
			return lines.Select((text, i) => (i == 0 ? "[" + number + "] " : "    ") + text);
		}

		IEnumerable<string> Cell(Cell cell)
		{
			switch (cell)
			{
				case ViewCell viewCell:
					return Lines(viewCell.View).ToList();
				case TextCell textCell:
					return new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t));
				default:
					return Enumerable.Empty<string>();
			}
		}
	}
}
