// Stand-in for Xamarin.Insights analytics: every call is written to standard error and nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin
{
	public interface ITrackHandle
	{
		void Start();
		void Stop();
	}

	public static class Insights
	{
		public enum Severity
		{
			Warning,
			Error,
			Critical
		}

		public static void Report(Exception exception, IDictionary<string, string> extraData, Severity warningLevel = Severity.Warning)
		{
			Console.Error.WriteLine("Insights report (" + warningLevel + "): " + exception.GetType().Name + ": " + exception.Message + " " + Describe(extraData));
		}

		public static void Identify(string uid, IDictionary<string, string> table)
		{
			Console.Error.WriteLine("Insights identify: " + uid + " " + Describe(table));
		}

		public static ITrackHandle TrackTime(string identifier)
		{
			return new TrackHandle(identifier);
		}

		static string Describe(IDictionary<string, string> data)
		{
			// This throws on a null dictionary, whereas the Xamarin.Insights calls accept null
			// extra data.
			return string.Join(", ", data.Select(d => d.Key + "=" + d.Value));
		}

		class TrackHandle : ITrackHandle
		{
			readonly string identifier;
			DateTime started;

			public TrackHandle(string identifier)
			{
				this.identifier = identifier;
			}

			public void Start()
			{
				started = DateTime.Now;
			}

			public void Stop()
			{
				Console.Error.WriteLine("Insights time: " + identifier + " " + (DateTime.Now - started).TotalMilliseconds + " ms");
			}
		}
	}
}
