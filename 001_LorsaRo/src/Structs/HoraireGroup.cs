/*
 * Makes a random id by base64-encoding a new GUID's 16 bytes and removing '/', '+' and '=', which
 * leaves at most 22 characters.
 */
using System;
using System.Text.RegularExpressions;

namespace LorsaRo.Structs
{
    /// <summary>Helpers for horaire group identifiers.</summary>
    public static class HoraireGroup
    {
        public static string HoraireGroupID()
        {
            var base64 = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            return Regex.Replace(base64, "[/+=]", "");
        }
    }
}
