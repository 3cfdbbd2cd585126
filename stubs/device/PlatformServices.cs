// The phone stand-in's part of the Xamarin.Forms platform: the main-thread loop and the device services.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DeviceStandIn
{
	/// <summary>
	/// The UI thread's queue; it also counts the app's async void calls still running.
	/// </summary>
	class MainLoop : SynchronizationContext
	{
		readonly BlockingCollection<(SendOrPostCallback, object)> queue = new();
		int running;

		public int ThreadId { get; } = Environment.CurrentManagedThreadId;
		public bool Busy => Volatile.Read(ref running) > 0;

		public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));
		public override void Send(SendOrPostCallback d, object state) => d(state);
		public override void OperationStarted() => Interlocked.Increment(ref running);
		public override void OperationCompleted() => Interlocked.Decrement(ref running);

		public bool RunOne(int waitMilliseconds)
		{
			if (!queue.TryTake(out var work, waitMilliseconds))
				return false;
			work.Item1(work.Item2);
			return true;
		}
	}

	class PlatformServices : IPlatformServices
	{
		readonly MainLoop loop;
		readonly Action<Uri> openUri;

		public PlatformServices(MainLoop loop, Action<Uri> openUri)
		{
			this.loop = loop;
			this.openUri = openUri;
		}

		public bool IsInvokeRequired => Environment.CurrentManagedThreadId != loop.ThreadId;
		/// <summary>
		/// This stub always gives Light, whereas a real device reports the theme the user has
		/// chosen.
		/// </summary>
		public OSAppTheme RequestedTheme => OSAppTheme.Light;
		public string RuntimePlatform => Device.Android;

		public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);
		public Ticker CreateTicker() => new IdleTicker();
		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
		public string GetHash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input)));
		public string GetMD5Hash(string input) => GetHash(input);
		/// <summary>
		/// Every named size gives 14 here, whereas the Android platform returns a size that depends
		/// on the NamedSize asked for.
		/// </summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
		public Color GetNamedColor(string name) => Color.Default;
		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
		public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
		public void OpenUriAction(Uri uri) => openUri(uri);
		public void QuitApplication() => Environment.Exit(0);
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => loop.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
		}

		class IdleTicker : Ticker
		{
			/// <summary>
			/// Both hooks are empty, so this ticker never fires and ticker-driven animations never
			/// advance, unlike a platform ticker, which calls back on each frame while enabled.
			/// </summary>
			protected override void EnableTimer() { }
			protected override void DisableTimer() { }
		}
	}

	/// <summary>
	/// The app's own file store, a folder under the system's temporary folder.
	/// </summary>
	class AppStore : IIsolatedStorageFile
	{
		static readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "communityhealth-store")).FullName;

		static string Full(string path) => Path.Combine(root, path);

		public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
		public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
		public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
	}

	class SystemResources : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources() => new ResourceDictionary();
	}
}
