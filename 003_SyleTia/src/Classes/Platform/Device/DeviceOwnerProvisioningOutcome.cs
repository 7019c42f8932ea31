namespace SyleTia.Classes.Platform.Device
{
    /// <summary>
    /// Issue d'une tentative de pose du propriétaire de l'appareil (<see cref="DeviceOwnerSelfProvisioning.TryAcquire"/>).
    /// </summary>
    public enum DeviceOwnerProvisioningOutcome
    {
        /// <summary>Le player était déjà propriétaire de l'appareil.</summary>
        AlreadyOwner,

        /// <summary>Le player est devenu propriétaire grâce à un fournisseur.</summary>
        Acquired,

        /// <summary>Auto-provisionnement indisponible : aucun fournisseur déclaré ou composant d'administration manquant.</summary>
        NotSupported,

        /// <summary>Aucun fournisseur ne s'applique à ce matériel.</summary>
        NoVendorApplicable,

        /// <summary>Au moins un fournisseur a été essayé sans que le player devienne propriétaire.</summary>
        VendorFailed
    }
}
