using System;
using System.IO;
using System.Runtime.Versioning;
using System.Text;
using LorveRia;
using SyleTia.Classes.Abstractions;
using SyleTia.Classes.Helper;

namespace SyleTia.Classes.Platform.InstanceLock
{
    /// <summary>
    /// Linux implementation of <see cref="IInstanceLock"/> : exclusive lock (flock, taken by .NET
    /// for FileShare.None) on a file of the data folder. The file name comes from the same stable
    /// assembly id as the Windows mutex ; the folder is per user, so two users can each run one.
    /// The kernel drops the lock when the process dies, so a crash never leaves a stale lock.
    /// </summary>
    [SupportedOSPlatform("linux")]
    public sealed class LinuxInstanceLock : IInstanceLock
    {
        private readonly object _sync = new();
        private readonly string _lockPath;
        private FileStream? _stream;

        public LinuxInstanceLock()
        {
            _lockPath = Path.Combine(AppContextParams.BelvarioPlayerDataFolder,
                AssemblyInfoHelper.GetStableAssemblyId(typeof(LinuxInstanceLock).Assembly) + ".lock");
        }

        public string Description => "flock " + _lockPath;

        public bool TryAcquire()
        {
            lock (_sync)
            {
                if (_stream != null) return true;
                try
                {
                    // FileShare.None makes .NET take a non-blocking exclusive flock; a second
                    // process gets an IOException (sharing violation) here.
                    var stream = new FileStream(_lockPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    // The PID is written only to tell, when reading the file, who holds it.
                    stream.SetLength(0);
                    var pid = Encoding.ASCII.GetBytes(Environment.ProcessId.ToString());
                    stream.Write(pid, 0, pid.Length);
                    stream.Flush();
                    _stream = stream;
                    PlayerErrorHelper.WriteLogInfo("LinuxInstanceLock acquired — " + _lockPath + " pid=" + Environment.ProcessId);
                    return true;
                }
                catch (IOException ex)
                {
                    PlayerErrorHelper.WriteLogInfo("LinuxInstanceLock REFUSED — autre instance détient " + _lockPath + " (" + ex.Message + ")");
                    return false;
                }
                catch (Exception ex)
                {
                    // Fichier inaccessible (droits, dossier absent) → fail-open comme le verrou
                    // Windows, pour ne pas bloquer le démarrage.
                    PlayerErrorHelper.SendError("LinuxInstanceLock.TryAcquire EXCEPTION", ex);
                    return true;
                }
            }
        }

        public void Release()
        {
            lock (_sync)
            {
                var stream = _stream;
                if (stream == null) return;
                _stream = null;
                try
                {
                    // Closing the handle drops the flock. The file itself is kept: deleting it
                    // could let two processes lock two different files of the same name.
                    stream.Dispose();
                    PlayerErrorHelper.WriteLogInfo("LinuxInstanceLock released — " + _lockPath);
                }
                catch (Exception ex)
                {
                    PlayerErrorHelper.SendError("LinuxInstanceLock.Release failed", ex);
                }
            }
        }

        public void Dispose()
        {
            Release();
        }
    }
}
