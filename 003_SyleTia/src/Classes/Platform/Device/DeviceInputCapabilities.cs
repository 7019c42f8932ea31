namespace SyleTia.Classes.Platform.Device
{
    /// <summary>
    /// Ce que l'appareil sait faire comme entrée, du point de vue du player.
    ///
    /// <para>Statique à dessein : la réponse dépend de la plateforme, qui pose <see cref="HasTouchScreen"/> ; le reste du code
    /// n'interroge que ce registre.</para>
    /// </summary>
    public static class DeviceInputCapabilities
    {
        /// <summary>Demandé à l'action de la plateforme, posée par celle-ci.</summary>
        public static System.Func<bool> HasTouchScreen { get; set; }

        /// <summary>Réponse prudente quand rien n'a été posé ou que la plateforme échoue : faux, pour n'afficher aucun bouton à tort.</summary>
        public static bool HasTouchScreenOrFalse
        {
            get
            {
                try
                {
                    // The platform function is called on every read, so the answer is never
                    // cached.
                    return HasTouchScreen?.Invoke() ?? false;
                }
                catch
                {
                    // A throwing platform check is treated the same as no platform at all.
                    return false; // aucun bouton affiché à tort
                }
            }
        }
    }
}
