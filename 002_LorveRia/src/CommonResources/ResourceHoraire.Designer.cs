namespace LorveRia.CommonResources {
    using System;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourceHoraire {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceHoraire() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LorveRia.CommonResources.ResourceHoraire", typeof(ResourceHoraire).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Autres informations.
        /// </summary>
        internal static string Autres_Infos {
            get {
                return ResourceManager.GetString("Autres_Infos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date exception.
        /// </summary>
        internal static string Date_Exception {
            get {
                return ResourceManager.GetString("Date_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dimanche.
        /// </summary>
        internal static string Dimanche {
            get {
                return ResourceManager.GetString("Dimanche", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exception.
        /// </summary>
        internal static string Exception {
            get {
                return ResourceManager.GetString("Exception", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Comportement sur les jours d&apos;exception.
        /// </summary>
        internal static string ExpFerm {
            get {
                return ResourceManager.GetString("ExpFerm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouverture sur les jours d&apos;exception.
        /// </summary>
        internal static string ExpOuv {
            get {
                return ResourceManager.GetString("ExpOuv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fermée.
        /// </summary>
        internal static string Ferme {
            get {
                return ResourceManager.GetString("Ferme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La fermeture doit être avant ouverture.
        /// </summary>
        internal static string Fermeture {
            get {
                return ResourceManager.GetString("Fermeture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Horaire : Fermeture.
        /// </summary>
        internal static string FermeTxt {
            get {
                return ResourceManager.GetString("FermeTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Horaire de fermeture.
        /// </summary>
        internal static string GroupHoraire {
            get {
                return ResourceManager.GetString("GroupHoraire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Horaire d&apos;établissement.
        /// </summary>
        internal static string Horaire {
            get {
                return ResourceManager.GetString("Horaire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Horaire de rendez-vous.
        /// </summary>
        internal static string HoraireRDV {
            get {
                return ResourceManager.GetString("HoraireRDV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Horaire de ticket.
        /// </summary>
        internal static string HoraireTicket {
            get {
                return ResourceManager.GetString("HoraireTicket", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à H.
        /// </summary>
        internal static string Hour {
            get {
                return ResourceManager.GetString("Hour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à h.
        /// </summary>
        internal static string Hourshortexpression {
            get {
                return ResourceManager.GetString("Hourshortexpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Jour.
        /// </summary>
        internal static string Jour {
            get {
                return ResourceManager.GetString("Jour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Jour ou date.
        /// </summary>
        internal static string Jour_ou_Date {
            get {
                return ResourceManager.GetString("Jour_ou_Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Maximum de RDV par tranche horaire.
        /// </summary>
        internal static string MaxRDV {
            get {
                return ResourceManager.GetString("MaxRDV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Même si le jour moins 1.
        /// </summary>
        internal static string Memejour {
            get {
                return ResourceManager.GetString("Memejour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à mn.
        /// </summary>
        internal static string Minshorexpression {
            get {
                return ResourceManager.GetString("Minshorexpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Minutes.
        /// </summary>
        internal static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mois.
        /// </summary>
        internal static string Mois {
            get {
                return ResourceManager.GetString("Mois", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à NA.
        /// </summary>
        internal static string NA {
            get {
                return ResourceManager.GetString("NA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nombre de jours minimum entre chaque poses.
        /// </summary>
        internal static string NBOfDays {
            get {
                return ResourceManager.GetString("NBOfDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ouvert : Ouverture.
        /// </summary>
        internal static string OuvertTxt {
            get {
                return ResourceManager.GetString("OuvertTxt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Horaire d&apos;ouverture.
        /// </summary>
        internal static string Ouverture {
            get {
                return ResourceManager.GetString("Ouverture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Période.
        /// </summary>
        internal static string Periode {
            get {
                return ResourceManager.GetString("Periode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date début.
        /// </summary>
        internal static string PeriodeDeb {
            get {
                return ResourceManager.GetString("PeriodeDeb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Date fin.
        /// </summary>
        internal static string PeriodeFin {
            get {
                return ResourceManager.GetString("PeriodeFin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Périodicité.
        /// </summary>
        internal static string Periodicite {
            get {
                return ResourceManager.GetString("Periodicite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à RDV disponibles.
        /// </summary>
        internal static string RDVDispo {
            get {
                return ResourceManager.GetString("RDVDispo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Recherche des horaires par...
        /// </summary>
        internal static string Recherche_Horaire {
            get {
                return ResourceManager.GetString("Recherche_Horaire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Secondes.
        /// </summary>
        internal static string Secondes {
            get {
                return ResourceManager.GetString("Secondes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à sec.
        /// </summary>
        internal static string Secondesshortexpression {
            get {
                return ResourceManager.GetString("Secondesshortexpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Statut.
        /// </summary>
        internal static string Statut {
            get {
                return ResourceManager.GetString("Statut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous ne pouvez pas prendre RDV après la date du {0}.
        /// </summary>
        internal static string TextDateDepasse {
            get {
                return ResourceManager.GetString("TextDateDepasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous avez atteind le maximum de rdv.
        /// </summary>
        internal static string TextMaxRDVAtteind {
            get {
                return ResourceManager.GetString("TextMaxRDVAtteind", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Tranche horaire.
        /// </summary>
        internal static string TrancheHoraire {
            get {
                return ResourceManager.GetString("TrancheHoraire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type.
        /// </summary>
        internal static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il n&apos;est pas possible d&apos;ajouter plus de 60 règles d&apos;exceptions.
        /// </summary>
        internal static string WarningExcep {
            get {
                return ResourceManager.GetString("WarningExcep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Semaine.
        /// </summary>
        internal static string Week {
            get {
                return ResourceManager.GetString("Week", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Horaire de travail.
        /// </summary>
        internal static string WeekHoraire {
            get {
                return ResourceManager.GetString("WeekHoraire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Année.
        /// </summary>
        internal static string Year {
            get {
                return ResourceManager.GetString("Year", resourceCulture);
            }
        }
    }
}
