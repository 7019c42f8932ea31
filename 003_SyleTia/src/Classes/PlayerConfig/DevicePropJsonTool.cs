/*
 * Converts a DeviceOtherPropJsonConfig to and from JSON with System.Text.Json; both methods catch
 * every exception, report it through PlayerErrorHelper.SendError and return a fallback value
 * instead of throwing.
 */
using System;
using System.Text.Json;
using LorsaRo.DTO.DevicesCommunication;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.PlayerConfig
{
    /// <summary>
    /// Sérialisation/désérialisation du champ JsonOther
    /// (DeviceOtherPropJsonConfig) avec System.Text.Json.
    /// </summary>
    public class DevicePropJsonTool
    {
        public static string Serialize(DeviceOtherPropJsonConfig s)
        {
            // Returned unchanged when serialization throws, so callers receive "[]" rather than an
            // exception.
            string resultat = "[]";
            try
            {
                resultat = JsonSerializer.Serialize(s);
            }
            catch (Exception e)
            {
                PlayerErrorHelper.SendError("DevicePropJsonTool.Serialize : ", e);
            }
            return resultat;
        }

        public static DeviceOtherPropJsonConfig Deserialize(string s)
        {
            try
            {
                // A JSON null literal returns null here, while malformed or null input throws and
                // reaches the catch below.
                return JsonSerializer.Deserialize<DeviceOtherPropJsonConfig>(s);
            }
            catch (Exception e)
            {
                PlayerErrorHelper.SendError("DevicePropJsonTool.Deserialize : ", e);
                return new DeviceOtherPropJsonConfig();
            }
        }

    }
}
