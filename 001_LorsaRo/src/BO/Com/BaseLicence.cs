using System;

namespace LorsaRo.BO.Com
{
	/// <summary>
	/// Description résumée de BOLicence.
	/// </summary>
	[Serializable()]
	public class BaseLicence
	{
		#region privates
		/// <summary>
		/// Both keys start as string.Empty, so an unset key takes the fallback in the getter.
		/// </summary>
		private string _UncryptedLicenceKey = string.Empty;
		private string _CryptedLicenceKey = string.Empty;
		private bool _isValidKey;
		private string _storageMax;
		private string _maxNbDevice;
		private string _maxNbSite;
		private string _idcompte;
		#endregion
		#region exposed values
		/// <summary>
		/// Accesseur à la licence non cryptée, validé
		/// </summary>
		public string UncryptedLicenceKey
		{
			set { _UncryptedLicenceKey = value; }
			// An empty or null key reads back as thirteen zeros ("0000000000000"), never as an
			// empty string.
			get {
				if (string.IsNullOrEmpty(_UncryptedLicenceKey))
				{
					return (0).ToString("D13");
				}
				return _UncryptedLicenceKey; }
		}
		/// <summary>
		/// Accesseur à la licence net cryptée
		/// </summary>
		public string CryptedLicenceKey
		{
			set { _CryptedLicenceKey = value; }
			// An empty or null key reads back as the text "N/A", so callers cannot use
			// string.IsNullOrEmpty to detect a missing key.
			get
			{
				if (string.IsNullOrEmpty(_CryptedLicenceKey))
				{
					return "N/A";
				}
				return _CryptedLicenceKey;
			}
		}
		/// <summary>
		/// nombre de mégas contenu dans la licence au format chaîne
		/// </summary>
		public string StorageMax
		{
			set	{_storageMax = value;	}
			get	{return _storageMax;	}
		}
		/// <summary>
		/// nombre de terminaux maximum que peut gérer le compte avec sa licence associée
		/// </summary>
		public string MaxNbDevice
		{
			set { _maxNbDevice = value;}
			get { return _maxNbDevice;}
		}
		/// <summary>
		/// Nombre de sites maximum que peut gérer le compte avec sa licence associée
		/// </summary>
		public string MaxNbSite
		{
			set { _maxNbSite = value;}
			get { return _maxNbSite;}
		}
		/// <summary>
		/// ID du compte contenu dans la licence. Cette ID doit correspondre à celle servant à interroger
		/// le service web
		/// </summary>
		public string Idcompte
		{
			set	{_idcompte= value;	}
			get {return _idcompte;	}
		}
		/// <summary>
		/// integer format of account licence encapsulated value
		/// </summary>
		public int IntIDCompte
		{
			// TryParse leaves 0 when Idcompte is null, empty or not numeric, so 0 means both
			// "absent" and "invalid".
			get 
			{
				int iResult;
				int.TryParse(Idcompte, out iResult);
				return iResult; 
			}
		}


		/// <summary>
		/// integer format of account licence encapsulated value
		/// </summary>
		public int IntMaxNbSite
		{
			// Same parse rule: an unset or bad value gives 0 sites.
			get 
			{
				int iResult;
				int.TryParse(MaxNbSite, out iResult);
				return iResult; 
			}
		}

		/// <summary>
		/// integer format of account licence encapsulated value
		/// </summary>
		public int IntMaxNbDevice
		{
			// Same parse rule: an unset or bad value gives 0 terminals.
			get 
			{
				int iResult;
				int.TryParse(MaxNbDevice, out iResult);
				return iResult; 
			}
		}
		/// <summary>
		/// Capacité en mo max mais à valider (doit être >0)
		/// </summary>
		public int IntStorageMax
		{
			get 
			{ 
				int iResult;
				int.TryParse(StorageMax, out iResult);
				if (iResult <= 0) return 50;
				return (iResult * 100);
			}
		}

		/// <summary>
		/// Validité de la clé vis à vis de l'appel web service de vérification de licence
		///  en version cryptée
		/// </summary>
		public bool IsValidKey
		{
			set { _isValidKey = value;}
			get { return _isValidKey;}
		}
		#endregion
	}
}
