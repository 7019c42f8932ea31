using System;
using LorsaRo.BO.Com.Graph;

namespace LorsaRo.BO.Com
{
	/// <summary>
	/// Description résumée de Clients.
	/// </summary>
	[Serializable()]
	public class BaseAgent
	{
		/// <summary>
		/// ID DE L AGENT
		/// </summary>
		private int m_IDAgent;
		/// <summary>
		/// Nom
		/// </summary>
		private string m_Nom;
		/// <summary>
		/// Prenom
		/// </summary>
		private string m_Prenom;
		/// <summary>
		/// Matricule
		/// </summary>
		private string m_Matricule;
		/// <summary>
		/// Infio complémentaire
		/// </summary>
		private string m_Password;
		/// <summary>
		/// Mail de l'agent, sert à trasmettre la licence notammennt
		/// </summary>
		private string m_Email;
		/// <summary>
		/// Infio complémentaire
		/// </summary>
		private string m_Infos;
		/// <summary>
		/// Droit de l'agent
		/// </summary>
		private int m_Droit;
		/// <summary>
		/// Statut de l'agent, il doit être présent afin de détecter s'il existe une affectation entre un site et une  
		/// borne. l'agent doit être en mode connecté par auguration -non discret-
		/// </summary>
		private int m_Statut;
		/// <summary>
		/// Type d'agent
		/// </summary>
		private int m_Type;
		/// <summary>
		/// Date de creation des données en base de données
		/// </summary>
        [NonSerialized]
        private DateTime m_DateCreation;
		/// <summary>
		/// Date de modification des données en base de données
		/// </summary>
        [NonSerialized]
        private DateTime m_DateModification;
		/// <summary>
		/// Père du de l'élément
		/// </summary>
		private string m_Auteur;
		/// <summary>
		/// Utililisé pour l'addministration avec un ID externe facilement accessible notamment
		/// </summary>
		private string m_ExtID;

        /// <summary>
        /// Nombre d'affectations courantes pour les agents
        /// </summary>
        private int m_NbAffectationsCourantes;
        /// <summary>
        /// Nombre de sessions ouvertes
        /// </summary>
        private int m_NbSessionsOuvertes;

        /// <summary>
        /// Identifiant de l'agent utilisé pour la connexion
        /// </summary>
        private string m_identifiant;
        /// <summary>
        /// OWIN Management state of the current session Agent
        /// </summary>
        private bool m_IsOwinAuthenticated;
        /// <summary>
        /// OWIN User cache. Stored in session
        /// </summary>
        [NonSerialized]
        private CachedUser m_owinuser;
        /// <summary>
        /// OWIN user identifier. Usually a ;-separated identifier
        /// </summary>
        private string m_owinidentifier;
        /// <summary>
        /// Identifier of the agent in the database.
        /// </summary>
        public int IDAgent
        {
            get { return m_IDAgent; }
            set { m_IDAgent = value; }
        }
        /// <summary>
        /// Whether the current session agent signed in through OWIN. Unlike OwinUser, this flag is
        /// serialized, so after deserialization it can be true while OwinUser is null.
        /// </summary>
        public bool IsOwinAuthenticated {
            get {return m_IsOwinAuthenticated; }
            set { m_IsOwinAuthenticated = value; }
        }
        /// <summary>
        /// This identifier comes from OWIN login. When authentication succeed based on login, this
        /// value is passed down to dedicated bae agent object. using this identifier, it is possible to
        /// use name and roles of the current identity in the session.
        /// </summary>
        public string OwinIdentifier {
            get {return m_owinidentifier; }
            set { m_owinidentifier = value; }
        }
        /// <summary>
        /// Keeps current user as storable graph value
        /// </summary>
        public CachedUser OwinUser {
            // The backing field is [NonSerialized]: after the object is serialized and restored,
            // this returns null even if it was set before.
            get {return m_owinuser; }
            set { m_owinuser = value; }
        }

        public string Nom
        {
            get { return m_Nom; }
            set { m_Nom = value; }
        }

        public string Prenom
        {
            get { return m_Prenom; }
            set { m_Prenom = value; }
        }
	
        public string Matricule
        {
            get { return m_Matricule; }
            set { m_Matricule = value; }
        }
		
        /// <summary>
        /// Holds whatever value is assigned; this class does no hashing or checking.
        /// </summary>
        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }
		
        public string Email
        {
            get { return m_Email; }
            set { m_Email = value; }
        }
		
        public string Infos
        {
            get { return m_Infos; }
            set { m_Infos = value; }
        }
		
        public int Droit
        {
            get { return m_Droit; }
            set { m_Droit = value; }
        }
		
        /// <summary>
        /// An agent must have a status to detect an assignment between a site and a terminal.
        /// </summary>
        public int Statut
        {
            get { return m_Statut; }
            set { m_Statut = value; }
        }
		
        public int Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
        /// <summary>
        /// Nombre d'affectations courantes pour l'agent
        /// </summary>
        public int NbAffectationsCourantes
        {
            get { return m_NbAffectationsCourantes; }
            set { m_NbAffectationsCourantes = value; }
        }
        public int NbSessionsOuvertes
        {
            get { return m_NbSessionsOuvertes; }
            set { m_NbSessionsOuvertes = value; }
        }
        /// <summary>
        /// The backing field is [NonSerialized], so after deserialization this reads
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DateCreation
        {
            get { return m_DateCreation; }
            set { m_DateCreation = value; }
        }

        /// <summary>
        /// Same as DateCreation: not serialized, so it comes back as DateTime.MinValue after a
        /// round trip.
        /// </summary>
        public DateTime DateModification
        {
            get { return m_DateModification; }
            set { m_DateModification = value; }
        }

        public string Auteur
        {
            get { return m_Auteur; }
            set { m_Auteur = value; }
        }
        /// <summary>
        /// External identifier, meant to be an easily accessible ID for administration.
        /// </summary>
        public string ExtID
        {
            get { return m_ExtID; }
            set { m_ExtID = value; }
        }
        /// <summary>
        /// Identifiant de l'agent utilisé pour la connexion
        /// </summary>
        public string Identifiant
        {
            get { return m_identifiant; }
            set { m_identifiant = value; }
        }
    }
}
