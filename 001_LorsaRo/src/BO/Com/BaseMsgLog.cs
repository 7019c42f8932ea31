using System;

namespace LorsaRo.BO.Com
{
	/// <summary>
	/// Description résumée de MsgLog.
	/// </summary>
	[Serializable()]
	public class BaseMsgLog
	{
		/// <summary>
		/// Set to the UTC time the object is built, so a log never carries a default date even if
		/// the sender supplies none.
		/// </summary>
		private System.DateTime _UTCDateMsg = DateTime.UtcNow;
		long _IDMsgLog;
		long _IDFInscription;
		string _MsgText;
		string _Destinataire;
		int _MsgLogType;
		int _MsgLogReason;
		/// <summary>
		/// correspond à la valeur MID de l'objet qui tient lieu d'envelop pour le message email
		/// garantissant ainsi l'unicité du message envoyé par masse
		/// </summary>
		string _MsgIdentifier;
		string _MsgTitle;
		int _MsgLogStatus;
		/// <summary>
		/// Null means no result has been recorded yet, as distinct from a result code of 0.
		/// </summary>
		int? _MsgLogResult;
		string _MsgLogResultText;
		/// <summary>
		/// date d 'envoi du message provenant du serveur mail suite des requêtes spécialisées
		/// </summary>
		System.DateTime? _MsgLogResultDateUTC;
		/// <summary>
		/// Null when the message is not tied to a site.
		/// </summary>
		System.Nullable<int> _idfsite;

		/// <summary>
		/// ID du journal
		/// </summary>
		public long IDMsgLog
		{
			set { _IDMsgLog = value; }
			get { return _IDMsgLog; }
		}
		/// <summary>
		/// ID de l'inscription
		/// </summary>
		public long IDFInscription
		{
			set { _IDFInscription = value; }
			get { return _IDFInscription; }
		}
		/// <summary>
		/// ce chmap permet d'indentifier la message par un MID qui accompagne 
		/// l'envoi d'un message. Ce MID ets une id unique généré par le Web Service 
		/// </summary>
		public string MsgIdentifier
		{
			set { _MsgIdentifier = value; }
			get { return _MsgIdentifier; }
		}
		/// <summary>
		/// Titre du message contenu dans l'enveloppe du message
		/// </summary>
		public string MsgTitle
		{
			set { _MsgTitle = value; }
			get { return _MsgTitle; }
		}
		/// <summary>
		/// Message fourni pour le message de mail ou le message à destination du Push)
		/// </summary>
		public string MsgText
		{
			set { _MsgText = value; }
			get { return _MsgText; }
		}
		/// <summary>
		/// contient l'adresse email ou le numéro de tel du destinataire du message
		/// </summary>
		public string Destinataire
		{
			set { _Destinataire = value; }
			get { return _Destinataire; }
		}
		/// <summary>
		/// date d'envoi du message telle que fournie par le service WEB
		/// </summary>
		public System.DateTime UTCDateMsg
		{
			set { _UTCDateMsg = value; }
			get { return _UTCDateMsg; }
		}
		/// <summary>
		/// détermine la raison d'envoi SMS ou mail de confirmation RDV, 
		/// panne technique de vehicule, mauvaise éxécution de prestation nécessairement remplaçant, 
		///  ou rattrapage de dernier moment.
		///  ET A UN MOMEENT validation conducteur, validation passager, validation de remplacement
		/// </summary>
		public int MsgLogReason
		{
			set { _MsgLogReason = value; }
			get { return _MsgLogReason; }
		}
		/// <summary>
		/// Type de message envoyé
		/// <remarks>Correspond à une modifciation de statut du rdc (MobyLog) MobyExchange
		/// , validation d'une demande utilsateur, Sur mute ticket (nouveau et modification) ,
		/// donc close ou reouvert mobyLog/MobyLite</remarks>
		/// </summary>
		public int MsgLogType
		{
			set { _MsgLogType = value; }
			get { return _MsgLogType; }
		}
		/// <summary>
		/// Statut d'envoi du message à destination du destinataire.
		/// <remarks>réservé pour un usage ultérieurs par un module de retour mail (new york tech) ou de 
		/// bouncer d'erreur automatique</remarks>
		/// </summary>
		public int MsgLogStatus
		{
			set { _MsgLogStatus = value; }
			get { return _MsgLogStatus; }
		}
		/// <summary>
		/// Résultat de l'envoi réservé par détection d'erreur
		/// </summary>
		public int? MsgLogResult
		{
			set { _MsgLogResult = value; }
			get { return _MsgLogResult; }
		}
		/// <summary>
		/// texte d'erreur
		/// </summary>
		public string MsgLogResultText
		{
			set { _MsgLogResultText = value; }
			get { return _MsgLogResultText; }
		}
		/// <summary>
		/// renvoit la date UTC du log résultat
		/// </summary>
		public System.DateTime? MsgLogResultDateUTC
		{
			set { _MsgLogResultDateUTC = value; }
			get { return _MsgLogResultDateUTC; }
		}
		/// <summary>
		/// identifiant du site concernant le message echangé
		/// </summary>
		public System.Nullable<int> IdfSite
		{
			get { return _idfsite; }
			set { _idfsite = value; }
		}
	}
}
