using System;
using System.Collections.Generic;

namespace LorsaRo.DTO.Security
{
    /// <summary>
    /// Access description of one layout. The allowed lists start empty, not null, so callers can
    /// add to them at once.
    /// </summary>
    public class LayoutRightManager
    {
        public int layoutStatus { get; set; }   //Status de la playlist.
        public List<String> layoutAllowedUserList { get; set; } = new List<string>();  //list d'utilisateur qui font office d'exception
        public List<String> layoutAllowedSiteList { get; set; } = new List<string>();   //list de site qui font office d'exception
        public List<String> layoutAllowedProfilList { get; set; } = new List<string>();     //list de profils qui font office d'exception
        /// <summary>
        /// Both timestamps default to UTC creation time of this object, not to any stored value.
        /// </summary>
        public DateTime layoutCreationDateTime { get; set; } = DateTime.UtcNow;     //Date de création de l'objet
        public string layoutFullPath { get; set; } = String.Empty; //chemin d'accès.
        public string layoutName { get; set; } = String.Empty; //Nom de la playlist.
        public string layoutDescription { get; set; } = String.Empty; //Description de la playlist.
        public string layoutCreatorIdentifier { get; set; } = String.Empty;  //Identifiant du créateur de la playlist.
        public DateTime layoutUpdateDateTime { get; set; } = DateTime.UtcNow;  //Date de modification de l'objet
        public string layoutUpdaterIdentifier { get; set; } = String.Empty; //Identifiant du modificateur de la playlist.
        /// <summary>
        /// Holds the whole layout configuration as one string.
        /// </summary>
        public string layoutProperties { get; set; } = string.Empty;     //Contient toute la configuration de la playlist.

    }
}
