using LorveRia.Controller;
using LorsaRo.BO.Com.Chat;
using System;
using System.Collections.Concurrent;
using System.IO;

namespace LorveRia.Communication
{
    /// <summary>
    /// Users are keyed by ConnectionId, so one login can appear once per connection.
    /// </summary>
    public class OnlineUser //tous les sont utilisateurs du SR
    {
        public static string StorageFile { get; set; }
        public const string KickOutCommand = "{{KickedOut}}"; //command a afficher sur le back office au levé du joueur
        private const string fileName = "ConnectedUserChat_SR.json";

        /// <summary>
        /// Constructeur : initialise le fichier partagé ConnectedUserChat_SR.json de la liste des utilisateurs
        /// </summary>
        public OnlineUser()
        {
            if (string.IsNullOrWhiteSpace(StorageFile))
            {
                SetStorageFile();
            }
        }

        public static void SetStorageFile()
        {
            // Depends on OnlineDevices.StoragePath, so the users file sits next to the devices
            // file.
            StorageFile = Path.Combine(OnlineDevices.StoragePath, fileName);
            if (!File.Exists(StorageFile))
            {
                UsefullCommon.WriteJsonObjectToFile(ListOfOnLineUsers, StorageFile);
            }
        }

        public static ConcurrentDictionary<string, UserChat> _listOfOnLineUsers;

        public static ConcurrentDictionary<string, UserChat> ListOfOnLineUsers
        {
            get
            {
                if (_listOfOnLineUsers == null)
                {
                    _listOfOnLineUsers = new ConcurrentDictionary<string, UserChat>();
                }
                return _listOfOnLineUsers;
            }
            set
            {
                _listOfOnLineUsers = value;
            }
        }

        /// <summary>
        /// Écrit la liste de utilisateurs en ligne dans un fichier 
        /// La liste des utilisateurs online est en RAM; elle n'est écrite que si le fichier a le nom attendu
        /// </summary>
        private static bool TryWriteToFile()
        {
            try
            {
                // The file is written only when its name ends with the expected file name;
                // otherwise nothing is written and the result is still true.
                if (!string.IsNullOrWhiteSpace(StorageFile) && StorageFile.EndsWith(fileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    //1 utilisateur crée le json
                    UsefullCommon.WriteJsonObjectToFile(ListOfOnLineUsers, StorageFile);
                }
                return true;
            }
            catch (Exception e)
            {
                ErrorController.ManagedMailError(e, "OnlineUser.WriteToFile");
                return false;
            }
        }

        /// <summary>
        /// La liste des utilisateurs en ligne lue depuis le fichier
        /// </summary>
        /// <returns></returns>
        private static ConcurrentDictionary<string, UserChat> TryReadFromFile()
        {
            ConcurrentDictionary<string, UserChat> result = null;
            try
            {
                var cd = UsefullCommon.ReadJsonObjectFromFile<ConcurrentDictionary<string, UserChat>>(StorageFile);
                // An empty list read from the file gives null, the same as a failed read.
                if (cd != null && cd.Count > 0)
                    result = cd;
                return result;
            }
            catch (Exception e)
            {
                ErrorController.ManagedMailError(e, "OnlineUser.ReadFromFile");
                return result;
            }
        }

        /// <summary>
        /// Ajouter un utilisateur le username n'est pas un PK
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public bool TryAdd(UserChat user)
        {
            if (user == null)
                return false;

            UserChat existeUser;
            // A user without a login is refused, as is a ConnectionId that is already present.
            if (!string.IsNullOrWhiteSpace(user.Login) && !ListOfOnLineUsers.TryGetValue(user.ConnectionId, out existeUser) && ListOfOnLineUsers.TryAdd(user.ConnectionId, user))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ONLY USED FROM SERVER, FO PAGE cflush at onbeforeunload
        /// Supprime un utilisateur le username n'est pas un PK
        /// </summary>
        /// <param name="ConnectionId"></param>
        /// <returns></returns>
        public bool TryRemove(string ConnectionId)
        {
            UserChat user;
            if (!string.IsNullOrWhiteSpace(ConnectionId) && ListOfOnLineUsers.TryRemove(ConnectionId, out user))
            {
                return true;
            }
            return false;
        }
    }
}
