using System;

namespace LorsaRo.BO.Com
{
	/// <summary>
	/// Description résumée de BOSiteLocation.
	/// </summary>
	public class BaseSiteLocation
	{
		#region local variables
		/// <summary>
		/// This class has no [Serializable] attribute, unlike the other business objects here, so
		/// binary serialization of it or of a graph that holds it fails.
		/// </summary>
		private int _IDSite;
		private int _IDFCompte;
		private int _Statut_Site;
		private int _Type_Site;
		private int _IDFParent;
		private string _Libelle;
		private string _Code_Site;
		private string _Adresse;
		private string _Code_Postal;
		private string _Ville;
		private string _Pays;
		private string _Infos;
		private string _ScrollText;
		private string _Autres_Infos;
		private string _Auteur;
		private string __Permalink;
		private string _SiteCountryCode;
		private string _SiteTimeZone;
		private System.DateTime _Date_Creation;
		private System.DateTime _Date_Modification;
		/// <summary>
		/// Parent link is held as an object reference next to the numeric IDFParent, and nothing
		/// here keeps the two in agreement.
		/// </summary>
		private BaseSiteLocation _Parent;
		#endregion
		#region members property managment
		/// <summary>
		/// ID numérique d'identification du site
		/// </summary>
		public int IDSite
		{
			get { return _IDSite; }
			set { _IDSite = value; }
		}

		public int IDFCompte
		{
			get { return _IDFCompte; }
			set { _IDFCompte = value; }
		}

		public int Statut_Site
		{
			get { return _Statut_Site; }
			set { _Statut_Site = value; }
		}

		public int Type_Site
		{
			get { return _Type_Site; }
			set { _Type_Site = value; }
		}

		/// <summary>
		/// Numeric key of the parent site; Parent holds the loaded object.
		/// </summary>
		public int IDFParent
		{
			get { return _IDFParent; }
			set { _IDFParent = value; }
		}
		/// <summary>
		/// libellé du Site-
		/// </summary>
		public string Libelle
		{
			get { return _Libelle; }
			set { _Libelle = value; }
		}

		public string Code_Site
		{
			get { return _Code_Site; }
			set { _Code_Site = value; }
		}

		public string Adresse
		{
			get { return _Adresse; }
			set { _Adresse = value; }
		}

		public string Code_Postal
		{
			get { return _Code_Postal; }
			set { _Code_Postal = value; }
		}

		public string Ville
		{
			get { return _Ville; }
			set { _Ville = value; }
		}

		public string Pays
		{
			get { return _Pays; }
			set { _Pays = value; }
		}

		public string Infos
		{
			get { return _Infos; }
			set { _Infos = value; }
		}

		public string ScrollText
		{
			get { return _ScrollText; }
			set { _ScrollText = value; }
		}

		public string Autres_Infos
		{
			get { return _Autres_Infos; }
			set { _Autres_Infos = value; }
		}

		public string Auteur
		{
			get { return _Auteur; }
			set { _Auteur = value; }
		}

		public string Permalink
		{
			get { return __Permalink; }
			set { __Permalink = value; }
		}

		public string SiteCountryCode
		{
			get { return _SiteCountryCode; }
			set { _SiteCountryCode = value; }
		}
		/// <summary>
		/// utilisée pour géolocaliser les sites afin de générer des rendez-vous sur le bon fuseau horaire
		/// </summary>
		public string SiteTimeZone
		{
			// Time-zone name stored as text; nothing here checks it against the system's zone
			// list.
			get { return _SiteTimeZone; }
			set { _SiteTimeZone = value; }
		}
		//Date_Creation : date à priori systématiquement non gérée en code
		public System.DateTime Date_Creation
		{
			get { return _Date_Creation; }
			set { _Date_Creation = value; }
		}
		//Date_Modification : date à priori systématiquement non gérée en code
		public System.DateTime Date_Modification
		{
			get { return _Date_Modification; }
			set { _Date_Modification = value; }
		}
		/// <summary>
		/// Renvoit l'ID du site parent a des fins de management pur
		/// </summary>
		public BaseSiteLocation Parent
		{
		  	// Returns the parent site object, not its ID; it is null unless a caller has set it.
		  	get { return _Parent; }
			set	{_Parent = value;	}
		}
		#endregion
	}
}
