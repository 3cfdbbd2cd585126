/*
 * Describes a search as a tree of filter objects that have no matching logic of their own.
 * MemoryService.Search interprets OrFilter, EqualsFilter and ContainsFilter and throws on any
 * other filter type.
 */
using System.Collections.Generic;

namespace communityhealth
{
	public abstract class Filter
	{
	}

	public class OrFilter : Filter
	{
		public OrFilter(IEnumerable<Filter> filters)
		{
			// Copies the sequence, so a lazy query such as the one Search.Filter builds is run
			// once here, and later changes to the source don't reach the filter.
			Filters = new List<Filter>(filters);
		}

		public List<Filter> Filters { get; private set; }
	}

	public class AndFilter : Filter
	{
	}

	public class NotFilter : Filter
	{
	}

	public class EqualsFilter : Filter
	{
		public EqualsFilter(string propertyName, string value)
		{
			PropertyName = propertyName;
			Value = value;
		}

		public string PropertyName { get; private set; }
		public string Value { get; private set; }
	}

	public class ContainsFilter : Filter
	{
		public ContainsFilter(string propertyName, string value)
		{
			PropertyName = propertyName;
			Value = value;
		}

		public string PropertyName { get; private set; }
		public string Value { get; private set; }
	}
}
