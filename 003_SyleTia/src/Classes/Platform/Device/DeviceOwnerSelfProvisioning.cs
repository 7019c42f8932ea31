using System;
using System.Collections.Generic;

namespace SyleTia.Classes.Platform.Device
{
    /// <summary>
    /// Pose du propriétaire de l'appareil lorsqu'il ne l'est pas, dégradé sans jamais rien faire de nocif.
    /// </summary>
    /// <remarks>
    /// <para>Un fournisseur n'est essayé que si <see cref="IVendorDeviceOwnerProvisioner.IsApplicable"/> passe ; le résultat est ensuite vérifié
    /// par <see cref="IsAlreadyDeviceOwnerHook"/>. Aucune invite, aucun câble, aucune action du PC.</para>
    /// <para>Un fournisseur est un type, jamais un test sur la marque. Une détection ou une commande en échec est tracée, jamais propagée :
    /// une machine dont la voie sans PC est bloquée est un cas régulier.</para>
    /// </remarks>
    public static class DeviceOwnerSelfProvisioning
    {
        /// <summary>Le player consulte lui-même le gestionnaire de l'appareil : <c>TRUE</c> quand il en est propriétaire.</summary>
        public static Func<bool> IsAlreadyDeviceOwnerHook { get; set; }

        /// <summary>Composant d'administration de l'appareil (<c>paquet/classe du récepteur</c>).</summary>
        public static string AdminComponent { get; set; }

        /// <summary>Fournisseurs reconnus, dans l'ordre d'essai.</summary>
        public static IReadOnlyList<IVendorDeviceOwnerProvisioner> Vendors => _vendors;
        /// <summary>
        /// Kept in registration order, which is the order TryAcquire tries the vendors.
        /// </summary>
        private static readonly List<IVendorDeviceOwnerProvisioner> _vendors = new();

        /// <summary>
        /// Déclare un fournisseur. Idempotent par type.
        /// </summary>
        public static void Register(IVendorDeviceOwnerProvisioner vendor)
        {
            if (vendor is null)
            {
                return;
            }
            // The match is on the exact runtime type, so a second instance of the same type is
            // ignored while a subclass is still added.
            foreach (IVendorDeviceOwnerProvisioner registered in _vendors)
            {
                if (registered.GetType() == vendor.GetType())
                {
                    return;
                }
            }
            // Not synchronized; registration and TryAcquire are expected not to run at the same
            // time.
            _vendors.Add(vendor);
        }

        /// <summary>Remet tout à plat. Utilisé par les tests, jamais par le produit.</summary>
        public static void ResetForTests()
        {
            _vendors.Clear();
            IsAlreadyDeviceOwnerHook = null;
            AdminComponent = null;
        }

        private static bool IsAlreadyOwner()
        {
            // Without a hook, ownership counts as never held, so TryAcquire cannot report
            // Acquired.
            return IsAlreadyDeviceOwnerHook?.Invoke() ?? false;
        }

        /// <summary>
        /// Tente d'obtenir le propriétaire de l'appareil, avec le premier fournisseur dont la voie sans PC est ouverte.
        /// </summary>
        public static DeviceOwnerProvisioningOutcome TryAcquire(Action<string> trace = null)
        {
            // Checked first, so an owned device returns AlreadyOwner even with no vendors or
            // component set.
            if (IsAlreadyOwner())
            {
                return DeviceOwnerProvisioningOutcome.AlreadyOwner;
            }
            // Read once, so every vendor receives the same component even if the property changes
            // during the loop.
            string adminComponent = AdminComponent;
            if (_vendors.Count == 0 || string.IsNullOrWhiteSpace(adminComponent))
            {
                Trace(trace, "[DeviceOwner] auto-provisionnement indisponible (aucun fournisseur ou composant manquant)");
                return DeviceOwnerProvisioningOutcome.NotSupported;
            }
            bool appliesToSomething = false;
            foreach (IVendorDeviceOwnerProvisioner candidate in _vendors)
            {
                bool applicable;
                try
                {
                    applicable = candidate.IsApplicable();
                }
                catch (Exception ex)
                {
                    Trace(trace, $"[DeviceOwner] {candidate.Name} : détection en échec ({ex.Message})");
                    // A failed detection counts as not applicable and does not set
                    // appliesToSomething.
                    continue;
                }
                if (applicable)
                {
                    appliesToSomething = true;
                    Trace(trace, $"[DeviceOwner] tentative par {candidate.Name}…");
                    try
                    {
                        // The command's own result is not trusted; success is judged only by the
                        // ownership check that follows.
                        candidate.TrySetDeviceOwner(adminComponent);
                    }
                    catch (Exception ex)
                    {
                        Trace(trace, $"[DeviceOwner] {candidate.Name} : commande en échec ({ex.Message})");
                    }
                    // Reached even after the command threw, since the command may have taken
                    // effect before failing.
                    if (IsAlreadyOwner())
                    {
                        Trace(trace, $"[DeviceOwner] propriétaire de l'appareil posé par {candidate.Name}");
                        // The first vendor that yields ownership ends the loop; later vendors are
                        // never tried.
                        return DeviceOwnerProvisioningOutcome.Acquired;
                    }
                }
            }
            // NoVendorApplicable means nothing matched this hardware, while VendorFailed means at
            // least one vendor ran and ownership was still missing.
            if (!appliesToSomething)
            {
                Trace(trace, "[DeviceOwner] aucun kit de fabricant reconnu sur ce matériel (voie sans PC indisponible)");
                return DeviceOwnerProvisioningOutcome.NoVendorApplicable;
            }
            Trace(trace, "[DeviceOwner] un fournisseur a été essayé sans succès");
            return DeviceOwnerProvisioningOutcome.VendorFailed;
        }

        private static void Trace(Action<string> trace, string message)
        {
            try
            {
                // A throwing trace callback is swallowed so logging never changes the outcome.
                trace?.Invoke(message);
            }
            catch
            {
                // Journaliser ne doit jamais faire échouer la pose.
            }
        }
    }
}
