namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Appareil Bluetooth appairé, tel que proposé dans la liste de choix de l'imprimante.
    /// </summary>
    /// <param name="Name">Nom annoncé par l'appareil (vide s'il n'en a pas).</param>
    /// <param name="MacAddress">Adresse MAC, cible enregistrée dans les réglages.</param>
    /// <param name="IsLikelyPrinter">Vrai si la classe ou le nom de l'appareil évoque une imprimante.</param>
    public sealed record BluetoothDeviceInfo(string Name, string MacAddress, bool IsLikelyPrinter);
}
