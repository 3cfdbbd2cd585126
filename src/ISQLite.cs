/*
 * Callers get a SQLiteConnection through this interface instead of creating one directly.
 */
using SQLite;

namespace communityhealth
{
    public interface ISQLite
    {
        SQLiteConnection GetConnection();
    }
}
