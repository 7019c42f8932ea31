/*
 * Data access for the T_Download table, mapping rows to PlayerFileDownloads. Every public call
 * runs its work inside WithRetry. WithRetry opens a fresh WAL connection through
 * CreateOpenConnectionAsync on each attempt and retries while the database is busy. On a
 * write-access error it tries once to clear read-only file attributes, then logs and returns the
 * type's default. Reads go through SelectSomeAsync with an optional WHERE fragment and parameter
 * binder. Most writes run in their own transaction, and all store dates as text in DBdateformat.
 * Insert depends on the unique Path index that DBManagement.CreateDBAsync creates.
 */
using Microsoft.Extensions.Configuration;
using LorsaRo.DTO.Player;
using LorsaRo.Extensions;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Threading.Tasks;

namespace SyleTia.DAL;

public static class SQLiteDownloads
{
    /// <summary>
    /// Dates are written as text in this format, so DateTime.MinValue is stored as a real date
    /// string rather than NULL, and it reads back as that value instead of taking the NULL branch.
    /// </summary>
    private const string DBdateformat = "yyyy-MM-dd HH:mm:ss";

    // Base occupée (code 5) : nouvelles tentatives avec un délai doublé à chaque fois.
    // Échec d'écriture (ReadOnly / CantOpen / Full) : une seule guérison des attributs ReadOnly
    // au premier essai, sinon le contexte est consigné et la valeur par défaut est renvoyée.
    private static async Task<T> WithRetry<T>(Func<Task<T>> action)
    {
        // Busy errors on attempts 0 to 3 wait 100, 200, 400 and then 800 ms. A busy error on the
        // fifth attempt is not caught by this filter and propagates to the caller.
        int delay = 100;
        for (var i = 0; i < 5; i++)
        {
            try
            {
                return await action().ConfigureAwait(false);
            }
            catch (SqliteException ex) when (ex.SqliteErrorCode == 5 && i < 4) // Busy
            {
                await Task.Delay(delay).ConfigureAwait(false);
                delay *= 2;
            }
            catch (SqliteException ex) when (SqliteWriteDiagnostics.IsWriteAccessError(ex))
            {
                // Attribute clearing is tried only on the first attempt. If it clears nothing, or
                // the error comes back later, the context is logged (once per code and path, by
                // SqliteWriteDiagnostics) and default is returned: 0 for the int methods, null for
                // lists.
                if (i == 0 && SqliteWriteDiagnostics.TryClearReadonlyAttributes())
                {
                    continue; // la guérison rend une seconde tentative utile
                }
                SqliteWriteDiagnostics.LogWriteFailureContext(ex, "SQLiteDownloads.WithRetry");
                return default!;
            }
        }
        return await action().ConfigureAwait(false);
    }

    public static async Task<SqliteConnection> CreateOpenConnectionAsync()
    {
        var conn = new SqliteConnection(DBManagement.DataSource);
        await conn.OpenAsync().ConfigureAwait(false);
        using var pragma = conn.CreateCommand();
        pragma.CommandText = "PRAGMA journal_mode=WAL; PRAGMA busy_timeout=5000;";
        pragma.ExecuteNonQuery();
        return conn;
    }

    public static Task<List<PlayerFileDownloads>> SelectAllAsync()
    {
        return SelectSomeAsync(null, null);
    }

    public static Task<List<PlayerFileDownloads>> GetbyFilePathAsync(String path)
    {
        // The path is normalised with ReplacDoubleBackbySingle before matching, as in
        // UpdateLastPlayed, UpdateLastSizeCheck and DeleteByPathAsync.
        return SelectSomeAsync("Path = @p", cmd => cmd.Parameters.AddWithValue("@p", path.ReplacDoubleBackbySingle()));
    }

    public static Task<List<PlayerFileDownloads>> GetbyDownloadStatusAsync(String statut)
    {
        return SelectSomeAsync("Statut = @s", cmd => cmd.Parameters.AddWithValue("@s", statut));
    }

    /// <summary>
    /// where is appended verbatim after WHERE. Values enter only through bind, which runs after the
    /// command is built and before it executes.
    /// </summary>
    private static async Task<List<PlayerFileDownloads>> SelectSomeAsync(String? where, Action<SqliteCommand>? bind)
    {
        // WithRetry yields null when it gives up on a write-access error, and the coalesce at the
        // end turns that into an empty list.
        return await WithRetry(async () =>
        {
            var list = new List<PlayerFileDownloads>();
            var sql = "SELECT * FROM T_Download";
            if (!string.IsNullOrWhiteSpace(where))
            {
                sql += " WHERE " + where;
            }
            using var conn = await CreateOpenConnectionAsync().ConfigureAwait(false);
            using var cmd = new SqliteCommand(sql, conn);
            bind?.Invoke(cmd);
            using var rdr = await cmd.ExecuteReaderAsync().ConfigureAwait(false);
            while (await rdr.ReadAsync().ConfigureAwait(false))
            {
                list.Add(ReadDownload(rdr));
            }
            return list;
        }).ConfigureAwait(false) ?? new List<PlayerFileDownloads>();
    }

    private static PlayerFileDownloads ReadDownload(DbDataReader rdr)
    {
        // NULL columns map to empty strings, 0 or DateTime.MinValue, and a blank Path gives the
        // FileName N/A.
        var path = rdr["Path"] as string ?? String.Empty;
        return new PlayerFileDownloads
        {
            IDDownload = Convert.ToInt32(rdr["IDDownload"]),
            SPath = path,
            FileName = !string.IsNullOrWhiteSpace(path) ? Path.GetFileName(path) : "N/A",
            DateDownLoadStart = rdr["DateDownLoadStart"] != DBNull.Value ? Convert.ToDateTime(rdr["DateDownLoadStart"]) : DateTime.MinValue,
            DateDownLoadFinish = rdr["DateDownLoadFinish"] != DBNull.Value ? Convert.ToDateTime(rdr["DateDownLoadFinish"]) : DateTime.MinValue,
            Type_Files = rdr["Type_Files"] as string ?? String.Empty,
            SType = rdr["Type"] as string ?? String.Empty,
            Statut = rdr["Statut"] as string ?? String.Empty,
            Info = rdr["Info"] as string ?? String.Empty,
            Lenght = rdr["Lenght"] != DBNull.Value ? Convert.ToInt32(rdr["Lenght"]) : 0,
            DateModif = rdr["DateModif"] != DBNull.Value ? Convert.ToDateTime(rdr["DateModif"]) : DateTime.MinValue,
            LastSizeCheck = rdr["LastSizeCheck"] != DBNull.Value ? Convert.ToDateTime(rdr["LastSizeCheck"]) : DateTime.MinValue,
            LastPlayed = rdr["LastPlayed"] != DBNull.Value ? Convert.ToDateTime(rdr["LastPlayed"]) : DateTime.MinValue
        };
    }

    public static Task<int> Update(PlayerFileDownloads item)
    {
        return WithRetry(async () =>
        {
            // A positive IDDownload selects the row by key; otherwise the row is matched by Path,
            // so an item with IDDownload 0 updates whichever row has its SPath. LastPlayed is not
            // in the SET list, so only UpdateLastPlayed changes it.
            var sql = @"UPDATE T_Download SET
                                  Path=@p,
                                  DateDownLoadStart=@d1,
                                  DateDownLoadFinish=@d2,
                                  Type_Files=@tf,
                                  Type=@t,
                                  Statut=@s,
                                  Info=@i,
                                  Lenght=@len,
                                  DateModif=@dm,
                                  LastSizeCheck=@ls
                               WHERE " + (item.IDDownload > 0 ? "IDDownload=@id" : "Path=@p");

            using var conn = await CreateOpenConnectionAsync().ConfigureAwait(false);
            using var tr = conn.BeginTransaction();
            using var cmd = new SqliteCommand(sql, conn, tr);
            cmd.Parameters.AddWithValue("@p", item.SPath);
            cmd.Parameters.AddWithValue("@d1", item.DateDownLoadStart.ToString(DBdateformat));
            cmd.Parameters.AddWithValue("@d2", item.DateDownLoadFinish.ToString(DBdateformat));
            cmd.Parameters.AddWithValue("@tf", item.Type_Files ?? String.Empty);
            cmd.Parameters.AddWithValue("@t", item.SType ?? String.Empty);
            cmd.Parameters.AddWithValue("@s", item.Statut ?? String.Empty);
            cmd.Parameters.AddWithValue("@i", item.Info ?? String.Empty);
            cmd.Parameters.AddWithValue("@len", item.Lenght);
            cmd.Parameters.AddWithValue("@dm", item.DateModif.ToString(DBdateformat));
            cmd.Parameters.AddWithValue("@ls", item.LastSizeCheck.ToString(DBdateformat));
            if (item.IDDownload > 0)
            {
                cmd.Parameters.AddWithValue("@id", item.IDDownload);
            }
            // Returns the affected row count, which is 0 when nothing matched.
            var r = await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
            tr.Commit();
            return r;
        });
    }

    public static Task<int> UpdateLastPlayed(String path)
    {
        return WithRetry(async () =>
        {
            const string sql = "UPDATE T_Download SET LastPlayed=@dt WHERE Path=@p";

            using var conn = await CreateOpenConnectionAsync().ConfigureAwait(false);
            using var tr = conn.BeginTransaction();
            using var cmd = new SqliteCommand(sql, conn, tr);
            // Uses local time, written in the same text format as every other date column.
            cmd.Parameters.AddWithValue("@dt", DateTime.Now.ToString(DBdateformat));
            cmd.Parameters.AddWithValue("@p", path.ReplacDoubleBackbySingle());
            var r = await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
            tr.Commit();
            return r;
        });
    }

    public static Task<int> UpdateLastSizeCheck(String path)
    {
        return WithRetry(async () =>
        {
            const string sql = "UPDATE T_Download SET LastSizeCheck=@dt WHERE Path=@p";

            using var conn = await CreateOpenConnectionAsync().ConfigureAwait(false);
            using var tr = conn.BeginTransaction();
            using var cmd = new SqliteCommand(sql, conn, tr);
            cmd.Parameters.AddWithValue("@dt", DateTime.Now.ToString(DBdateformat));
            cmd.Parameters.AddWithValue("@p", path.ReplacDoubleBackbySingle());
            var r = await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
            tr.Commit();
            return r;
        });
    }

    public static Task<int> Insert(PlayerFileDownloads item)
    {
        return WithRetry(async () =>
        {
            using var conn = await CreateOpenConnectionAsync().ConfigureAwait(false);
            using var tr = conn.BeginTransaction();
            // OR IGNORE turns a duplicate Path, rejected by the unique index, into a no-op. The
            // CASE then yields the new rowid only when a row was actually inserted.
            const string sql = @"INSERT OR IGNORE INTO T_Download
                                       (Path,DateDownLoadStart,DateDownLoadFinish,Type_Files,Type,Statut,Info,Lenght,DateModif,LastSizeCheck)
                                       VALUES (@p,@d1,@d2,@tf,@t,@s,@i,@len,@dm,@ls);
                                     SELECT CASE WHEN changes() > 0 THEN last_insert_rowid() ELSE 0 END;";
            using var cmd = new SqliteCommand(sql, conn, tr);
            cmd.Parameters.AddWithValue("@p", item.SPath);
            cmd.Parameters.AddWithValue("@d1", item.DateDownLoadStart.ToString(DBdateformat));
            cmd.Parameters.AddWithValue("@d2", item.DateDownLoadFinish.ToString(DBdateformat));
            cmd.Parameters.AddWithValue("@tf", item.Type_Files ?? String.Empty);
            cmd.Parameters.AddWithValue("@t", item.SType ?? String.Empty);
            cmd.Parameters.AddWithValue("@s", item.Statut ?? String.Empty);
            cmd.Parameters.AddWithValue("@i", item.Info ?? String.Empty);
            cmd.Parameters.AddWithValue("@len", item.Lenght);
            cmd.Parameters.AddWithValue("@dm", item.DateModif.ToString(DBdateformat));
            cmd.Parameters.AddWithValue("@ls", item.LastSizeCheck.ToString(DBdateformat));
            var r = await cmd.ExecuteScalarAsync().ConfigureAwait(false);
            // The scalar is 0 when the insert was ignored (changes() is 0). That is
            // what triggers the lookup below.
            var id64 = (long)(r ?? 0L);

            // INSERT OR IGNORE : si la tâche existe déjà (Path UNIQUE), on récupère l'IDDownload existant
            if (id64 == 0)
            {
                // Looks up the existing row's key by the same Path, so a second Insert for a path
                // already stored returns that row's IDDownload instead of 0.
                using var selCmd = new SqliteCommand("SELECT IDDownload FROM T_Download WHERE Path=@p", conn, tr);
                selCmd.Parameters.AddWithValue("@p", item.SPath);
                var selResult = await selCmd.ExecuteScalarAsync().ConfigureAwait(false);
                if (selResult != null && selResult != DBNull.Value)
                {
                    id64 = Convert.ToInt64(selResult);
                }
            }
            tr.Commit();
            // Returns 0 only if nothing was inserted and no row with that Path was found.
            return (int)id64;
        });
    }

    public static Task<int> DeleteByIdAsync(int itemID)
    {
        return WithRetry(async () =>
        {
            using var conn = await CreateOpenConnectionAsync().ConfigureAwait(false);
            using var tr = conn.BeginTransaction();
            using var cmd = new SqliteCommand("DELETE FROM T_Download WHERE IDDownload=@id", conn, tr);
            cmd.Parameters.AddWithValue("@id", itemID);
            var r = await cmd.ExecuteNonQueryAsync().ConfigureAwait(false);
            tr.Commit();
            return r;
        });
    }

    public static Task<int> DeleteByPathAsync(String path)
    {
        return WithRetry(async () =>
        {
            using var conn = await CreateOpenConnectionAsync().ConfigureAwait(false);
            // There is no transaction here: the exact delete and the fallback run as separate
            // autocommit statements.
            using var cmdExact = new SqliteCommand("DELETE FROM T_Download WHERE Path=@p", conn);
            cmdExact.Parameters.AddWithValue("@p", path.ReplacDoubleBackbySingle());
            var r = await cmdExact.ExecuteNonQueryAsync().ConfigureAwait(false);
            // A match by exact path ends here. The wider delete below runs only when nothing
            // matched.
            if (r > 0)
            {
                return r;
            }

            var webRoot = Path.Combine(AppContextParams.MBLocalResourcesFolder, "Webcontent");
            // Removes every row whose Path contains the Webcontent folder under
            // MBLocalResourcesFolder as a substring, whatever path was requested.
            using var cmdFallback = new SqliteCommand(
                "DELETE FROM T_Download WHERE Path LIKE '%' || @ptn || '%'",
                conn);
            cmdFallback.Parameters.AddWithValue("@ptn", webRoot);
            return await cmdFallback.ExecuteNonQueryAsync().ConfigureAwait(false);
        });
    }
}
