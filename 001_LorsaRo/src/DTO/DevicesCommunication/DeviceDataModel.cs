namespace LorsaRo.DTO.DevicesCommunication;

/// <summary>Represents a device record including joined site and type labels.</summary>
public class DeviceDataModel
{
    /// <summary>
    /// The nullable columns stay null when a value is absent from the source row.
    /// </summary>
    public int IDDevice { get; set; }

    public int? IDFSite { get; set; }

    public string Libelle_Device { get; set; }

    public string ImmatDevice { get; set; }

    public string Infos { get; set; }

    public string Properties { get; set; }

    public int? Type_Device { get; set; }

    public int? Statut_Device { get; set; }

    /// <summary>
    /// Null dates mean the timestamp was never recorded, not the minimum date.
    /// </summary>
    public DateTime? Date_Creation { get; set; }

    public DateTime? Date_Modification { get; set; }

    public string Auteur { get; set; }

    /// <summary>Site name joined from the site table.</summary>
    public string Libelle_Site { get; set; }

    /// <summary>Device type label joined from code tables.</summary>
    public string Type_LibelleDevice { get; set; }

    /// <summary>Device status label joined from code tables.</summary>
    public string Statut_LibelleDevice { get; set; }
}
