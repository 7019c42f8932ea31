using System;

namespace LorsaRo.DTO.APIQuery
{
    /// <summary>
    /// Pour faciliter l'appel aux requetes stockée
    /// </summary>
    public class SelectQueueCalledParam
    {
        /// <summary>
        /// Queue query parameters; lists use the CSV form described below.
        /// </summary>
        public Int32 IDSite { get; set; }

        /// <summary>
        /// La list des taches peut se présenter comme un chaîne de caractère tâches principales séparées par des virgules, puis tâches secondaires 
        /// Le serveur peut être amené à en tester la size en VL2. Il faut donc pouvoir en 
        /// remonter le code et non pas l'instance
        /// </summary>
        public string ListTaches { get; set; }
        /// <summary>
        /// La list des guichets peut se présenter comme un chaîne de caractère tâches principales séparées par des virgules, puis tâches secondaires
        /// </summary>
        public string Lstguichet { get; set; }
        /// <summary>
        /// Culture
        /// </summary>
        public string Lng { get; set; }

        /// <summary>
        /// Durée de mise en cache du résultat de la requête à la base de données
        /// </summary>
        public Int32 CacheDurationSeconds { get; set; }

        /// <summary>
        /// Whether busy counters are shown.
        /// </summary>
        public bool displayBusyCounter { get; set; }

        /// <summary>
        /// Si Mode file Unique, Le Nom_guichet calculé de la file d'attente retournée filtre sur la colonne: FileUnique
        /// </summary>
        public bool ModeFileUnique { get; set; }

        /// <summary>
        /// chaaine optionnelle d'enrichissement du resultat de la requete 2025 10 27
        /// mycheckmode = checkbiometryupdate , addtimespent, adddatedebutagenda
        /// </summary>
        public string options { get; set; }

    }
}
