namespace LorsaRo.Enums.SMS
{
    /// <summary>
    /// These are stored values starting at 1. The BulkGate ranges are 3 to 6.
    /// </summary>
    public enum GammeSMS
    {
        // Gamme Premium
        Premium = 1,
        // Gamme Eco
        Eco = 2,
        // Gamme BulkGate SMS
        BulkGateSMS = 3,
        // Gamme BulkGate Viber
        BulkGateViber = 4,
        // Gamme BulkGate WhatsApp
        BulkGateWhatsApp = 5,
        // Gamme BulkGate RCS
        BulkGateRCS = 6
    }
}
