using System;
using System.Globalization;
using System.Linq;

namespace LorsaRo.DTO.Azure
{
    /// <summary>
    /// Speech voice description as listed by the Azure speech service.
    /// </summary>
    [Serializable]
    public class AzureVoice
    {
        public enum Gender
        {
            Female,
            Male
        }
        /// <summary>
        /// The voice identifier.
        /// </summary>
        public string Name { get; set; }

        public string DisplayName { get; set; }

        // NOTE : DEPRECAED par AZURE
        public string LocalName { get; set; }
        
        // NOTE : DEPRECAED par AZURE
        public string ShortName { get; set; }

        /// <summary>
        /// Raw gender text from the service; eGender is derived from it.
        /// </summary>
        public string strGender { get; set; }

        /// <summary>
        /// The voice gender.
        /// </summary>
        public Gender eGender
        {
            // Null, blank or any value other than "Female" (any case) gives Male.
            get
            {
                if (string.IsNullOrWhiteSpace(strGender))
                    return Gender.Male;

                if (strGender.Equals("Female", StringComparison.InvariantCultureIgnoreCase))
                    return Gender.Female;

                return Gender.Male;
            }
        }
        /// <summary>
        /// Retour direct à l'api Azur de la localisation de l'utilisateur, il s'agit de la culture en ISO lettre moins de 5 caractères :  "fr-FR" ou "cmn-CN"
        ///  Pourquoi cette propriété string et pas une propriété de CultureInfo : Le serveur (Azur) peut répondre une culture qui n'existe pas cotés Winndows ==> new CultureInfo est en exceptyion.
        ///  https://docs.microsoft.com/fr-fr/dotnet/api/system.configuration.applicationsettingsbase.setpropertyvalue?view=netframework-4.8
        ///  If the value provided is an empty string (""), the Globalization.CultureInfo.InvariantCulture is used.
        /// </summary>
        public string Locale { get; set; }

        /// <summary>
        /// The voice type (Standard or Neural).
        /// </summary>
        public string VoiceType { get; set; }

        /// <summary>
        /// Status de la voix azure.
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// Lance 2 premières lettres de la culture
        /// </summary>
        public string CultureTwoLetterISOLanguageName
        {
            get
            {
                // For example "fr-FR" gives "fr"; a single character or a blank locale gives "".
                if (!string.IsNullOrWhiteSpace(Locale) && Locale.Length>1)
                return Locale.Substring(0, 2).ToLower();
                return "";//cmn-CN
            }
        }

        /// <summary>
        /// Native culture name for Locale, looked up by name without creating a CultureInfo, so
        /// unknown locales do not throw.
        /// </summary>
        public string CultureName
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Locale) && Locale.Length > 1)
                {
                    // Scans every culture on each read; the comparison ignores case.
                    CultureInfo cri = CultureInfo.GetCultures(CultureTypes.AllCultures).Where(f => f.Name.Equals(Locale, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                    if (cri != null)
                        return cri.NativeName;

                    // An unknown locale such as "cmn-CN" is returned as is, with the
                    // "(NativeNameNoFound)" suffix.
                    return Locale + " (NativeNameNoFound)";//cmn-CN
                }
                return "";
            }
        }

        /// <summary>
        /// For System.Text.Json 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="displayName"></param>
        /// <param name="localName"></param>
        /// <param name="shortName"></param>
        /// <param name="strGender"></param>
        /// <param name="locale"></param>
        /// <param name="voiceType"></param>
        /// <param name="status"></param>
        public AzureVoice(string name, string displayName, string localName, string shortName, string strGender, string locale, string voiceType, string status)
        {
            // Every member is set from the arguments; none is validated.
            Name = name;
            DisplayName = displayName;
            LocalName = localName;
            ShortName = shortName;
            this.strGender = strGender;
            Locale = locale;
            VoiceType = voiceType;
            Status = status;
        }

    }
}
