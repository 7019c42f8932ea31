using LorsaRo.DTO.Vitale;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Vitale;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace SyleTia.Classes.Platform.Vitale;

/// <summary>
/// Adapter <see cref="IVitaleReader"/> au-dessus de <see cref="Api_Lec"/> existant, typé Windows.
/// Les appels au lecteur sont exécutés en background via Task.Run.
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class WindowsVitaleReader : IVitaleReader
{
    /// <summary>
    /// Every member delegates to the static Api_Lec state, so all instances share one reader.
    /// </summary>
    public bool IsInitialized => Api_Lec.IsInitialized;

    public Task<bool> CreateAssetsAsync()
    {
        return Task.Run(() => Api_Lec.CreateAssets());
    }

    public Task<T_AsnDonneesVitale?> ReadAsync(short tempsAttente)
    {
        // The read runs on the thread pool so card I/O does not block the UI thread. The
        // null-forgiving operator only silences nullability; the result may still be null.
        return Task.Run(() => Api_Lec.Instance.LectureVitaleDonneesIdentificationXMLAsync(tempsAttente))!;
    }

    public void Finir()
    {
        // Finir is skipped when the reader was never initialized.
        if (Api_Lec.IsInitialized)
        {
            Api_Lec.Instance.Finir();
        }
    }
}
