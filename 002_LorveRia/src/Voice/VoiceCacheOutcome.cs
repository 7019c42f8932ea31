using System;

namespace LorveRia.Voice
{
    /// <summary>
    ///     Résultat typé d'une demande de pré-synthèse vocale (`IVoiceServer.TryPreSynthesizeAsync`).
    ///     <para/>
    ///     **Backlog P-05** : remplace le paramètre `bool cacheOnlyIfNotExists` et la valeur de retour
    ///     implicite `Task / null` du service voix, et unifie les 7 chemins de "non-pré-synthèse" qui
    ///     existaient depuis l'extraction du legacy. L'implémentation `SoundPiperVoiceServer` lancera
    ///     une `InvalidOperationException("Outcome: ...no prior condition met")` si un code tente de
    ///     synchroniser `outcome → return Task.CompletedTask` sans avoir bien vérifié la priorité
    ///     cache-en-avance / throttle / pause.
    /// </summary>
    public enum VoiceCacheOutcome
    {
        /// <summary>
        ///     Throttle global : moins de `PRE_CACHE_MESSAGE_DELAY_MS` (10s) écoulées depuis la
        ///     dernière pré-synthèse. Aucun appel à `IVoiceLibre.IsCachedMessage` n'est fait
        ///     (résout C-A10).
        /// </summary>
        Throttled,

        /// <summary>
        ///     `_stopSpeaking == false` : lecture vocale en cours, pré-synthèse différée pour
        ///     libérer le thread d'appel (résout C-A2).
        /// </summary>
        Deferred,

        /// <summary>
        ///     `IVoiceLibre.IsCachedMessage(message) == -1` : statut cache inconnu, on ne peut pas
        ///     décider quoi faire (résout C-A3, C-A4).
        /// </summary>
        Unknown,

        /// <summary>
        ///     `IsCachedMessage(message) == 0` ET `cacheOnlyIfNotExists == true` : skip silencieux
        ///     (cache déjà stale + flag d'invalidation différée). Résout C-A9.
        /// </summary>
        Unchanged,

        /// <summary>
        ///     `IsCachedMessage(message) == 0` ET `cacheOnlyIfNotExists == false` : adoptée pour
        ///     pré-synthèse immédiate (cache absent ou stale).
        /// </summary>
        Adopted,

        /// <summary>
        ///     `IsCachedMessage(message) != 0` ET `cacheOnlyIfNotExists == true` : cache déjà à
        ///     jour, on retourne sans rien faire (économie de CPU).
        /// </summary>
        Purged,
    }
}
