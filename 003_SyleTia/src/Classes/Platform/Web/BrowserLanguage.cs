using System;
using System.Globalization;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.Web
{
    /// <summary>
    /// Langue d'affichage du navigateur embarqué : conversion du code de
    /// langue du player en tag RFC 5646, et dossier de données associé à
    /// une langue différente de celle du device.
    /// </summary>
    public static class BrowserLanguage
    {
        /// <summary>
        /// Tag RFC 5646 de la langue d'affichage en mémoire (<see cref="AppContextParams.Lng"/>),
        /// ou null s'il est inconnu.
        /// </summary>
        public static string? CurrentTag() => ToTag(AppContextParams.Lng);

        /// <summary>
        /// Tag RFC 5646 de la langue enregistrée dans les réglages du device, ou null s'il est inconnu.
        /// </summary>
        public static string? DeviceTag() => ToTag(SettingsHelper.AppSettings?.AppLang);

        /// <summary>
        /// Code de langue du player → tag RFC 5646 (nom de la culture).
        /// <c>en</c> → <c>en-GB</c>. <c>null</c> pour un code vide ou une
        /// culture inconnue.
        /// </summary>
        public static string? ToTag(string? lng)
        {
            if (string.IsNullOrWhiteSpace(lng)) return null;

            try
            {
                // GetCultureInfo with the empty name would give the invariant culture; the blank
                // check above prevents that, and the empty-name test below covers any remaining
                // case.
                var tag = CultureInfo.GetCultureInfo(lng.Trim()).Name;
                // The neutral "en" is mapped to a British English tag; other neutral cultures such
                // as "fr" are returned unchanged.
                if (string.Equals(tag, "en", StringComparison.OrdinalIgnoreCase))
                    return "en-GB";
                return string.IsNullOrEmpty(tag) ? null : tag;
            }
            catch (CultureNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// Dossier de données d'une session servie dans <paramref name="tag"/> :
        /// le dossier de base si le tag est inconnu ou égal à celui du device,
        /// sinon <c>&lt;dossier&gt;-&lt;tag&gt;</c>. Pur — aucun I/O.
        /// </summary>
        public static string UserDataFolderFor(string baseFolder, string? tag, string? deviceTag)
            => tag is null || string.Equals(tag, deviceTag, StringComparison.OrdinalIgnoreCase)
                ? baseFolder
                : baseFolder + "-" + tag;

        /// <summary>
        /// Hook plateforme appliquant nativement une langue (tag RFC 5646).
        /// </summary>
        public static Action<string>? PlatformApply { get; set; }
    }
}
