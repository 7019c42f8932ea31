namespace SyleTia.Classes.Platform.Device
{
    /// <summary>
    /// Voie propre à un fabricant pour poser le player propriétaire de l'appareil sans PC
    /// (kit du fabricant). Déclarée par l'hôte auprès de <see cref="DeviceOwnerSelfProvisioning.Register"/>.
    /// </summary>
    public interface IVendorDeviceOwnerProvisioner
    {
        /// <summary>Nom du fournisseur, pour le journal.</summary>
        string Name { get; }

        /// <summary>Vrai si la voie du fabricant est ouverte sur ce matériel.</summary>
        bool IsApplicable();

        /// <summary>
        /// Demande au kit du fabricant de poser <paramref name="adminComponent"/> (paquet/classe du
        /// récepteur) comme propriétaire ; vrai si la commande a été acceptée. Le résultat réel est
        /// vérifié à part.
        /// </summary>
        bool TrySetDeviceOwner(string adminComponent);
    }
}
