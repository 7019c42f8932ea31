/*
 * Builds opening-hours text for display widgets. One path downloads a timetable string, caches it
 * by URL for 7200 seconds in the shared MemoryCache, and can reflow it for vertical scrolling. The
 * other path turns a DataTable of regular days and dated exceptions into localised text. A first
 * pass collects each day's slots into a map keyed by day number, with negative keys for exception
 * dates. A second pass walks that map, merging consecutive days with identical hours into ranges.
 * It then lists the exceptions after a marker key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using LorveRia.Web;
using LorsaRo.Extensions;
using System.Globalization;
using LorveRia.CommonResources;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNet.SignalR.Client.Http;
using System.Web;
using LorveRia.Tools;
using Microsoft.AspNetCore.SignalR.Client;
using System.Net.Http;

namespace LorveRia.Widget
{
    public static class HoraireManagement
    {
        private static string HoraireTextAsVerticalScroll(string text, string ScrollingDirection)
        {
            string retour = text;
            // Only the "vertical" direction changes the text. Each comma, and each " :  "
            // (followed by two spaces), is followed by a line break and a dash, so "a,b" becomes
            // "a,<br /> - b".
            if (ScrollingDirection == "vertical")
            {
                retour = retour.Replace(",", ",<br /> - ");
                retour = retour.Replace(" :  ", ":<br /> - ");
            }
            return retour;
        }

        public static async Task<string> GetHoraireStringAsync(string url, string ScrollingDirection)
        {
            string retour = String.Empty;
            // A cache miss fetches and stores the raw answer under the URL itself for 7200
            // seconds. The reflow below is applied after the cache, so the stored text never
            // depends on the scrolling direction.
            if (UseFullItems.GetCacheObject()[url] == null)
            {
                retour = await ConnectionWeb.ReadWebServiceAsStringAsync(url, false).ConfigureAwait(false);
                UseFullItems.GetCacheObject().Add(url, retour, DateTimeOffset.Now.AddSeconds(7200),null);
            }
            else
            {
                retour = (string)UseFullItems.GetCacheObject()[url];
            }
            retour = HoraireTextAsVerticalScroll(retour, ScrollingDirection);

            return retour;
        }

        // Le faite de factoriser ne sert pas à grand chose. c'est uniquement pour le côté ludique
        public static string GetHoraireFactorization(DataTable dv, string LNG, string day_lister = "- ")
        {
            // Both cultures of the calling thread are replaced and stay changed after return. This
            // drives the ResourceHoraire labels, the "D" date format and the DayNames that
            // CurrentCultureInfo reads.
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture = new CultureInfo(LNG);

            //*** Labels ***//
            string labelJour = " " + ResourceHoraire.Memejour + " ";
            string Ret = Environment.NewLine;
            string sourceSeparator = ResourceHoraire.Hourshortexpression;
            string retour = ResourceHoraire.WeekHoraire + " ";

            if (dv.Rows.Count > 0)
            {
                Dictionary<int, string> horairesMap = new Dictionary<int, string>();
                string previousDateException = null;
                int previousJour = 0;
                int jour = 0;
                for (int i = 0; i < dv.Rows.Count; i++)
                {
                    bool isException = dv.Rows[i]["Cas"].ToString().StartsWith("Exception", StringComparison.InvariantCultureIgnoreCase);
                    // Before the first exception row, sentinel 8 and marker 0 are added so they
                    // precede every exception key. This assumes exception rows come after the
                    // regular days.
                    if (isException && !horairesMap.ContainsKey(0))
                    { // for storing exception (since Jour is equal to 0 for all)
                        // Sentinel key 8 flushes the last regular day range before the exceptions.
                        horairesMap.Add(8, "dummyday");
                        horairesMap.Add(0, "ExceptionMarker");
                    }
                    jour = Convert.ToInt16(dv.Rows[i]["Jour"]);
                    if (isException)
                    {
                        string dateKey = dv.Rows[i]["Date_Exception"].ToString();
                        // Each new exception date gets key -(row index + 1). A following row with
                        // the same Date_Exception reuses the previous negative key, so its slot is
                        // appended to the same date.
                        jour = (previousJour < 0 && dateKey == previousDateException) ? previousJour : -(i + 1);
                        previousDateException = dateKey;
                    }
                    string ouverture = UseFullItems.DisplayHourMinute(dv.Rows[i]["Ouverture"]).Replace(":", sourceSeparator);
                    string fermeture = UseFullItems.DisplayHourMinute(dv.Rows[i]["Fermeture"]).Replace(":", sourceSeparator);
                    string value = string.Empty;
                    // A regular row whose opening time does not parse ("N/A" from
                    // DisplayHourMinute) is skipped. An exception row with no opening time is
                    // shown as closed.
                    if (!isException && ouverture == "N/A")
                    {
                        continue;
                    }
                    else
                    {
                        if (isException && ouverture == "N/A")
                        {
                            value = " : " + ResourceHoraire.FermeTxt + labelJour; // Fermé
                        }
                        else
                        {
                            value = string.Format(ResourceHoraire.TrancheHoraire, ouverture, fermeture) + labelJour;
                        }

                        // The long date prefix is added only on the first row of an exception
                        // date, not on appended slots.
                        if (isException && jour != previousJour)
                        {
                            string Date_Exception = dv.Rows[i]["Date_Exception"].ToString();
                            DateTime dateException = new DateTime();
                            DateTime.TryParse(Date_Exception, out dateException);
                            value = dateException.ToString("D") + " " + value;
                        }
                        // Consecutive rows with the same key, such as two slots on one weekday,
                        // are concatenated into one entry.
                        if (jour == previousJour)
                        {
                            horairesMap[jour] += value;
                        }
                        else
                        {
                            horairesMap.Add(jour, value);
                        }
                        previousJour = jour;
                    }
                }
                // Without exceptions, sentinel 8 is added at the end so the last real day range
                // still reaches the flush branch below.
                if (!horairesMap.ContainsKey(0))
                {
                    horairesMap.Add(8, "dummyday");
                }
                previousJour = 0;
                int beginDay = 0;
                int endDay = 0;

                string value2 = string.Empty;
                string RecordValue = string.Empty;
                bool IsException = false;

                foreach (int key in horairesMap.Keys)
                {
                    value2 = horairesMap[key];    
                    // Marker key 0 adds the exceptions heading. Every key after it is written as
                    // its own dated line, not grouped into ranges.
                    if (key == 0)
                    {
                        retour = retour + Ret + Ret + ResourceHoraire.Exception + " : " + Ret;
                        IsException = true;
                        continue;
                    }
                    else if (IsException)
                    {
                        retour = retour + Ret + day_lister; 
                        retour += horairesMap[key].CutEnd(labelJour.Length);
                        continue;
                    }

                    // The first regular day opens a range. Later days with identical text extend
                    // it, and any differing text flushes the range. The "dummyday" text always
                    // differs, which is how sentinel 8 flushes the final range.
                    if (beginDay == 0)
                    {
                        beginDay = endDay = key;
                        RecordValue = horairesMap[key];
                    }
                    else if (value2 == RecordValue)
                    {
                        endDay = key;
                    }
                    else
                    {
                        retour += Ret;
                        if (beginDay == endDay)
                        {
                            // Day numbers index DayNames modulo 7, so day 7 wraps to index 0,
                            // which .NET holds as Sunday, and day 1 maps to Monday. A range prints
                            // as "first - last" with capitalised names.
                            retour = retour + day_lister + UseFullItems.CurrentCultureInfo.DateTimeFormat.DayNames[beginDay % 7].Capitalize();
                        }
                        else
                        {
                            retour = retour + day_lister + UseFullItems.CurrentCultureInfo.DateTimeFormat.DayNames[beginDay % 7].Capitalize() + " - " + UseFullItems.CurrentCultureInfo.DateTimeFormat.DayNames[endDay % 7].Capitalize();
                        }
                        retour = retour + " : " + RecordValue.CutEnd(labelJour.Length);
                        RecordValue = horairesMap[key];
                        beginDay = endDay = key;
                    }
                    previousJour = key;

                }
            }
            return retour;
        }
    }
}
