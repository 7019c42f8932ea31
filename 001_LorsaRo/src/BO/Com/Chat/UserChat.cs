/*
 * Describes one chat participant: numeric ids for the user, account and sites, login and identity
 * strings, a connection id, a rights value and a UTC connection time. Each is a plain get/set
 * property over a private field.
 */
namespace LorsaRo.BO.Com.Chat
{
    public class UserChat
    {
        #region Attributs
        private int _id;
        private string _login;
        private string _connectionId;
        private int _idCompte;
        private int _idSite;
        private int _idSiteConn;
        private string _prenom;
        private string _nom;
        private string _email;
        private string _identifiant;
        private int _droit;
        #endregion

        #region Propriétés
        public int Id { get { return _id; } set { _id = value; } }
        public string Login { get { return _login; } set { _login = value; } }
        public string ConnectionId { get { return _connectionId; } set { _connectionId = value; } }
        public int IdCompte { get { return _idCompte; } set { _idCompte = value; } }
        public int IdSite { get { return _idSite; } set { _idSite = value; } }
        public int IdSiteConn { get { return _idSiteConn; } set { _idSiteConn = value; } }
        /// <summary>
        /// Plain int with no range check on assignment; any value is stored as given.
        /// </summary>
        public int Droit { get { return _droit; } set { _droit = value; } }
        public string Prenom { get { return _prenom; } set { _prenom = value; } }
        public string Identifiant { get { return _identifiant; } set { _identifiant = value; } }
        public string Nom { get { return _nom; } set { _nom = value; } }
        public string Email { get { return _email; } set { _email = value; } }

        /// <summary>
        /// Date (UTC) de la connexion de l'utilisateur.
        /// </summary>
        public DateTime UtcDateConnection { get; set; } = DateTime.UtcNow;
        #endregion

        #region Méthodes
        /// <summary>
        /// Assigns nothing itself: string fields stay null and int fields zero until set, while
        /// UtcDateConnection takes the current UTC time from its initializer.
        /// </summary>
        public UserChat() { }
        #endregion

    }
}
