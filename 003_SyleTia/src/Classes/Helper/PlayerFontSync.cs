using System.Threading.Tasks;
using LorveRia.Fonts;

namespace SyleTia.Classes.Helper;

/// <summary>
/// Synchronisation des polices : le cœur est
/// <see cref="LorveRia.Fonts.FontSyncService"/> ;
/// ce helper ne fait que le câblage propre au player (serveur, compte, chemin local, journaux).
/// </summary>
internal static class PlayerFontSync
{
    /// <summary>Un cycle de synchronisation ; rend le résultat du service de synchronisation.</summary>
    internal static Task<int> SyncAsync()
        => FontSyncService.SyncAsync(new FontSyncService.FontSyncOptions
        {
            ServerRoot = AppContextParams.ServerRoot,
            IDCompte = AppContextParams.IDCompte,
            LocalConfigDataRoot = PlayerFontLoader.LocalConfigDataRoot(),
            LogInfo = PlayerErrorHelper.WriteLogInfo,
            LogError = (msg, ex) => PlayerErrorHelper.WriteLogError(msg, ex),
        });
}
