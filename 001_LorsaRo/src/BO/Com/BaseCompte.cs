using System;
using System.Collections.Generic;
using LorsaRo.Enums.Compte;

namespace LorsaRo.BO.Com
{
	/// <summary>
	/// Description résumée de BOCompte.
	/// </summary>
	[Serializable()]
	public class BaseCompte
	{
		#region Variables Internes
		/// <summary>
		/// Identifiant unique d'un compte en base de données
		/// </summary>
		private int m_IDCompte;
		/// <summary>
		/// Libellé du compte
		/// </summary>
		private string m_Libelle;
		/// <summary>
		/// Propriétés spécifiques du compte
		/// </summary>
		private string m_Proprietes;
		/// <summary>
		/// Type du compte
		/// </summary>
		private int m_Type;
		/// <summary>
		/// Statut du compte
		/// </summary>
		private int m_Statut;
		/// <summary>
		/// Business type used for BelvarioRDV
		/// </summary>
		private int m_BusinessType;
		/// <summary>
		/// Company Name
		/// </summary>
		private string m_CompanyName;
		/// <summary>
		/// Ville du compte
		/// </summary>
		private string m_Ville;
		/// <summary>
		/// Pays du compte
		/// </summary>
		private string m_Pays;
		/// <summary>
		/// indique le fait que le compte accepte les échanges, donc indique un échange potentiel
		/// </summary>
		private bool m_AcceptExchange;
		/// <summary>
		/// Owner of account.
		/// </summary>
		private int m_IDOwner;
		/// <summary>
		/// Indique si un compte est pré-payé
		/// </summary>
		private int m_PaymentStatus;
		/// <summary>
		/// Indique la capacité management dans le cadre d'un abonnement cloud
		/// </summary>
		private long m_StorageCapacity;
		/// <summary>
		/// prix total computed from Finance module
		/// </summary>
		private			float m_prixtotal;
		/// <summary>
		/// information en cache de la licence conrrespondant au compte ssuite à l'usage de l'info temps réel
		/// </summary>
		private			BaseLicence m_licence;
		//Informations
		private System.DateTime _date_Creation;
		/// <summary>
		/// Only _date_Creation, _date_Modification and _dateAnniversaire lack [NonSerialized] here,
		/// so, unlike BaseAgent, the dates survive serialization.
		/// </summary>
		private System.DateTime _date_Modification;
		private System.DateTime _dateAnniversaire;
		//Info complémentaires
		private System.DateTime? _endValidity;
		#endregion
		#region member accessors
		#region structure computed accesses
		/// <summary>
		/// prix total nécessaire pour calculer si un compte est payant
		/// </summary>
		public			float					PrixTotal				
		{
			get {return m_prixtotal;}
			set {m_prixtotal = value;}
		}
		/// <summary>
		/// pour accéder aux informations de licences
		/// </summary>
		public			BaseLicence					Licence	
		{
			get {return m_licence;}
			set {m_licence = value;}
		}

		/// <summary>
		/// Indique la capacité max du compte
		/// </summary>
		public long								StorageCapacity	
		{
			get {return m_StorageCapacity;}
			set {m_StorageCapacity = value;}
		}
		/// <summary>
		/// indique si le compte est pré-payé afin ne pas facturer en fin d'exercice
		/// </summary>
		public			int					PaymentStatus	
		{
			get {return m_PaymentStatus;}
			set {m_PaymentStatus = value;}
		}
		/// <summary>
		/// créé la valeur d'accesseur à la volée une fois construit l'objet cache
		/// </summary>
		public bool					CanAccessNotFree	
		{
			get {
				// The result is computed once and cached. Later changes to PrixTotal or Type do
				// not refresh it, so set both before the first read.
				if (!__CanAccessNotFree.HasValue)
				{
					// True only for a paying account (PrixTotal > 0) of type 3. Type 53 or an
					// unknown type (null -> 0) gives false.
					__CanAccessNotFree = ((PrixTotal > 0) && (3 == (int)TypeCompteEnum.GetValueOrDefault()));
				}
				return __CanAccessNotFree.Value;
			}
		}
		/// <summary>
		/// créé la valeur d'accesseur à la volée une fois construit l'objet cache
		/// </summary>
		public bool					IsFreeMBAccount	
		{
			// Computed once and cached like CanAccessNotFree; a later change to IDCompte,
			// PrixTotal or Type is not reflected.
			get {
				if (!__IsFreeMBAccount.HasValue)
				{
					// Needs a persisted account (IDCompte > 0), zero total price and type 3. A new
					// object with IDCompte 0 is never free, and the cached result stays false even
					// after an ID is assigned.
					__IsFreeMBAccount = ((IDCompte > 0) && (PrixTotal == 0) && (3 == (int)TypeCompteEnum.GetValueOrDefault()));
				}
				return __IsFreeMBAccount.Value;
			}
		}
		#endregion

		public int IDCompte
		{
			get { return m_IDCompte; }
			set { m_IDCompte = value; }
		}

		public string Libelle
		{
			get { return m_Libelle; }
			set { m_Libelle = value; }
		}

		public string Proprietes
		{
			get { return m_Proprietes; }
			set { m_Proprietes = value; }
		}

		public int Type
		{
			get { return m_Type; }
			set { m_Type = value; }
		}

		public int Statut
		{
			get { return m_Statut; }
			set { m_Statut = value; }
		}

		public int BusinessType
		{
			get { return m_BusinessType; }
			set { m_BusinessType = value; }
		}

		public string CompanyName
		{
			get { return m_CompanyName; }
			set { m_CompanyName = value; }
		}

		public string Ville
		{
			get { return m_Ville; }
			set { m_Ville = value; }
		}

		public string Pays
		{
			get { return m_Pays; }
			set { m_Pays = value; }
		}
		/// <summary>
		/// indique si un compte accepte un échange avec un autre acompte
		/// </summary>
		public bool AcceptExchange
		{
			get { return m_AcceptExchange; }
			set { m_AcceptExchange = value; }
		}

		public int IDOwner
		{
			get { return m_IDOwner; }
			set { m_IDOwner = value; }
		}
        #region Structure computed values
        /// <summary>
        /// CompteType is incompatible with Enum for business C# client code using this assembly...
        /// use CompteTypeEnum as a substitution
        /// </summary>
        public CompteType? TypeCompteEnum
        {
            get
            {
                // Only the raw codes 3 and 53 map to an enum value; any other Type gives null,
                // which callers read as 0 through GetValueOrDefault.
                if (3 == Type) return CompteType.AlriTor;
                if (53 == Type) return CompteType.BrataVex;
                return null;
            }
        }
        /// <summary>
        /// Indique le nombre de sites à l'intérieur du compte
        /// </summary>
        public short SiteNB { get; set; }
        /// <summary>
        /// Indique le nombre de terminaux enregistrés pour le compte
        /// </summary>
        public short DeviceNB { get; set; }
        /// <summary>
        /// Date de creation des données en base de données
        /// </summary>
        public			DateTime					Date_Creation			
		{
			get {return _date_Creation;}
			set {_date_Creation = value;}
		}
		/// <summary>
		/// Date de modification des données en base de données
		/// </summary>
		public			DateTime					Date_Modification		
		{
			get {return _date_Modification;}
			set {_date_Modification = value;}
		}
		/// <summary>
		/// identifiant de l'agent créateur du compte
		/// </summary>
		public string CreatorIdenfiant { get; set; }

		public string Auteur { get; set; }

		/// <summary>
		/// Stored as given; this class applies no encryption or checking.
		/// </summary>
		public string Motdepassegeneral { get; set; }

		public string DefaultLNG { get; set; }

		public string NomContact { get; set; }

		public string PrenomContact { get; set; }

		public string EmailContact { get; set; }

		public string NumTVA { get; set; }

		public string Siret { get; set; }

		public string AdresseFacturation { get; set; }

		public string AdresseFacturation2 { get; set; }

		public string CP { get; set; }

		public string Tel { get; set; }

		public string Fax { get; set; }
		/// <summary>
		/// Indique si le compte est un compte d'affichage simplifié donc sans fonctionnalité
		/// catastrophe de type communauté ou rendez-vous
		/// </summary>
		public bool Civilite { get; set; }
		/// <summary>
		/// Historique de paymeent en JSON du compte
		/// </summary>
		public string PaymentHistory { get; set; }
		/// <summary>
		/// Chaîne de retour banque en clair
		/// </summary>
		public string RetourBank { get; set; }
		/// <summary>
		/// Date de validite de l'abonnement s'il s'agit d'un abonnement mensuel
		/// </summary>
		public System.DateTime? EndValidity
		{
			get { return _endValidity; }
			set { _endValidity = value; }
		}
		/// <summary>
		/// Unit price; it has no part in PrixTotal or the cached free/paid flags computed here.
		/// </summary>
		public float PrixUnitaire { get; set; }
		public System.DateTime DateAnniversaire
		{
			get { return _dateAnniversaire; }
			set { _dateAnniversaire = value; }
		}
		public string Commentaires { get; set; }
		/// <summary>
		/// Url d'identification enregistrée dans la licence
		/// </summary>
		public string AuthentificationURL { get; set; }
		/// <summary>
		/// Détermine la capacité de stockage
		/// </summary>
		public int CurrentSpacedUsed { get; set; }
		/// <summary>
		/// Commentaires privés
		/// </summary>
		public string PrivateComments { get; set; }
		/// <summary>
		/// Reason message
		/// </summary>
		public string DiscountOffer { get; set; }
        #endregion

        /// <summary>
        /// mem cache - utilisé pour gagner du temps
        /// </summary>
        private bool? __CanAccessNotFree;
        /// <summary>
        /// mem cache - utilisé pour gagner du temps
        /// </summary>
        private bool? __IsFreeMBAccount;
        #endregion
    }
}
