/*
 * Keeps one UserProfile row in SQLite over a supplied connection, creating its table on
 * construction; reads and saves share a static lock across all instances.
 */
using System;
using System.Linq;
using SQLite;

namespace communityhealth
{
	public class communityhealthDatabase
	{
		private SQLiteConnection database;
		static object locker = new object();

		public communityhealthDatabase(SQLiteConnection conn)
		{
			database = conn;
			database.CreateTable<UserProfile>(CreateFlags.None);
		}

		public bool HasUserProfile()
		{
			lock (locker)
			{
				var count = database.Table<UserProfile>().Select(i => i).Count();
				// Exactly one row yields true; zero or several rows yield false.
				return count == 1 ? true : false;
			}
		}

		public UserProfile GetUserProfile()
		{
			lock (locker)
			{
				var userProfile = database.Table<UserProfile>().Select(i => i).FirstOrDefault();
				return userProfile;
			}
		}

		public int SaveUserProfile(UserProfile profile)
		{
			lock (locker) 
			{
				// Deleting first leaves the new profile as the only row.
				ClearProfile ();
				return database.Insert(profile);
			}
		}

		public void ClearProfile()
		{
			database.DeleteAll<UserProfile>();
		}
	}
}
