/*
 * Defines the rows exchanged with the MediaData data source procedures. DataSourceRow is the full
 * read, including the AuthSecretChiffre and ConnectionStringChiffre byte arrays. DataSourceListRow
 * is the list projection: it swaps each of those arrays for a boolean presence flag and drops the
 * parameter, header and select-command text. In their place it adds DateCreation,
 * DateModification, Auteur and NbVues. DataMappingRow describes a mapping through JSON text
 * fields, and DataSourceWriteResult returns a Retour code with two ids.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Résultat de <c>rqt_MediaData_DataSource_Get</c>.
    /// </summary>
    public class DataSourceRow
    {
        public int IDDataSource { get; set; }
        public int IDFCompte { get; set; }
        public string TypeSource { get; set; }
        public string Libelle { get; set; }
        public string Url { get; set; }
        public string Methode { get; set; }
        public string ParametresJson { get; set; }
        public string EntetesJson { get; set; }
        public string FormatReponse { get; set; }
        public string AuthType { get; set; }
        public string AuthCarrier { get; set; }
        public string AuthParamNom { get; set; }
        /// <summary>
        /// Raw bytes as read; this class does no decryption, and DataSourceListRow carries only
        /// AuthSecretPresent in its place.
        /// </summary>
        public byte[] AuthSecretChiffre { get; set; }
        public int TtlSecondes { get; set; }
        public string Attribution { get; set; }
        public bool Actif { get; set; }

        // Champs type 'database'
        public string ProviderName { get; set; }
        public byte[] ConnectionStringChiffre { get; set; }
        public string SelectCommand { get; set; }
        public string SelectCommandType { get; set; }
    }

    /// <summary>
    /// Résultat de <c>rqt_MediaData_DataSource_List</c> — projection sans aucune colonne chiffrée exposée.
    /// </summary>
    public class DataSourceListRow
    {
        public int IDDataSource { get; set; }
        public int IDFCompte { get; set; }
        public string TypeSource { get; set; }
        public string Libelle { get; set; }
        public string Url { get; set; }
        public string Methode { get; set; }
        public string FormatReponse { get; set; }
        public string AuthType { get; set; }
        public string AuthCarrier { get; set; }
        public string AuthParamNom { get; set; }
        /// <summary>
        /// Replaces AuthSecretChiffre in this projection and reports whether a secret exists
        /// without carrying its bytes; ConnectionStringPresent does the same for the connection
        /// string.
        /// </summary>
        public bool AuthSecretPresent { get; set; }
        public int TtlSecondes { get; set; }
        public string Attribution { get; set; }
        public bool Actif { get; set; }
        public DateTime DateCreation { get; set; }
        public DateTime? DateModification { get; set; }
        public string Auteur { get; set; }

        public int NbVues { get; set; }

        // Champs type 'database' (pas de chiffré exposé)
        public string ProviderName { get; set; }
        public bool ConnectionStringPresent { get; set; }
        public string SelectCommandType { get; set; }
    }

    public class DataMappingRow
    {
        public int IDDataMapping { get; set; }
        public int IDFDataSource { get; set; }
        public string Libelle { get; set; }
        public string Forme { get; set; }
        public string Racine { get; set; }
        /// <summary>
        /// FiltreJson, ColonnesJson, TriJson and SelectionsJson are plain strings; nothing in this
        /// class parses or validates them.
        /// </summary>
        public string FiltreJson { get; set; }
        public string ColonnesJson { get; set; }
        public string TriJson { get; set; }
        public string SelectionsJson { get; set; }
        /// <summary>
        /// Nullable, so a mapping can have no Limite at all.
        /// </summary>
        public int? Limite { get; set; }
        public DateTime? DateCreation { get; set; }
        public DateTime? DateModification { get; set; }
        public string Auteur { get; set; }
    }

    public class DataSourceWriteResult
    {
        public int Retour { get; set; }
        public int IDDataSource { get; set; }
        public int IDDataMapping { get; set; }
    }
}
