/*
 * Creates SQLite connections for a path, optionally storing DateTime values as ticks.
 */
using SQLite;

namespace Evrerel.SQLite
{
    public interface ISQLiteFactory
    {
        ISQLiteConnection CreateConnection(string databasePath, bool storeDateTimeAsTicks = false);
    }
}
