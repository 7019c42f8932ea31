namespace SyleTia.Properties
{
    using System.Configuration;

    /// <summary>
    /// Réglages utilisateur de l'ancien lecteur (.NET Framework, fichier user.config), lus une
    /// seule fois par SettingManagement.TryMigrate sous Windows pour les reprendre en JSON.
    /// </summary>
    public sealed partial class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [UserScopedSetting]
        public string serverRoot
        {
            get { return (string)this["serverRoot"]; }
            set { this["serverRoot"] = value; }
        }

        [UserScopedSetting]
        public string AppLang
        {
            get { return (string)this["AppLang"]; }
            set { this["AppLang"] = value; }
        }

        [UserScopedSetting]
        public string CompteCountry
        {
            get { return (string)this["CompteCountry"]; }
            set { this["CompteCountry"] = value; }
        }

        [UserScopedSetting]
        public string dataLocation
        {
            get { return (string)this["dataLocation"]; }
            set { this["dataLocation"] = value; }
        }

        [UserScopedSetting]
        public string DefaultPrinter
        {
            get { return (string)this["DefaultPrinter"]; }
            set { this["DefaultPrinter"] = value; }
        }

        [UserScopedSetting]
        public int FPS
        {
            get { return (int)this["FPS"]; }
            set { this["FPS"] = value; }
        }

        [UserScopedSetting]
        public int IDCompte
        {
            get { return (int)this["IDCompte"]; }
            set { this["IDCompte"] = value; }
        }

        [UserScopedSetting]
        public int IDSite
        {
            get { return (int)this["IDSite"]; }
            set { this["IDSite"] = value; }
        }

        [UserScopedSetting]
        public string ImmatDevice
        {
            get { return (string)this["ImmatDevice"]; }
            set { this["ImmatDevice"] = value; }
        }

        [UserScopedSetting]
        public string JsonOther
        {
            get { return (string)this["JsonOther"]; }
            set { this["JsonOther"] = value; }
        }

        [UserScopedSetting]
        public System.DateTime LastRestart
        {
            get { return (System.DateTime)this["LastRestart"]; }
            set { this["LastRestart"] = value; }
        }

        [UserScopedSetting]
        public string LibelleDevice
        {
            get { return (string)this["LibelleDevice"]; }
            set { this["LibelleDevice"] = value; }
        }

        [UserScopedSetting]
        public string RestartTime
        {
            get { return (string)this["RestartTime"]; }
            set { this["RestartTime"] = value; }
        }

        [UserScopedSetting]
        public string serverProxy
        {
            get { return (string)this["serverProxy"]; }
            set { this["serverProxy"] = value; }
        }

        [UserScopedSetting]
        public string SiteCountry
        {
            get { return (string)this["SiteCountry"]; }
            set { this["SiteCountry"] = value; }
        }

        [UserScopedSetting]
        public string TimeZone
        {
            get { return (string)this["TimeZone"]; }
            set { this["TimeZone"] = value; }
        }

        [UserScopedSetting]
        public int TypeCompte
        {
            get { return (int)this["TypeCompte"]; }
            set { this["TypeCompte"] = value; }
        }

        [UserScopedSetting]
        public string UpdateURL
        {
            get { return (string)this["UpdateURL"]; }
            set { this["UpdateURL"] = value; }
        }

        [UserScopedSetting]
        public bool UseHardwareAcceleration
        {
            get { return (bool)this["UseHardwareAcceleration"]; }
            set { this["UseHardwareAcceleration"] = value; }
        }
    }
}
