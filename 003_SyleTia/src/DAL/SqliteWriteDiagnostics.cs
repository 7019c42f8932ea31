using Microsoft.Data.Sqlite;
using SyleTia.Classes.Helper;
using System.Collections.Concurrent;
using System.IO;

namespace SyleTia.DAL;

/// <summary>
/// A-AVA-132 — [SqliteReadOnlyError] diagnostic des échecs d'écriture SQLite (code SQLite 8
/// ReadOnly / 14 CantOpen / 13 Full) : contexte disque précis consigné dans le journal
/// + guérison automatique quand l'écriture a échoué sur des attributs ReadOnly.
/// </summary>
internal static class SqliteWriteDiagnostics
{
	/// <summary>
	/// Holds code|path keys already logged. Each pair is written to the log only once per process
	/// run.
	/// </summary>
	private static readonly ConcurrentDictionary<string, byte> _seen = new();

	internal static bool IsWriteAccessError(SqliteException ex)
	{
		// 8 is ReadOnly, 14 is CantOpen and 13 is Full. A null exception counts as no match.
		return ex != null && (ex.SqliteErrorCode == 8 || ex.SqliteErrorCode == 14 || ex.SqliteErrorCode == 13);
	}

	internal static void LogWriteFailureContext(SqliteException ex, string callSite)
	{
		// Logging must never throw into the retry path, so any failure here is swallowed.
		try
		{
			var dbPath = ExtractDbPath(DBManagement.DataSource);
			var endpoint = ex.SqliteErrorCode + "|" + (dbPath ?? "?");
			if (!_seen.TryAdd(endpoint, 0))
			{
				return;
			}
			PlayerErrorHelper.WriteLogError(
				"[A-AVA-132] Échec écriture SQLite (" + callSite + ") code="
				+ ex.SqliteErrorCode + " ext=" + ex.SqliteExtendedErrorCode + " — " + Describe(dbPath), ex);
		}
		catch
		{
		}
	}

	internal static string DescribeCurrentDb()
	{
		return Describe(ExtractDbPath(DBManagement.DataSource));
	}

	/// <summary>
	/// A-AVA-132 guérison — retire l'attribut ReadOnly du MBplayerDB.db et de ses fichiers
	/// -wal/-shm s'ils bloquent l'écriture. Ciblé (ces 3 fichiers-là, pas de recopie de ressources).
	/// Retourne true si un attribut a été retiré (→ le retry peut réussir).
	/// </summary>
	internal static bool TryClearReadonlyAttributes()
	{
		var cleared = false;
		try
		{
			var dbPath = ExtractDbPath(DBManagement.DataSource);
			if (string.IsNullOrEmpty(dbPath))
			{
				return false;
			}
			// Each file is handled on its own, so an error on one does not stop the others.
			// Missing files are skipped.
			foreach (var candidate in new[] { dbPath, dbPath + "-wal", dbPath + "-shm" })
			{
				try
				{
					if (!File.Exists(candidate))
					{
						continue;
					}
					var attributes = File.GetAttributes(candidate);
					if ((attributes & FileAttributes.ReadOnly) != 0)
					{
						File.SetAttributes(candidate, attributes & ~FileAttributes.ReadOnly);
						cleared = true;
					}
				}
				catch
				{
				}
			}
			if (cleared)
			{
				PlayerErrorHelper.WriteLogInfo("[A-AVA-132] attribut ReadOnly retiré des fichiers SQLite — nouvelle tentative d'écriture");
			}
		}
		catch
		{
		}
		// True only if at least one ReadOnly attribute was removed. That is the only case where
		// callers retry.
		return cleared;
	}

	/// <summary>
	/// Returns null for an empty or unparsable connection string.
	/// </summary>
	private static string? ExtractDbPath(string connString)
	{
		if (string.IsNullOrEmpty(connString))
		{
			return null;
		}
		try
		{
			return new SqliteConnectionStringBuilder(connString).DataSource;
		}
		catch
		{
			return null;
		}
	}

	private static string Describe(string? path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return "chemin DB introuvable dans la connection string";
		}
		return PathAccessProbe.Describe(path)
			+ " walReadonly=" + SidecarReadonly(path + "-wal")
			+ " shmReadonly=" + SidecarReadonly(path + "-shm");
	}

	/// <summary>
	/// Yields True or False, "absent" when the file does not exist, or "?" when its attributes
	/// cannot be read.
	/// </summary>
	private static string SidecarReadonly(string sidecar)
	{
		try
		{
			if (!File.Exists(sidecar))
			{
				return "absent";
			}
			return ((new FileInfo(sidecar).Attributes & FileAttributes.ReadOnly) != 0).ToString();
		}
		catch
		{
			return "?";
		}
	}
}
