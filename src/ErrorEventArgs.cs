/*
 * Carries the exception from a failed search to Error event handlers.
 */
using System;

namespace communityhealth
{
	public class ErrorEventArgs : EventArgs
	{
		public ErrorEventArgs(Exception exception)
		{
			this.Exception = exception;
		}
		public Exception Exception { get; set; }
	}
}
