/*
 * Holds the data of one serializable ticket or appointment for messages: recipient, person, task,
 * site, dates, language, waiting details and counter. Almost every member is a plain field with a
 * get/set pair, and string fields start as empty strings. Two members are derived:
 * TicketDisplayLng falls back to TicketOriginalUserLng, and DtRDV is a text view of DtRDVdt.
 */
using System;

namespace LorsaRo.BO.Com
{
	/// <summary>
	/// Description résumée de BOBelvarioRDVTicket.
	/// </summary>
	[Serializable()]
	public class BaseBrataVexTicket
	{
        /// <summary>
        /// Langue d'origine de l'utilisateur pour le ticket
        /// </summary>
        string _TicketDisplayLng = string.Empty;
		string _TicketTitle= string.Empty;
		string _TicketText= string.Empty;
		/// <summary>
		/// Mail correspond au destinataire du message
		/// </summary>
		string _mailTo= string.Empty;
		string _nom= string.Empty;
		string _prenom= string.Empty;
		string _NomTache= string.Empty;
		string _CodeTache = string.Empty;
		string _NumTicket= string.Empty;
		string _libSite= string.Empty;
		string _IDTache = string.Empty;
		string _dtRDV = string.Empty;
		/// <summary>
		/// Backs DtRDVdt and therefore DtRDV. If it is never set it stays at DateTime.MinValue, and
		/// DtRDV then prints that value.
		/// </summary>
		System.DateTime _DtRDV;
		System.DateTime _DtCreation;
		/// <summary>
		/// Nullable, so null stands for no reception end date, unlike the two non-nullable dates
		/// above.
		/// </summary>
		System.DateTime? _Date_Fin_Reception;
		string _InfoTaches = string.Empty;
		/// <summary>
		/// Waiting count and expected time are held as text and shown as given, with no parsing
		/// here.
		/// </summary>
		string _NbPeopleWaiting = string.Empty;
		string _ExpectedWaitingTime = string.Empty;
		string _Type_Inscription = string.Empty;
		string _Statut_Inscription = string.Empty;
		/// <summary>
		/// Ticket identifier is a long, while the site and account identifiers below are int.
		/// </summary>
		long _TicketID;
		int _ticketIDFSite;
		int _TicketIDFCompte;
		string _TicketName= string.Empty;
		/// <summary>
		/// Langue d'origine de l'utilisateur pour le ticket
		/// </summary>
		string _TicketOriginalUserLng = string.Empty;
		string _TicketTimeZone = string.Empty;
		string _MobilePhone = string.Empty;
		string _CountryCode = string.Empty;
		#region public member accesses
		/// <summary>
		/// The setter stores the value as given; all resolution happens in the getter.
		/// </summary>
		public string TicketDisplayLng
		{
			set { _TicketDisplayLng = value; }
			get
			{
				// A null, empty or whitespace-only value counts as unset.
				if (string.IsNullOrWhiteSpace(_TicketDisplayLng))
				{
					// The fallback is written back into the field, so later reads keep it even if
					// TicketOriginalUserLng changes. For example, with display "" and original
					// "en", the first read returns "en" and stores it. A later change of the
					// original to "de" still returns "en" until the display language is blanked
					// again.
					_TicketDisplayLng =  TicketOriginalUserLng;
				}
				return _TicketDisplayLng;
			}
		}
		public string MobilePhone
		{
			get { return _MobilePhone; }
			set { _MobilePhone = value; }
		}
		public string CountryCode
		{
			get { return _CountryCode; }
			set { _CountryCode = value; }
		}
		/// <summary>
		/// Tel, Fax, Adresse, Code_Postal, Ville and AdditionalProp are auto-properties with no
		/// initializer, so they start as null rather than empty strings.
		/// </summary>
		public string Tel
		{
			get ; set;
		}
		public string Fax
		{
			get; set;
		}
		public string Adresse
		{
			get; set;
		}
		public string Code_Postal
		{
			get; set;
		}
		public string Ville
		{
			get; set;
		}
		public string AdditionalProp
		{
			get; set;
		}
		public string TicketTitle
		{
			get { return _TicketTitle; }
			set { _TicketTitle = value; }
		}
		public string TicketText
		{
			get { return _TicketText; }
			set { _TicketText = value; }
		}
		public string MailTo
		{
			get { return _mailTo; }
			set { _mailTo = value; }
		}
		public string Nom
		{
			get { return _nom; }
			set { _nom = value; }
		}
		public string Prenom
		{
			get { return _prenom; }
			set { _prenom = value; }
		}
		public string NomTache
		{
			get { return _NomTache; }
			set { _NomTache = value; }
		}
		public string CodeTache
		{
			get { return _CodeTache; }
			set { _CodeTache = value; }
		}
		public string NumTicket
		{
			get { return _NumTicket; }
			set { _NumTicket = value; }
		}
		public string LibSite
		{
			get { return _libSite; }
			set { _libSite = value; }
		}
		public string IDTache
		{
			get { return _IDTache; }
			set { _IDTache = value; }
		}
		/// <summary>
		/// Read-only and computed on each read from DtRDVdt with the "g" pattern (short date plus
		/// short time) of the current thread culture. The same appointment can therefore render
		/// differently per culture.
		/// </summary>
		public string DtRDV
		{
			get {return String.Format("{0:g}",DtRDVdt); }
		}
		public System.DateTime DtRDVdt
		{
			get { return _DtRDV; }
			set { _DtRDV = value; }
		}
		public System.DateTime DtCreation
		{
			get { return _DtCreation; }
			set { _DtCreation = value; }
		}
		public System.DateTime? Date_Fin_Reception
		{
			get { return _Date_Fin_Reception; }
			set { _Date_Fin_Reception = value; }
		}
		public string InfoTaches
		{
			get { return _InfoTaches; }
			set { _InfoTaches = value; }
		}
		public string NbPeopleWaiting
		{
			get { return _NbPeopleWaiting; }
			set { _NbPeopleWaiting = value; }
		}
		public string ExpectedWaitingTime
		{
			get { return _ExpectedWaitingTime; }
			set { _ExpectedWaitingTime = value; }
		}
		public string Type_Inscription
		{
			get { return _Type_Inscription; }
			set { _Type_Inscription = value; }
		}
		public string Statut_Inscription
		{
			get { return _Statut_Inscription; }
			set { _Statut_Inscription = value; }
		}
		public long TicketID
		{
			get { return _TicketID; }
			set { _TicketID = value; }
		}
		public int TicketIDFSite
		{
			get { return _ticketIDFSite; }
			set { _ticketIDFSite = value; }
		}
		public int TicketIDFCompte
		{
			get { return _TicketIDFCompte; }
			set { _TicketIDFCompte = value; }
		}
		public string TicketName
		{
			get { return _TicketName; }
			set { _TicketName = value; }
		}
		/// <summary>
		/// Feeds the TicketDisplayLng fallback whenever the display language is blank.
		/// </summary>
		public string TicketOriginalUserLng
		{
			get { return _TicketOriginalUserLng; }
			set { _TicketOriginalUserLng = value; }
		}
		/// <summary>
		/// Time zone kept as a plain string; nothing here converts DtRDVdt with it.
		/// </summary>
		public string TicketTimeZone
		{
			get { return _TicketTimeZone; }
			set	{_TicketTimeZone = value;}
		}
		#endregion

        /// <summary>
        /// en temps réel à destination mail
        /// </summary>
        public string Autres_Infos { get; set; }
        /// <summary>
        /// Informations supplémentaires que l'utilisateur doit expliciter au moment de l'inscription
        /// concerne principalement l'existant et est rempli dans l'objet métier. IL ne doit pas être persisté 
        /// </summary>
        public string Infos { get; set; }
        /// <summary>
        /// information sur le référentiel extérieur 
        /// </summary>
        public string RefExterne { get; set; }
        /// <summary>
        /// Nom du guichet
        /// </summary>
        public string _GuichetName;
        /// <summary>
        /// Code du guichet
        /// </summary>
        public string _GuichetCode;
        /// <summary>
        /// En temps réel à destination mail
        /// </summary>
        public string _TeamsJoinURL = string.Empty;

    }
}
