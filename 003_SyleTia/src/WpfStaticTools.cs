/*
 * Static helpers for the player. OSClientPlayerInfo builds a one-line OS, CPU, RAM, monitor and
 * resolution summary and caches it. Other members read the main window's current or primary
 * screen, fetch and cache the server version over HTTP, and split dictionary attributes. The rest
 * wrap text in bold tags, round-trip DeviceOtherPropJsonConfig through System.Text.Json, and
 * convert HTML to XAML. The conversion and JSON helpers report errors through PlayerErrorHelper
 * and return a fallback instead of throwing.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using LorveRia.Controller;
using LorveRia.Web;
using LorsaRo.DTO.DevicesCommunication;
using LorsaRo.Enums;
using LorsaRo.Interfaces;
using SyleTia.Classes;
using SyleTia.Classes.Helper;
using SyleTia.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace SyleTia
{
    public static class WPFStaticTools
    {
        /// <summary>
        /// Identity value used for a device that has not been configured.
        /// </summary>
        public const string UnconfiguredDeviceIdentity = "0000";
        public const string WebUserDataFolder = "WebUserDataFolder";
        private static string _OSClientPlayerInfo = string.Empty;
        public static string OSClientPlayerInfo
        {
            get
            {
                // Built once on first read; the screen width and height are whatever
                // AppContextParams holds at that moment and are not refreshed afterwards.
                if (string.IsNullOrEmpty(_OSClientPlayerInfo))
                {
                    LorveRia.OSVersionInfo osVersionInfo = LorveRia.OSVersionInfo.GetOSVersionInfo();
                    // Mémoire installée convertie en Go
                    long installedMemory = LorveRia.OSVersionInfo.GetPhysicallyInstalledSystemMemory();
                    // Integer division by 1024 twice truncates, e.g. 16777216 → 16, 8000000 → 7; a
                    // non-positive value gives 0.
                    long installedGB = installedMemory > 0 ? installedMemory / 1024 / 1024 : 0;
                    int monitorCount = 1;
                    try
                    {
                        var mainWin = Classes.Helper.WindowHelper.GetMainWindow();
                        // The monitor count stays 1 when there is no main window or when reading
                        // Screens throws.
                        if (mainWin != null) monitorCount = mainWin.Screens.ScreenCount;
                    }
                    catch { }
                    _OSClientPlayerInfo = string.Format("OSVersion:{0} Is64BitOperatingSystem:{2} ProcessorCount:{1} RAM:{3} GB MonitorCount :{4} ResolW: {5} ResolH:{6} MachineName: {7}",
                            osVersionInfo.FullName,
                            Environment.ProcessorCount,
                            Environment.Is64BitOperatingSystem,
                            installedGB,
                            monitorCount,
                            AppContextParams.Window_Screen_width,
                            AppContextParams.Window_Screen_height,
                            Environment.MachineName);
                }
                return _OSClientPlayerInfo;
            }
        }

        /// <summary>
        /// Null when there is no main window; otherwise the screen holding most of the main window,
        /// as chosen by Avalonia's ScreenFromWindow.
        /// </summary>
        public static Avalonia.Platform.Screen GetMainWindowScreen
        {
            get
            {
                Avalonia.Platform.Screen scr = null;
                var mainWin = Classes.Helper.WindowHelper.GetMainWindow();
                if (mainWin != null)
                {
                    scr = mainWin.Screens.ScreenFromWindow(mainWin); // Display Shortkey Caller

                }
                return scr;
            }
        }

        public static Avalonia.Platform.Screen GetPrimaryScreen
        {
            get
            {
                Avalonia.Platform.Screen scr = null;
                var mainWin = Classes.Helper.WindowHelper.GetMainWindow();
                if (mainWin != null)
                {
                    scr = mainWin.Screens.Primary; 

                }
                return scr;
            }
        }

        /// <summary>
        /// Caches the first non-blank result. A non-404 failure or an exception leaves the cache
        /// null, so the next call queries the server again.
        /// </summary>
        public static async Task<string> GetVersionAsync()
        {

            if (string.IsNullOrWhiteSpace(_serverVersion))
            {
                try
                {
                    using (HttpResponseMessage response = await ConnectionWeb.GetAnHttpClient.GetAsync(AppContextParams.ServerRoot + "api/IZServer/Version").ConfigureAwait(false))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            string str = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                            // The body is parsed as a JSON string literal: a response of "\"4.1\""
                            // yields 4.1, while any other JSON shape throws and is reported.
                            byte[] data = Encoding.UTF8.GetBytes(str);
                            _serverVersion = await JsonSerializer.DeserializeAsync<string>(new MemoryStream(data)).ConfigureAwait(false);
                        }
                        else
                        {
                            if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                            {
                                // A 404 stores this fixed value, which is then cached like a real
                                // version.
                                _serverVersion = "3.20 (ANT)";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("GetVersionAsync ERROR ", ex);
                }
            }

            return _serverVersion;
            
        }



        private static string _serverVersion = null;

        /// <summary>
        /// Splits the value on ';'. Null is returned when the dictionary is null, the key is
        /// absent, or the split throws.
        /// </summary>
        public static string[] ConvertToArrDictionnaryEntry(this Dictionary<string,string> ItemAttributes, string key = "data-aknav", string sep = ";", string regex = "'[^\"]*'")
        {
            try
            {
                if (ItemAttributes != null && ItemAttributes.ContainsKey(key))
                {
                    return ItemAttributes[key].Split(new char[] { ';' });
                }
                return null;
            }
            catch
            {
                return null;
            }
        }
        public static string MessageToBold(string msg)
        {
            return WPFCommon.boldStartTag + msg + WPFCommon.boldEndTag;
        }
        /// <summary>
        /// Contrôle d'existence et non vide d'une clé du dico
        /// </summary>
        public static bool DicEntryExistsAndNotEmpty(this IDictionary<string, string> @this, string key)
        {
            // True only when the key exists and its value is neither null nor empty.
            return @this.ContainsKey(key) && !String.IsNullOrEmpty(@this[key]);
        }
        /// <summary>
        /// Métamorphose en Texte json
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string Serialize(DeviceOtherPropJsonConfig s)
        {
            // "[]" is returned when serialization throws.
            string retVal = "[]";

            try
            {
                retVal = JsonSerializer.Serialize<DeviceOtherPropJsonConfig>(s);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("DeviceOtherPropJsonConfig.Serialize : ", ex);
            }

            return retVal;
        }

        public static DeviceOtherPropJsonConfig Deserialize(string s)
        {
            try
            {
                return JsonSerializer.Deserialize<DeviceOtherPropJsonConfig>(s);
            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("DeviceOtherPropJsonConfig.Deserialize : ", ex);
                // Invalid or null input gives a new default instance instead of an exception; a
                // JSON null literal deserializes to null.
                return new DeviceOtherPropJsonConfig();
            }
        }

        public static string ConvertHtmlToXaml(string html, bool asFlowDoc)
        {
            string retVal = "";
            try
            {
                // On failure, the error report includes the full HTML, and an empty string is
                // returned.
                retVal = htmlparser.HtmlToXamlConverter.ConvertHtmlToXaml(html, asFlowDoc);

            }
            catch (Exception ex)
            {
                PlayerErrorHelper.SendError("WPFCommon.ConvertHtmlToXaml ERROR html " + html, ex);
            }
            return retVal;
        }
    }
}
