/*
 * A plain data shape with a numeric id, a title and details.
 */
namespace communityhealth
{
	public class BaseModel
	{
		public int Id { get; set; }
		public string Title { get; set; }
		public string Details { get; set; }
	}
}
