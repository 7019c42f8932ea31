/*
 * Device row with site, label, immat, info, properties, type, status and audit fields; unlike
 * DeviceRemoteAccessInfo, site, type and status are nullable here.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_DeviceDataModel
    {
        public int IDDevice { get; set; }
        public int? IDFSite { get; set; }
        public string Libelle_Device { get; set; }
        public string ImmatDevice { get; set; }
        public string Infos { get; set; }
        public string Properties { get; set; }
        public int? Type_Device { get; set; }
        public int? Statut_Device { get; set; }
        public DateTime? Date_Creation { get; set; }
        public DateTime? Date_Modification { get; set; }
        public string Auteur { get; set; }
    }
}
