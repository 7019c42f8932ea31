using LorveRia.Controller;
using LorsaRo.DTO.DevicesCommunication;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using static LorveRia.UsefullCommon;

namespace LorveRia.Communication
{
    public class OnlineDevices
    {
        private const string fielName = "ConectedDevices_SR.json";
        private static string _StorageFile;
        public static string StoragePath { get; set; } //derrière serveur signalr

        public static string StorageFile
        {
            get
            {
                if (string.IsNullOrEmpty(_StorageFile))
                {
                    // Path.Combine throws if StoragePath is null, so StoragePath must be set
                    // first.
                    _StorageFile = Path.Combine(StoragePath, fielName);
                    if (!File.Exists(_StorageFile))
                    {
                        // The file is only created when a list already exists in memory, so the
                        // first read of this property does not create it.
                        if (_ConnectedDevices != null) //se cree dans la couches visio pour un seul fichier par site
                            WriteJsonObjectToFile(ConnectedDevices, _StorageFile);
                    }
                }
                return _StorageFile;
            }
            set
            {
                _StorageFile = value;
            }
        }

        /// <summary>
        /// Replaces any earlier storage file path; the file is written only when it is missing and
        /// a list already exists.
        /// </summary>
        public static void SetStorageFile(string StorageFolder)
        {
            StorageFile = Path.Combine(StorageFolder, fielName);

            if (!File.Exists(StorageFile))
            {
                if (_ConnectedDevices != null)
                    WriteJsonObjectToFile(ConnectedDevices, StorageFile);
            }
        }

        /// <summary>
        /// Constructeur : initialise le fichier partagé ConectedDevices_SR.json de la liste des bornes
        /// </summary>
        public OnlineDevices()
        {
            // The StorageFile getter builds the path from StoragePath, so it is rarely empty;
            // SetStorageFile runs mainly when StoragePath was empty.
            if (string.IsNullOrWhiteSpace(StorageFile))
            {
                SetStorageFile(StoragePath);
            }
        }

        public static ConcurrentDictionary<string, TicketsLive> _ConnectedDevices;
        public static ConcurrentDictionary<string, TicketsLive> ConnectedDevices
        {
            get
            {
                if (_ConnectedDevices == null)
                {
                    _ConnectedDevices = new ConcurrentDictionary<string, TicketsLive>();
                }

                return _ConnectedDevices;
            }
            set
            {
                _ConnectedDevices = value;
            }
        }

        /// <summary>
        /// Écrit la liste des périphériques en ligne dans un fichier 
        /// </summary>
        private static bool TryWriteToFile()
        {
            try
            {
                WriteJsonObjectToFile(ConnectedDevices, StorageFile);
                return true;
            }
            catch (Exception e)
            {
                ErrorController.ManagedMailError(e, "OnlineDevices.WriteToFile");
                return false;
            }
        }

        /// <summary>
        /// La liste des périphériques en ligne lue depuis le fichier
        /// </summary>
        /// <returns></returns>
        private static ConcurrentDictionary<string, TicketsLive> TryReadFromFile()
        {
            ConcurrentDictionary<string, TicketsLive> result = null;
            try
            {
                if (File.Exists(StorageFile))
                {
                    var cd = ReadJsonObjectFromFile<ConcurrentDictionary<string, TicketsLive>>(StorageFile);

                    if (cd != null && !cd.IsEmpty)
                        result = cd;
                }
                return result;
            }
            catch (Exception e)
            {
                ErrorController.ManagedMailError(e, "OnlineDevices.ReadFromFile");
                return result;
            }
        }

        /// <summary>
        /// Ajouter périphérique SignalR -- au moment de compiler les ticketWeb il faut que les périph soit déja ajoutés si on ne refresh pas la page de la borne sinon l'état réapparait dans le callsite originel avec statut=0
        /// </summary>
        /// <remarks>
        /// Appelées par le front office voir NotifyClient juste avant de compiler le ticketweb sur la page dans la logique métier
        /// alors que la page est plus rapide à compiler que le server signalR n'enregistre les infos des FO clone page du nav
        /// </remarks>
        /// <param name="ticket">SessionId</param>
        public bool TryAdd(TicketsLive ticket)
        {
            bool res = false;
            // The pre-check is not atomic; TryAdd alone decides the result if two adds race on the
            // same ConnectionId.
            var existe = ConnectedDevices.Where(c => c.Key == ticket.ConnectionId).Count();
            if (existe == 0)
            {
                // The first ticket for a ConnectionId wins; a later one with the same id is not
                // stored and gives false.
                res = ConnectedDevices.TryAdd(ticket.ConnectionId, ticket);
            }
            return res;
        }

        /// <summary>
        /// Supprimer périphérique SignalR appelé par le serveur
        /// </summary>
        /// <param name="connectionID">The connection id.</param>
        /// <returns></returns>
        public bool TryRemove(string connectionID)
        {
            TicketsLive ticketOut;
            return ConnectedDevices.TryRemove(connectionID, out ticketOut);
        }
    }
}
