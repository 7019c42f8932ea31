/*
 * Wraps the native Vitale card reader library as a lazily created singleton on Windows. Creating
 * the instance copies the bundled Vitale files into AssetPath, writes api_lec.ini from the
 * smart-card readers found, then calls Hn_Init, and IsInitialized reports whether that call
 * returned 0. Reads go through LectureVitaleDonneesIdentification, which fills a byte buffer, and
 * its XML variant, which deserializes that buffer into T_AsnDonneesVitale. Finir releases the
 * library and drops the singleton, so the next Instance access repeats the asset copy and
 * initialization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Egelke.Eid.Client;
using LorveRia;
using LorsaRo.DTO.Vitale;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Vitale;

[SupportedOSPlatform("windows")]
public class Api_Lec
{
    private static string assetPath = "";
    /// <summary>
    /// Template filled by UpdaterIniFile: {0} takes the Vitale reader name and {1} the CPS reader
    /// name.
    /// </summary>
    private const string apilec_ini = @"[Mode]
Mode=FLIP_FLOP
;Mode=CPS_EN_LIGNE

[Lecteur]
Ressource_Vitale={0}
Ressource_CPS={1}
TempoExclusivite=500
RepetitionExclusivite=3

;[Timer]
;TimerControle=1
;TimerInactivite=1

[CPS_TEST]
CtrlDate = 0";

    private static Api_Lec instance = null;
    private bool? _initialized = null;
    public const string FolderVitale = "Vitale";
    /// <summary>
    /// False when no instance exists, when Init returned a nonzero code (the flag stays null), or
    /// after Finir.
    /// </summary>
    public static bool IsInitialized => instance != null && instance._initialized.HasValue && instance._initialized.Value;


    public static string AssetPath
    {
        get
        {
            // Computed once under the player data folder and cached in the static field.
            if (String.IsNullOrWhiteSpace(assetPath))
            {
                assetPath = Path.Combine(AppContextParams.BelvarioPlayerDataFolder, FolderVitale);
            }

            return assetPath;
        }
    }


    public static Api_Lec Instance
    {
        get
        {
            // Not guarded by a lock; the first access runs the constructor, including the native
            // initialization.
            if (instance == null) instance = new Api_Lec();
            return instance;
        }
    }


    private Api_Lec()
    {
        CreateAssets();
        int init = Init();
        // _initialized stays null on failure, so IsInitialized is false but the instance is kept.
        if (init == 0) _initialized = true;
    }


    public int Init()
    {
        ushort HN_OK = 1;
        ushort pusMode;
        ushort pusCodeErreur;

        HN_OK = UnsafeApi_lecMethods.T_Hn_Init(AssetPath, out pusMode, out pusCodeErreur);


        // 0 is success; any other code is returned to the caller unchanged.
        if (HN_OK != 0)
        {
            // Code 13 is only written to the log as information, while every other nonzero code is
            // sent as an error.
            bool noReader = HN_OK == 13;
            var message = $"Échec de l'initialisation Vitale {HN_OK} : {HN_OK:X4} (codeErr={pusCodeErreur})";
            if (noReader)
                PlayerErrorHelper.WriteLogInfo(message + " — vraisemblablement pas de lecteur connecté.");
            else
                PlayerErrorHelper.SendError(new Exception(message), "init lecteur vitale");
        }

        return (int)HN_OK;
    }


    public void Finir()
    {
        ushort pusCodeErreur;
        if (UnsafeApi_lecMethods.T_Hn_Finir(out pusCodeErreur) != 0)
        {
            PlayerErrorHelper.SendError(new Exception($"Erreur de finalisation: {pusCodeErreur:X4}"), "Error api_lec Finir");
            return;
        }

        // Only a successful finalization resets the state; on failure the instance stays in place.
        _initialized = false;
        instance = null;
    }


    public async Task<T_AsnDonneesVitale> LectureVitaleDonneesIdentificationXMLAsync(short tempsAttente)
    {
        T_AsnDonneesVitale Result = null;

        await Task.Run(() =>
        {
            Result = LectureVitaleDonneesIdentificationXML(tempsAttente);
            // Each async read finalizes the library afterwards, so a later read through Instance
            // builds and initializes a new singleton.
            if (IsInitialized) Finir();
        }).ConfigureAwait(false);

        return Result;
    }

    public T_AsnDonneesVitale LectureVitaleDonneesIdentificationXML(short tempsAttente)
    {
        T_AsnDonneesVitale ResultXml = null;
        byte[] Result;

        try
        {
            Result = LectureVitaleDonneesIdentification(tempsAttente);

            // Null when the native read returned anything other than 0 or 104.
            if (Result == null) return null;

            // The bytes are decoded with the default encoding before XML deserialization. Any
            // exception is reported and the method returns null.
            var s = System.Text.Encoding.Default.GetString(Result);
            XmlSerializer xml = new XmlSerializer(typeof(T_AsnDonneesVitale));

            using (StringReader read = new StringReader(s))
            {
                ResultXml = (T_AsnDonneesVitale)xml.Deserialize(read);
            }
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError(ex, "ERROR LectureVitaleDonneesIdentificationXML");
        }

        return ResultXml;
    }

    private byte[] LectureVitaleDonneesIdentification(short tempsAttente)
    {
        // 100000-byte output buffer. puiLgDataOut passes its capacity in and receives the number
        // of bytes written.
        byte[] pcDataOut = new byte[100000];
        uint puiLgDataOut = (uint)pcDataOut.Length;
        short psEtatCarte;
        ushort pusCodeErreur;
        ushort HN_OK;
        HN_OK = UnsafeApi_lecMethods.T_Hn_LectureVitale(tempsAttente, pcDataOut, ref puiLgDataOut, out psEtatCarte, out pusCodeErreur);

        switch (HN_OK)
        {
            case 0:
            case 104:
                {
                    // Trims the buffer to the reported length; for example, 2048 written bytes
                    // yield a 2048-byte array.
                    Array.Resize(ref pcDataOut, (int)puiLgDataOut);
                    return pcDataOut;
                }
            default:
                return null;
        }
    }

    // Copies the files of the side-by-side Vitale folder to AssetPath, then writes api_lec.ini.
    // Idempotent — only overwrites when the source is newer than the target by timestamp.
    public static bool CreateAssets()
    {
        // When eID is not required, nothing is copied and no ini is written.
        if (!SettingsHelper.AppSettings.IsEidRequired)
        {
            return false;
        }
        try
        {
            if (!Directory.Exists(AssetPath))
            {
                Directory.CreateDirectory(AssetPath);
            }
            if (Directory.Exists(AssetPath))
            {
                var baseFolderAssetFound = Path.Combine(Path.GetDirectoryName(AssemblyInfoHelper.GetAssemblyLocation), FolderVitale);
                if (Directory.Exists(baseFolderAssetFound))
                {
                    var folderAssetFiles = AssetPath;
                    foreach (var file in Directory.GetFiles(baseFolderAssetFound))
                    {
                        var sourceFileInfo = new FileInfo(file);
                        var targetFile = Path.Combine(folderAssetFiles, sourceFileInfo.Name);
                        // A file is copied when it is missing from AssetPath or when the bundled
                        // copy has a later UTC write time; otherwise the target is left untouched.
                        if (!File.Exists(targetFile))
                        {
                            File.Copy(file, targetFile, true);
                        }
                        else
                        {
                            var targetFileInfo = new FileInfo(targetFile);
                            if (targetFileInfo.LastWriteTimeUtc < sourceFileInfo.LastWriteTimeUtc)
                            {
                                File.Copy(file, targetFile, true);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError(ex, "ERROR api_lec CreateAssets");
            // A copy error returns false and skips the ini update.
            return false;
        }

        if (Directory.Exists(AssetPath))
        {
            UpdaterIniFile();
        }

        return true;
    }

    private static bool UpdaterIniFile()
    {
        try
        {
            var readers = GetReaders();
            // With no reader found, any existing ini file is left as it is.
            if (readers.Any())
            {
                using (StreamWriter outputFile = new StreamWriter(Path.Combine(AssetPath, "api_lec.ini"), false))
                {
                    // The first listed reader goes to Ressource_Vitale and the last to
                    // Ressource_CPS. For example, readers [A, B] give Vitale=A and CPS=B, and with
                    // a single reader both entries get the same name.
                    var output = string.Format(apilec_ini, readers.Count > 0 ? readers.FirstOrDefault() : "",
                                                           readers.Count > 0 ? readers.LastOrDefault() : "");
                    outputFile.Write(output);
                }
            }
        }
        catch (Exception ex)
        {
            PlayerErrorHelper.SendError(ex, "ERROR api_lec UpdaterInifile");
            return false;
        }

        return true;
    }

    public static List<string> GetReaders()
    {
        var result = new List<string>();
        // On Android an empty list is returned without querying readers.
        if (OperatingSystem.IsAndroid())
        {
            return result;
        }

        // Lists the readers at terminal scope through Egelke.Eid.Client.
        using var reader = new Readers(ReaderScope.Terminal);
        if (reader != null)
        {
            result = reader.List;
        }
        reader.Dispose();
        return result;
    }
}
