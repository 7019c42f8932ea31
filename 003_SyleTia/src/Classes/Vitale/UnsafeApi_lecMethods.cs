/*
 * Declares the P/Invoke entry points of api_lec64.dll, and in the static constructor points the
 * Windows DLL search directory at Api_Lec.AssetPath.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace SyleTia.Classes.Vitale;

[SupportedOSPlatform("windows")]
internal static class UnsafeApi_lecMethods
{
    private const string DLL_NAME = "api_lec64.dll";
    /// <summary>
    /// Runs before the first native call. If the DLL is absent from AssetPath, it only sends a
    /// warning and leaves the search directory unchanged.
    /// </summary>
    static UnsafeApi_lecMethods()
    {
        string dllPath = Path.Combine(Api_Lec.AssetPath, DLL_NAME);
        if (!File.Exists(dllPath))
        {
            LorveRia.Controller.ErrorController.ManagedMailWarning("UnsafeApi_lecMethods  ERROR api_lec64.dll non trouvée dans " + dllPath);
            return;
        }

        SetDllDirectory(Api_Lec.AssetPath);
    }
    // Points the loader at AssetPath so the bare DLL name still resolves correctly.
    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern bool SetDllDirectory(string lpPathName);


    /// <summary>
    /// All three functions use the cdecl convention, and Api_Lec treats a return value of 0 as
    /// success.
    /// </summary>
    [DllImport(DLL_NAME, EntryPoint = "Hn_Init", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort T_Hn_Init(string pcChemin, out ushort pusMode, out ushort pusCodeErreur);

    [DllImport(DLL_NAME, EntryPoint = "Hn_Finir", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort T_Hn_Finir(out ushort pusCodeErreur);

    [DllImport(DLL_NAME, EntryPoint = "Hn_LectureVitale", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort T_Hn_LectureVitale(short sTempsAttente, byte[] pcDataOut, ref uint puiLgDataOut, out short psEtatCarte, out ushort pusCodeErreur);
}
