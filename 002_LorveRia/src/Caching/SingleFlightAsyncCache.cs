using System.Collections.Concurrent;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace LorveRia.Caching
{
    /// <summary>
    ///     Cache asynchrone thread-safe à **single-flight** : un `lambda` n'est exécuté **qu'une seule
    ///     fois** par clé, quelles que soient les poses en course ou le nombre d'appelants.
    ///     <remarks>
    ///     Mise en œuvre typique de la déduplication des lectures : plusieurs consommateurs demandent la
    ///     même ressource (state/config/menu/...) ; plutôt que de produire une erreur ou de multiplier les
    ///     aller-retours, on partage la même `Task` pendante.
    ///     <para/>
    ///     Comportement :
    ///     - `GetOrLoadAsync(key)` est **idempotent** en cours de route : la première requête exécute le
    ///     `loader`, les requêtes suivantes attendent le même résultat (ou la même exception).
    ///     - En cas d'exception, l'entrée est **évincée** : la prochaine requête relance un nouvel essai.
    ///     - `Invalidate(key)` permet de forcer un rechargement.
    ///     <para/>
    ///     Thread-safety :
    ///     Toutes les opérations passent par <see cref="ConcurrentDictionary{TKey,TValue}" />, et le slot est dû à
    ///     <see cref="Lazy{T}" /> (mode `ExecutionAndPublication`) pour garantir qu'un seul thread exécute
    ///     le `factory` même si plusieurs entrent en concurrence sur `GetOrAdd`.
    ///     </remarks>
    ///     <para/>
    ///     <b>Cycle de vie</b> : le cache est alloué à la demande et
    ///     vit tout le temps dont on le garde une référence. Le créateur est responsable de
    ///     l'appeler périodiquement via <see cref="Invalidate(TKey)" /> ou <see cref="Clear" />
    ///     pour ne pas accumuler des entrées indéfiniment en cas de longue session. Le mode
    ///     <see cref="LazyThreadSafetyMode.ExecutionAndPublication" /> n'est pas tributaire d'un
    ///     lock applicatif au niveau du cache, donc <c>Clear()</c> est libre et thread-safe en
    ///     cours de requête (les tâches en attente continuent leur attente, mais le slot n'est
    ///     plus accessible — la prochaine requête relance un nouveau cycle).
    /// </summary>
    /// <typeparam name="TKey">Type de clé du cache.</typeparam>
    /// <typeparam name="TValue">Type de valeur retournée par le loader.</typeparam>
    public sealed class SingleFlightAsyncCache<TKey, TValue>
    {
        private readonly ConcurrentDictionary<TKey, Lazy<Task<TValue>>> _entries;
        private readonly Func<TKey, Task<TValue>> _loader;

        /// <summary>
        ///     Crée un cache adossé à `loader` (une seule exécution par clé, single-flight).
        ///     Le `comparer` peut être fourni pour surcharger `EqualityComparer{TKey}.Default`
        ///     (ex. clés string insensibles à la casse).
        /// </summary>
        /// <param name="loader">Fonction asynchrone de chargement de la valeur pour une clé.</param>
        /// <param name="comparer">Comparateur d'égalité optionnel pour les clés (null = comparateur par défaut).</param>
        /// <exception cref="ArgumentNullException">Levée si `loader` est null.</exception>
        public SingleFlightAsyncCache(Func<TKey, Task<TValue>> loader, IEqualityComparer<TKey>? comparer = null)
        {
            // Checked here so a null loader fails at construction rather than on the first lookup.
            _loader = loader ?? throw new ArgumentNullException(nameof(loader));
            // A null comparer keeps the default key equality; keys that the comparer treats as
            // equal share one load.
            _entries = comparer == null
                ? new ConcurrentDictionary<TKey, Lazy<Task<TValue>>>()
                : new ConcurrentDictionary<TKey, Lazy<Task<TValue>>>(comparer);
        }

        /// <summary>
        ///     Nombre d'entrées actuellement tenues en cache.
        /// </summary>
        public int Count => _entries.Count;

        /// <summary>
        ///     Récupère la valeur associée à `key`. La première fois, le `loader` est exécuté ;
        ///     les appels suivants (même concurrents) attendent la même tâche pendante.
        ///     <para/>
        ///     En cas d'exception levée par le `loader`, l'entrée est évincée afin que la
        ///     prochaine requête relance un nouvel essai.
        /// </summary>
        /// <param name="key">Clé de chargement.</param>
        /// <returns>Tâche complétée par la valeur (ou faillie avec l'exception du loader).</returns>
        public Task<TValue> GetOrLoadAsync(TKey key)
        {
            // The value is the Lazy, not the Task: GetOrAdd may run its factory on several racing
            // threads, but only the stored Lazy wins, and only its Value starts the loader, so the
            // loader runs once per entry. Passing this as state keeps the lambda static and
            // allocation-free.
            var lazy = _entries.GetOrAdd(key, static (k, state) =>
                new Lazy<Task<TValue>>(() => state._loader(k), LazyThreadSafetyMode.ExecutionAndPublication),
                this);

            // `Lazy.Value` peut lever si la factory lève (cas où `lazy.Value` est levée,
            // NE PAS confondre avec la tâche faillie qui peut être retournée telle quelle).
            // On capture via try/catch pour évincer l'entrée AVANT de re-throw.
            Task<TValue> task;
            try
            {
                task = lazy.Value;
            }
            catch
            {
                // A synchronous throw from the loader is cached by Lazy in this mode, so without
                // eviction every later caller would get the same exception.
                RemoveIfSame(key, lazy);
                throw;
            }

            // Tâche faillie (exception async) : on évince l'entrée sans bloquer le retour.
            return AwaitAndEvictOnFaultAsync(key, lazy, task);
        }

        /// <summary>
        /// Each caller gets its own wrapper, so every awaiter of a faulted load tries the eviction;
        /// the repeat removals are harmless no-ops.
        /// </summary>
        private async Task<TValue> AwaitAndEvictOnFaultAsync(TKey key, Lazy<Task<TValue>> lazy, Task<TValue> task)
        {
            try
            {
                return await task.ConfigureAwait(false);
            }
            catch
            {
                // Evicts only the Lazy this call observed, so a failed load is retried on the next
                // request without touching an entry that Invalidate or Clear already replaced with
                // a fresh one.
                RemoveIfSame(key, lazy);
                throw;
            }
        }

        /// <summary>
        ///     Supprime la valeur en cache pour `key`. La prochaine requête relance le `loader`.
        /// </summary>
        /// <param name="key">Clé à invalider.</param>
        public void Invalidate(TKey key)
        {
            // Callers already awaiting the removed Task still receive its result; the next call
            // with this key starts a new load, which may overlap the old one.
            _entries.TryRemove(key, out _);
        }

        /// <summary>
        ///     Vide entièrement le cache. Les requêtes en cours (déjà attendues) restent valides ;
        ///     la prochaine requête relance le `loader`.
        /// </summary>
        public void Clear()
        {
            // Pending loads are not cancelled; their later failures find no matching entry and
            // evict nothing.
            _entries.Clear();
        }

        /// <summary>
        /// Compare-and-remove on key plus Lazy reference; a plain TryRemove(key) could drop a
        /// newer, healthy load started after an invalidation.
        /// </summary>
        private void RemoveIfSame(TKey key, Lazy<Task<TValue>> expected)
        {
            // `ICollection{KeyValuePair}.Remove` valide la paire (clé + valeur) en même temps,
            // évitant de supprimer une entrée qui aurait été remplacée par une exécution concurrente.
            ((ICollection<KeyValuePair<TKey, Lazy<Task<TValue>>>>)_entries).Remove(
                new KeyValuePair<TKey, Lazy<Task<TValue>>>(key, expected));
        }
    }
}
