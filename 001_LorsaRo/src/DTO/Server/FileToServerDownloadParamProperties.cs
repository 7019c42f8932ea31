using System;
using System.Data.Common;
using System.IO;

namespace LorsaRo.DTO.Server
{
    /// <summary>
    /// Settings for fetching the import file, filled from the extended properties of a connection
    /// string by ExtractProperties.
    /// </summary>
    public class FileToServerDownloadParamProperties
    {

        private string _FtpURL = string.Empty;
        public string FtpURL
        {
            get { return _FtpURL; }
            set { _FtpURL = value; }
        }

        private string _UserName = string.Empty;
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        private string _Password = string.Empty;
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        private string _FtpDirectory = string.Empty;
        public string FtpDirectory
        {
            get { return _FtpDirectory; }
            set { _FtpDirectory = value; }
        }

        private string _FileName = string.Empty;
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        private string _LocalDirectory = string.Empty;
        public string LocalDirectory
        {
            get { return _LocalDirectory; }
            set { _LocalDirectory = value; }
        }

        private string _Delimiter = string.Empty;
        public string Delimiter
        {
            get { return _Delimiter; }
            set { _Delimiter = value; }
        }

        private string _FTPMode = string.Empty;
        public string FTPMode
        {
            get { return _FTPMode; }
            set { _FTPMode = value; }
        }

        /// <summary>
        /// Default used when no minWaitforUpdate entry is present; a present but unparsable value
        /// gives 60 instead.
        /// </summary>
        private int _minMinuteToWaitforUpdate = -15;
        /// <summary>
        /// Minute to wait for updating the csv file
        /// </summary>
        public int MinMinuteToWaitforUpdate
        {
            get { return _minMinuteToWaitforUpdate; }
            set { _minMinuteToWaitforUpdate = value; }
        }

        /// <summary>
        /// Address the file is fetched from, in the form that may be written to a
        /// log: scheme, authority and path only, followed by the file name.
        /// User-info, query string and fragment are discarded.</summary>
        public string DescribeForLog()
        {
            string target;
            if (Uri.TryCreate(FtpURL ?? string.Empty, UriKind.Absolute, out Uri source))
            {
                // user-info, query string and fragment are omitted, not kept:
                // vendors put credentials there as freely as in the authority.
                target = source.Scheme + "://" + source.Authority + source.AbsolutePath;
            }
            else
            {
                // Used when FtpURL is not an absolute URI; the raw text is never echoed.
                target = "(adresse illisible)";
            }
            return target + " fichier=" + FileName;
        }

        /// <summary>
        /// Reads "key=value" entries split on ';' from the extended properties. Fields with no
        /// matching entry keep their current values.
        /// </summary>
        public void ExtractProperties(string ConnStr)
        {
            string lProp = string.Empty;

            DbConnectionStringBuilder dBStrBldr =
            new DbConnectionStringBuilder();
            dBStrBldr.ConnectionString = ConnStr;

            // DbConnectionStringBuilder matches keys without regard to case.
            if (dBStrBldr.ContainsKey("extended properties"))
                lProp = dBStrBldr["extended properties"].ToString();

            if (dBStrBldr.ContainsKey("data source"))
            {
                LocalDirectory = dBStrBldr["data source"].ToString();
                // Only the folder of the data source is kept, always ending in a backslash.
                // Example: "C:\data\in.csv" gives "C:\data\".
                LocalDirectory = Path.GetDirectoryName(LocalDirectory);
                if (!LocalDirectory.EndsWith(@"\"))
                    LocalDirectory = LocalDirectory + @"\";
            }

            // Matching uses Contains on the whole entry, so a value holding a later key name can
            // be taken by the earlier branch. The first matching branch wins.
            foreach (string sProp in lProp.Split(';'))
            {
                int nEgPos;
                int nLen;
                if (sProp.Contains("AKMB_FileName"))
                {
                    // c'est ici que l'on va chercher le nom du fichier à charger.
                    FileName = sProp;
                    // Only the first '=' splits key from value, so values may contain '='. With no
                    // '=', IndexOf gives -1 and the whole entry is kept.
                    nEgPos = FileName.IndexOf('=') + 1;
                    nLen = FileName.Length - nEgPos;
                    FileName = FileName.Substring(nEgPos, nLen);
                    continue;
                }
                if (sProp.Contains("AKMB_Delimiter"))
                {
                    // c'est ici que l'on va chercher le séparateur à utiliser.
                    Delimiter = sProp;
                    nEgPos = Delimiter.IndexOf('=') + 1;
                    nLen = Delimiter.Length - nEgPos;
                    Delimiter = Delimiter.Substring(nEgPos, nLen);
                    continue;
                }
                if (sProp.Contains("AKFileURL"))
                {
                    // l'URL complète du FTP.
                    FtpURL = sProp;
                    nEgPos = FtpURL.IndexOf('=') + 1;
                    nLen = FtpURL.Length - nEgPos;
                    FtpURL = FtpURL.Substring(nEgPos, nLen);
                    continue;
                }
                if (sProp.Contains("AKChartUserName"))
                {
                    // le login du FTP.
                    UserName = sProp;
                    nEgPos = UserName.IndexOf('=') + 1;
                    nLen = UserName.Length - nEgPos;
                    UserName = UserName.Substring(nEgPos, nLen);
                    continue;
                }
                if (sProp.Contains("AKChartPassword"))
                {
                    // le mot de passe du FTP.
                    Password = sProp;
                    nEgPos = Password.IndexOf('=') + 1;
                    nLen = Password.Length - nEgPos;
                    Password = Password.Substring(nEgPos, nLen);
                    continue;
                }
                if (sProp.Contains("AKFTPMode"))
                {
                    // c'est ici que l'on va chercher le mode de recherche du fichier.
                    // -> permet le support du passage derrière le Web
                    FTPMode = sProp;
                    nEgPos = FTPMode.IndexOf('=') + 1;
                    nLen = FTPMode.Length - nEgPos;
                    FTPMode = FTPMode.Substring(nEgPos, nLen);
                    continue;
                }
                if (sProp.Contains("minWaitforUpdate"))
                {
                    // c'est ici que l'on va chercher le temps d'attente pour extraire.
                    string sMinWait = sProp;
                    nEgPos = sMinWait.IndexOf('=') + 1;
                    nLen = sMinWait.Length - nEgPos;

                    // Negative values are accepted as given, like the -15 default.
                    if (int.TryParse(sMinWait.Substring(nEgPos, nLen), out int xTmp))
                    {
                        MinMinuteToWaitforUpdate = xTmp;
                    }
                    else
                    {
                        MinMinuteToWaitforUpdate = 60;
                    }
                    continue;
                }
            }
        }
    }
}
