/*
 * Finds the player's SQLite database and prepares its schema. DataSource builds and caches the
 * connection string on first read. CreateDBAsync opens a connection, switches to WAL with a busy
 * timeout, creates T_Download, removes rows that share a Path, then adds a unique index on Path.
 * DOVACUUM compacts the file. Both report failures through PlayerErrorHelper and return false
 * instead of throwing, and they add disk context from SqliteWriteDiagnostics for write-access
 * errors.
 */
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using Microsoft.Data.Sqlite;
using System;
using System.Data.Common;
using System.IO;
using System.Threading.Tasks;

namespace SyleTia.DAL;

public static class DBManagement
{
    /// <summary>
    /// Empty means not yet built. The getter fills it on first read, and assigning empty through
    /// the setter makes the next read rebuild the default.
    /// </summary>
    private static String _DataSource = String.Empty;
    public static String DataSource
    {
        get
        {
            if (String.IsNullOrEmpty(_DataSource))
            {
                var dbFilePath = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, "MBplayerDB.db");
                // Cache=Shared : les connexions concurrentes au même fichier partagent le cache.
                _DataSource = $"Data Source={dbFilePath};Cache=Shared";
            }
            return _DataSource;
        }
        set => _DataSource = value;
    }

    public static async Task<Boolean> CreateDBAsync()
    {
        // The public entry allows one read-only recovery attempt.
        return await CreateDBAsync(allowReadonlyRecovery: true);
    }

    private static async Task<Boolean> CreateDBAsync(Boolean allowReadonlyRecovery)
    {
        try
        {
            using var conn = new SqliteConnection(DataSource);
            await conn.OpenAsync().ConfigureAwait(false);

            using (var cmd = conn.CreateCommand())
            {
                // WAL mode is stored in the database file, so it persists for later connections;
                // busy_timeout lets this connection wait up to 5000 ms on a lock.
                cmd.CommandText = @"PRAGMA journal_mode=WAL; PRAGMA busy_timeout=5000;";
                await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
            }

            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS T_Download(
    [IDDownload]         INTEGER PRIMARY KEY,
    [Path]               text NULL,
    [DateDownLoadStart]  DATETIME NULL,
    [DateDownLoadFinish] DATETIME NULL,
    [Type_Files]         text NULL,
    [Type]               text NULL,
    [Statut]             text NULL,
    [Info]               text NULL,
    [Lenght]             integer NULL,
    [DateModif]          DATETIME NULL,
    [LastSizeCheck]      DATETIME NULL,
    [LastPlayed]         DATETIME NULL
)";
                await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
            }

            using (var cmd = conn.CreateCommand())
            {
                // Keeps only the highest IDDownload per Path, so IDs 3 and 9 with the same Path
                // leave only 9. This must run before the unique index is created, because that
                // creation fails while duplicates exist.
                cmd.CommandText = @"DELETE FROM T_Download WHERE IDDownload NOT IN (
    SELECT MAX(IDDownload) FROM T_Download GROUP BY Path
)";
                await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
            }

            using (var cmd = conn.CreateCommand())
            {
                // This index is what lets SQLiteDownloads.Insert use INSERT OR IGNORE to detect a
                // Path that is already stored.
                cmd.CommandText = "CREATE UNIQUE INDEX IF NOT EXISTS idx_T_Download_Path ON T_Download(Path)";
                await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
            }
            return true;
        }
        catch (Exception ex)
        {
            // Clearing read-only attributes can make a second run succeed. The recursive call
            // passes false, so recovery happens at most once.
            if (allowReadonlyRecovery && ex is SqliteException sql && SqliteWriteDiagnostics.IsWriteAccessError(sql)
                && SqliteWriteDiagnostics.TryClearReadonlyAttributes())
            {
                return await CreateDBAsync(allowReadonlyRecovery: false).ConfigureAwait(false);
            }
            var diag = ex is SqliteException sqlEx && SqliteWriteDiagnostics.IsWriteAccessError(sqlEx)
                ? " | " + SqliteWriteDiagnostics.DescribeCurrentDb() : string.Empty;
            PlayerErrorHelper.SendError("DBManagement.CreateDBAsync ERROR" + diag, ex);
            return false;
        }
    }

    public static async Task<Boolean> DOVACUUM()
    {
        try
        {
            using var conn = new SqliteConnection(DataSource);
            await conn.OpenAsync().ConfigureAwait(false);
            using var cmd = conn.CreateCommand();
            cmd.CommandText = @"VACUUM;";
            await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
            return true;
        }
        catch (Exception ex)
        {
            var diag = ex is SqliteException sqlEx && SqliteWriteDiagnostics.IsWriteAccessError(sqlEx)
                ? " | " + SqliteWriteDiagnostics.DescribeCurrentDb() : string.Empty;
            PlayerErrorHelper.SendError("DBManagement.DOVACUUM ERROR" + diag, ex);
            return false;
        }
    }
}
