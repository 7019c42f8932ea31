using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Startup;

// Vérifie tôt les assemblies critiques qui, si absentes/mal déployées, provoquent une
// FileNotFoundException peu explicite (A-AVA-141).
// Émet un diagnostic explicite (nom exact de l'assembly) dans le journal au lieu d'une
// exception incompréhensible. Aucune dépendance UI.
internal static class AssemblyPreflight
{
    // Assemblies dont l'absence empêche le fonctionnement de l'application.
    // Mettre à jour cette liste si on rajoute un appel direct à une autre lib non déployée automatiquement.
    private static readonly string[] CriticalAssemblies = new[]
    {
        "System.Runtime.Caching",
        "HtmlAgilityPack",
    };


    /// <summary>
    /// Tries every name before reporting, so a single message lists all missing assemblies together
    /// with their exception type.
    /// </summary>
    public static void VerifyCriticalAssemblies()
    {
        try
        {
            var missing = new List<string>();
            foreach (var name in CriticalAssemblies)
            {
                try
                {
                    // Loads by simple name with no version, so any deployed version passes. A
                    // successful load keeps the assembly loaded in the process.
                    Assembly.Load(new AssemblyName(name));
                }
                catch (Exception ex)
                {
                    missing.Add($"{name} ({ex.GetType().Name}: {ex.Message})");
                }
            }

            if (missing.Count == 0)
            {
                PlayerErrorHelper.WriteLogInfo("[PREFLIGHT] assemblies critiques présentes : " + string.Join(", ", CriticalAssemblies));
                return;
            }

            var msg = "Déploiement incomplet — assemblies manquantes : " + string.Join(" | ", missing);
            // The exception is only logged and sent, never thrown, so startup continues.
            var ex2 = new FileNotFoundException(msg);
            PlayerErrorHelper.WriteLogError(ex2, "[PREFLIGHT] DÉPLOIEMENT INCOMPLET (A-AVA-141)");
            PlayerErrorHelper.SendError(ex2, "[PREFLIGHT] Redéployer la borne — package incomplet (A-AVA-141)");
        }
        catch (Exception ex)
        {
            // Préflight ne doit JAMAIS planter le démarrage de l'appli: on swallow tout.
            try { PlayerErrorHelper.WriteLogInfo("[PREFLIGHT] auto-échec ignoré: " + ex.Message); } catch { }
        }
    }
}
