using System;

namespace LorsaRo.BO.Com
{
	/// <summary>
	/// Description résumée de BOAffectationGuichet.
	/// </summary>
	[Serializable()]
	public class BaseContextSiteConnectionAffectation
	{
		/// <summary>
        /// ID DE L'AGENT (mieux vaut ne pas utiliser IDAGent qui corresond à la gestion de droit en COM)
        /// </summary>
        public int IDFAgent { get; set; }
		/// <summary>
		/// Identifiant pour la borne affectée SANS le compte (ID Comptoir)
		/// </summary>
		public int IDGuichet { get; set; }
        /// <summary>
        /// Nom du guichet
        /// </summary>
        public string LibGuichet { get; set; }
		/// <summary>
		/// Identifiant du Site
		/// </summary>
		public int IDSite { get; set; }
        /// <summary>
        /// Libellé du site
        /// </summary>
        public string LibSite { get; set; }
        /// <summary>
        /// Propriétés du site correspondant au site auquel est affecté le guichet
        /// </summary>
        public string SiteProperties { get; set; }
		/// <summary>
		/// Affectation : Affectation guichet/site
		/// </summary>
		public string AffectationText { get; set; }
		/// <summary>
		/// Identifiant du compte
		/// </summary>
		public int IDCompte { get; set; }
        /// <summary>
        /// ID d'affectation de l'agent visiteur
        /// </summary>
        public int IDAffectation { get; set; }
        /// <summary>
        /// current reception if it is set
        /// </summary>
        public int? CurrentIDInscription { get; set; }
        /// <summary>
        /// Identifiant du compte
        /// </summary>
        public string[] PrimaryTaskIDList { get; set; }
        /// <summary>
        /// accès hash minimal aux identifiants de tâches actives
        /// </summary>
        public string[] PrimaryTaskCodeList { get; set; }
        /// <summary>
        /// Identifiant du compte
        /// </summary>
        public string[] SecondaryTaskIDList { get; set; }
        /// <summary>
        /// accès hash minimal aux identifiants de tâches annexes actives
        /// </summary>
        public string[] SecondaryTaskCodeList { get; set; }
	}
}
