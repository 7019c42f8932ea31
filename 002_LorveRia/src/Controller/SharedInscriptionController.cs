using HtmlAgilityPack;
using LorveRia.Web;
using LorsaRo.DTO;
using LorsaRo.Enums.Inscription;
using LorsaRo.Extensions;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace LorveRia.Controller
{
    /// <summary>
    /// Static helpers for ordering services and building appointment confirmation messages; every
    /// method catches its own failures.
    /// </summary>
    public static class SharedInscriptionController
    {

        /// <summary>
        /// Ordonne les prestations dans l'ordre choisi dans la page Administration | Création de prestations.
        /// La colonne Libelle par défaut; La colonne Type_Tache secondaire; TaskPropFieldName (_TaskOrderVal) contient tous les propriétés supplémentaires souhaités pour la prestation ex: "ServiceOrdering|" & nb & "$$"
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static DataTable OrderListTask(this DataTable d, string TaskPropFieldName = "TaskProperties")
        {
            DataTable r;
            try
            {
                // A null table comes back as null; an empty table still goes through sorting and
                // comes back as a new table.
                if (d == null)
                    return d;//si pas de lignes pas d'ordonnancement nécessaire; on retourne la même liste

                // Without the properties column, only Type_Tache then Libelle decide the order.
                if (!d.Columns.Contains(TaskPropFieldName))
                {
                    DataView dv = new DataView(d)
                    {
                        Sort = "Type_Tache,Libelle"
                    };
                    return dv.ToTable();
                }

                // The work is done on a copy, so the caller's table never gets the three hidden
                // columns.
                DataTable dtask = d.Copy();
                dtask.Columns.Add(new DataColumn("_TaskOrderVal", typeof(Int32)));
                dtask.Columns.Add(new DataColumn("_TaskBtnColrVal", typeof(string)));
                dtask.Columns.Add(new DataColumn("_TaskBtnImgPath", typeof(string)));
                dtask.AcceptChanges();//important
                foreach (DataRow row in dtask.Rows)
                {
                    var inscriptionProp = Convert.ToString(row[TaskPropFieldName]);
                    // A missing or non-numeric ServiceOrdering gives 0, so such services sort
                    // before every service with a positive order.
                    Int32.TryParse(GetAdditionalInscriptionProp("ServiceOrdering", inscriptionProp), out int task);
                    row["_TaskOrderVal"] = task; //on dégroupe notre propriété sur un champ de valeur cachée pour trier
                    // Colour and image path are unpacked here once, so callers can read the hidden
                    // columns instead of parsing the properties string again.
                    row["_TaskBtnColrVal"] = GetAdditionalInscriptionProp("ServiceColor", inscriptionProp); //on ajoute en plus l'img et la couleur pour pouvoir les utiliser simplement ailleurs sans redéchiffrer les propriétés
                    row["_TaskBtnImgPath"] = GetAdditionalInscriptionProp("ServiceHasImg", inscriptionProp);
                }
                dtask.AcceptChanges();
                // Sort order: explicit order value first, then Type_Tache, then Libelle to break
                // ties.
                DataView dv2 = new DataView(dtask)
                {
                    Sort = "_TaskOrderVal,Type_Tache,Libelle"
                };
                r = dv2.ToTable();
            }
            catch
            {
                // On any failure, the input table is returned unsorted and unchanged.
                r = d;
            }
            return r;
        }

        /// <summary>
        /// charge un nameCollection From FieldData
        /// </summary>
        /// <param name="FieldData"></param>
        /// <returns></returns>
        public static string GetAdditionalInscriptionProp(string name, string FieldData)
        {
            string res = string.Empty;
            try
            {
                // The format is "name|value$$name|value$$", for example
                // "ServiceOrdering|3$$ServiceColor|red$$"; empty segments are dropped.
                string[] list = FieldData.Split(new[] { "$$" }, StringSplitOptions.RemoveEmptyEntries);
                //construction d'une name value collection avec extraction des valeurs de la chaine custom des props inscr
                var col = new NameValueCollection();
                foreach (var item in list)
                {
                    if (!string.IsNullOrEmpty(item) && item.Contains("|"))
                    {

                        // RemoveEmptyEntries means "|x" gives one part and is skipped. Parts after
                        // the second are ignored, so a value cannot contain '|'.
                        string[] scmd = item.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                        if (scmd.Length > 1)
                        {
                            string commad = scmd[0];
                            string cond = scmd[1];
                            if (!string.IsNullOrWhiteSpace(commad))
                            {
                                // NameValueCollection.Add keeps duplicates, and reading them back
                                // joins the values with commas, so "A|1$$A|2" gives "1,2" for A.
                                col.Add(commad, cond); //construire nameValue collection
                            }
                        }
                    }
                }
                //lecture des chaines spécifiées
                if (col[name] != null)
                {
                    res = col[name];
                }
            }
            catch (Exception ex)
            {
                // A null FieldData fails on Split and ends up here, so the result is an empty
                // string plus an error mail.
                ErrorController.ManagedMailError(ex, "GetAdditionalInscriptionProp ERROR : name:" + name + " FieldData:" + FieldData);
            }
            return res;
        }



        /// <summary>
        /// Transforme en message client stylé le traitement de la confirmation de rdv. DateMin & DateMax = jours
        /// </summary>
        /// <param name="DateMin"></param>
        /// <param name="DateMax"></param>
        /// <param name="typedCode"></param>
        /// <returns></returns>
        public static string GetMessageConfirmationRendezVous(string DateMin, string DateMax, string typedCode, int retour, CultureInfo culture, out int delay)
        {
            // DateMin and DateMax are hour offsets from the appointment, and can be negative for
            // before it.
            double min = ExtensionString.ToDouble(DateMin);
            double max = ExtensionString.ToDouble(DateMax);
            string res = string.Empty;
            // Delay is in milliseconds: 5000 on success, 6000 for the two error codes, 8000 when
            // the time is outside the window.
            delay = 5000;
            string PrintTitle = retour != (int)CodeRetourConfirmRDV.OK ?
             string.Format(UsefullCommon.GetResourcesInscription("TitleError", culture), typedCode) : string.Format(UsefullCommon.GetResourcesInscription("TitleOK", culture), typedCode);

            if (retour == (int)CodeRetourConfirmRDV.OK)
            {
                res = string.Format(UsefullCommon.GetResourcesInscription("ConfirmationRDVOK", culture), PrintTitle);
            }
            else if (retour == (int)CodeRetourConfirmRDV.TooManyResult)
            {
                delay = 6000;
                res = string.Format(UsefullCommon.GetResourcesInscription("ErrorOccuredManyResults", culture), PrintTitle);
            }
            else if (retour == (int)CodeRetourConfirmRDV.Error)
            {
                delay = 6000;
                res = string.Format(UsefullCommon.GetResourcesInscription("ErrorOccured", culture), PrintTitle);
            }
            else
            {
                delay = 8000;
                // The minimum is shown as an absolute value; the before/after word comes from the
                // sign of max only. For example, min -2 and max -0.5 give "2:00", "0:30" and
                // "Avant".
                var startDate = TimeSpan.FromHours(Math.Abs(min));
                var endDate = TimeSpan.FromHours(max);
                //entre min & max
                res = string.Format(UsefullCommon.GetResourcesInscription("ProblemeConfirmationRDV", culture), ((int)Math.Abs(startDate.TotalHours)).ToString(culture) + startDate.ToString(@"\:mm", culture), ((int)Math.Abs(endDate.TotalHours)).ToString(culture) + endDate.ToString(@"\:mm", culture), max < 0 ? UsefullCommon.GetResourcesInscription("Avant", culture) : UsefullCommon.GetResourcesInscription("Apres", culture), PrintTitle);
            }
            return res;
        }


		/// <summary>
		/// determine si on peut confirmer la fiche en fonction de l'heure de fiche et des heures requisent
		/// </summary>
		/// <param name="statut_Inscription"></param>
		/// <param name="type_Inscription"></param>
		/// <param name="confirmReq"></param>
		/// <param name="dateRdv"></param>
		/// <param name="siteLocalTime"></param>
		/// <param name="minConfirmHourNB"></param>
		/// <param name="maxConfirmHourNB"></param>
		/// <returns></returns>
		public static bool IsRDVConfirmationTimeReached(int statut_Inscription, int type_Inscription, bool confirmReq, DateTime dateRdv, DateTime siteLocalTime, double minConfirmHourNB, double maxConfirmHourNB)
        {
            // The non-short-circuit & evaluates both sides; both must be true.
            if ((statut_Inscription == (int)Statut_Inscription.EnCours) & confirmReq)
            {
                if (type_Inscription == (int)Type_Inscription.RDV)
                {
                    // Both bounds are inclusive and are hour offsets from dateRdv. For example,
                    // min -2 and max 0.5 accept 08:00 to 10:30 for a 10:00 appointment. A window
                    // is only reached if min ≤ max.
                    if (siteLocalTime >= dateRdv.AddHours(minConfirmHourNB) && siteLocalTime <= dateRdv.AddHours(maxConfirmHourNB))
                    {
                        return true;
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Récupère le HtmlTicket à partir d'une URL sans levée d'exception (voir ReadWebServiceAsStringAsync).
        /// À utiliser quand l'appelant a son propre parsing & fallback,
        /// ou quand il cherche toutes les raisons d'échec possibles.
        /// </summary>
        /// <param name="ticketURL">rendezVous (StandardRetourInscription.rendezVous)</param>
        /// <returns></returns>
        public static async Task<string> GetRawHtmlFromURLAsync(string ticketURL) => await GetRawHtmlFromURLAsync(ticketURL, forceAttempt: false).ConfigureAwait(false);

        /// <summary>
        /// Variante avec flag forceAttempt : voir ConnectionWeb.ReadWebServiceAsStringAsync(url, forceAttempt).
        /// </summary>
        public static async Task<string> GetRawHtmlFromURLAsync(string ticketURL, bool forceAttempt)
        {
            // Returns an empty string on any failure, so callers cannot tell an empty page from a
            // failed request.
            string web = string.Empty;
            try
            {
                //get from url
                web = await ConnectionWeb.ReadWebServiceAsStringAsync(ticketURL, forceAttempt).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                TracerLog.WriteLogError($"GetRawHtmlFromURLAsync échec (forceAttempt={forceAttempt}) sur " + ticketURL, ex);
                web = string.Empty;
            }
            return web;
        }
    }
}
