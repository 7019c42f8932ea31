namespace LorsaRo.DTO.DevicesCommunication;

/// <summary>Résultat d'une commande polée par un appareil client : on lui envoie une commande
/// récurrente jusqu'à obtenir une réponse, sur des serveurs différents, avec distinction de retour. Le matériel réponse dans un
/// message montant dont le MessageTitle est au format reponseLegacy|RequestId|valeur retour.
/// Vu la rareté on ne met pas en place de signalR proprement dit pour les phases de requêtes à valeur de retour en mode
/// "Envoi périodique d'instructions" (30's)</summary>
public class DeviceRequestResponse
{
    /// <summary>
    /// A link to the earlier run when the request is executed again; null on the first run.
    /// </summary>
    public DeviceRequestResponse? Previous { get; set; } // > 0 si la requête à déjà été menée et des retours obtenus et qu'une re-éxécution est lancée.
    public string RequestId { get; set; } = null!;
    public string Command { get; set; } = null!;
    public string? ImmatDevice { get; set; }
    public int IDDevice { get; set; }
    public int IDCompte { get; set; }//juste pour crypto
    public DateTime RequestedAtUtc { get; set; }
    /// <summary>
    /// 0 means the server made the request; otherwise it holds the agent's ticket.
    /// </summary>
    public int RequestedByAgent { get; set; } // 0 si l'appelant est non agent (Serveur) et IDTicket si l'appelant est un agent (...callar.agent)
    /// <summary>
    /// The URL the device used to reach the back end for the downward request.
    /// </summary>
    public string? RequestedUrl { get; set; } // Externe si l'appelant est l'url avec lequel le matériel a communiqué la requête descendante vers le back.
    /// <summary>
    /// Stays null while no response has arrived.
    /// </summary>
    public DateTime? RespondedAtUtc { get; set; }
    public bool Success { get; set; }
    public string? Outcome { get; set; }
    public string? Detail { get; set; }
    public string? ServerUrl { get; set; }
    public string? PlayerVersion { get; set; }

    /// <summary>JSON de configuration recu d'un player Optima (opaque, jamais interprété par le back).</summary>
    public string? SettingsJson { get; set; }

    /// <summary>Nom du fichier de config cible sur le player Optima (config_&lt;mac&gt;.json).</summary>
    public string? SettingsFileName { get; set; }
}
