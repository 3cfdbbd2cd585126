/*
 * Reports the text and property behind a completed search; each view model sets only the property
 * for its own search kind, leaving the others at their defaults.
 */
using System;

namespace communityhealth
{
	public class SearchCompletedEventArgs : EventArgs
	{
		public string SearchText { get; set; }

		public InstructorSearchProperty InstructorSearchProperty { get; set; }
		public ProgramSearchProperty ProgramSearchProperty { get; set; }
		public SessionSearchProperty SessionSearchProperty { get; set; }
		public ParticipantSearchProperty ParticipantSearchProperty { get; set; }
	}
}
