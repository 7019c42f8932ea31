/*
 * Asks an hbbs rendezvous server which remote-access IDs are online, using a hand-written Protocol
 * Buffers exchange over one TCP connection. CheckOnline copies the device list, sends only the IDs
 * of devices with remote access through Query, and writes the returned flags back onto those
 * copies in the same order. Query frames the request built by BuildRequest, writes it, reads one
 * length-prefixed reply with ReadFrame and decodes it with ParseResponse. A process-wide
 * dictionary keyed by host and port remembers the last failure time, so for five minutes later
 * checks of that server skip the network and leave states unknown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using LorsaRo.Models.TableModels;

namespace LorveRia.RustDesk
{
    /// <summary>
    /// Question « En ligne ? » de la liste des appareils, posée au serveur
    /// hbbs par le protocole propre de RustDesk. La trame, Protocol Buffers
    /// écrit à la main :
    ///
    /// RendezvousMessage { 23: OnlineRequest { 1: id ; 2: peers répétés } }
    /// → RendezvousMessage { 24: OnlineResponse { 1: états, un bit par pair } }
    /// </summary>
    public static class RustDeskOnlineClient
    {
        public const string DefaultHost = "remote-relay.example";
        public const string HostSettingKey = "RustDeskHbbsHost";
        public const int DefaultPort = 21115;

        /// <summary>
        /// Délai d'attente de connexion, d'écriture et de lecture.
        /// </summary>
        public const int DefaultTimeoutMs = 1500;

        /// <summary>Après un hbbs injoignable, pas de deuxième question avant ce délai.</summary>
        public static readonly TimeSpan FailureBackoff = TimeSpan.FromMinutes(5);
        /// <summary>
        /// Last failure time in UTC ticks per lowercased "host:port" key; shared by all callers and
        /// threads, written by Remember and read by InBackoff.
        /// </summary>
        private static readonly ConcurrentDictionary<string, long> LastFailureUtcTicks =
            new ConcurrentDictionary<string, long>();

        private const int OnlineRequestField = 23;
        private const int OnlineResponseField = 24;
        private const string ClientId = "bratavex-web";
        /// <summary>
        /// Upper bound of 1 MiB on a reply length announced by the server; ReadFrame refuses larger
        /// frames before allocating a buffer for them.
        /// </summary>
        private const int MaxResponseLength = 1024 * 1024;

        /// <summary>
        /// Trimmed configured host, or DefaultHost when the setting is null, empty or whitespace.
        /// </summary>
        public static string ResolveHost(string configured)
        {
            return !string.IsNullOrWhiteSpace(configured)
                ? configured.Trim()
                : DefaultHost;
        }

        /// <summary>
        /// Une question pour tous les appareils déclarés, sur des copies.
        /// Ne lève pas : un hbbs injoignable laisse les états inconnus et
        /// l'erreur est rendue dans le résultat.
        /// </summary>
        public static OnlineCheck CheckOnline(
            IEnumerable<DeviceRemoteAccessInfo> devices,
            string host,
            int port,
            int timeoutMs)
        {
            // Null devices or null entries are skipped, so a null input gives an empty result list
            // rather than an exception.
            var copies = new List<DeviceRemoteAccessInfo>();
            if (devices != null)
                foreach (var device in devices)
                    if (device != null) copies.Add(device.Clone());

            var withId = copies.FindAll(d => d.HasRemoteAccess);
            // Nothing to ask, or the server failed recently: return without contacting hbbs, with
            // FromHbbs false and no error, leaving IsOnline untouched.
            if (withId.Count == 0 || InBackoff(host, port))
                return new OnlineCheck(copies, false, null);

            try
            {
                // Query returns exactly one flag per requested ID in request order, so states[i]
                // belongs to withId[i].
                var states = Remember(host, port, () => Query(
                    host,
                    port,
                    withId.ConvertAll(d => d.RemoteID),
                    timeoutMs));
                for (var i = 0; i < withId.Count; i++)
                    withId[i].IsOnline = states[i];
                return new OnlineCheck(copies, true, null);
            }
            catch (Exception ex)
            {
                // Any failure, including the IOException wrapped by Query, is returned rather than
                // thrown, and IsOnline is left as it was.
                return new OnlineCheck(copies, false, ex);
            }
        }

        /// <summary>
        /// La même question hors du thread appelant, sur le pool.
        /// </summary>
        public static System.Threading.Tasks.Task<OnlineCheck> CheckOnlineAsync(
            IEnumerable<DeviceRemoteAccessInfo> devices,
            string host,
            int port,
            int timeoutMs)
        {
            // Runs the blocking socket work of CheckOnline on a thread-pool thread.
            return System.Threading.Tasks.Task.Run(
                () => CheckOnline(devices, host, port, timeoutMs));
        }

        /// <summary>
        /// Case-insensitive on the host, so "HOST" and "host" share one backoff entry; a null host
        /// maps to ":port".
        /// </summary>
        private static string Key(string host, int port) =>
            (host ?? string.Empty).ToLowerInvariant() + ":" + port;

        /// <summary>
        /// True while less than FailureBackoff (five minutes) has passed since the last recorded
        /// failure for this host and port.
        /// </summary>
        private static bool InBackoff(string host, int port) =>
            LastFailureUtcTicks.TryGetValue(Key(host, port), out var at)
            && (DateTime.UtcNow.Ticks - at) < FailureBackoff.Ticks;

        /// <summary>
        /// Mémorise l'échec au moment où il a lieu, et l'efface après une
        /// réponse.
        /// </summary>
        private static bool[] Remember(string host, int port, Func<bool[]> query)
        {
            // Success clears the failure mark so the next check is not delayed; failure stamps the
            // current time and rethrows for CheckOnline to report.
            try
            {
                var states = query();
                LastFailureUtcTicks.TryRemove(Key(host, port), out _);
                return states;
            }
            catch
            {
                LastFailureUtcTicks[Key(host, port)] = DateTime.UtcNow.Ticks;
                throw;
            }
        }

        /// <summary>
        /// Un bit par id dans l'ordre demandé, bit de poids fort d'abord.
        /// Exception si le serveur est injoignable ou renvoie une trame
        /// illisible.
        /// </summary>
        public static bool[] Query(string host, int port, IReadOnlyList<string> ids, int timeoutMs)
        {
            // No IDs means nothing to ask, so no connection is opened.
            if (ids == null || ids.Count == 0) return new bool[0];

            try
            {
                using (var tcp = new TcpClient())
                {
                    var connecting = tcp.BeginConnect(host, port, null, null);
                    // The connect is awaited through its wait handle so it gives up after
                    // timeoutMs; the using block disposes the client when the timeout exception
                    // leaves.
                    if (!connecting.AsyncWaitHandle.WaitOne(timeoutMs))
                        throw new TimeoutException($"hbbs {host}:{port} : pas de connexion en {timeoutMs} ms");
                    tcp.EndConnect(connecting);

                    var stream = tcp.GetStream();
                    // Read and write timeouts make a silent server raise an IOException instead of
                    // blocking the thread.
                    stream.ReadTimeout = timeoutMs;
                    stream.WriteTimeout = timeoutMs;

                    var request = Frame(BuildRequest(ids));
                    stream.Write(request, 0, request.Length);
                    return ParseResponse(ReadFrame(stream), ids.Count);
                }
            }
            catch (Exception ex)
            {
                // Every failure (timeout, socket error, truncated or unreadable frame) reaches
                // callers as one IOException carrying the cause as InnerException.
                throw new IOException(
                    $"RustDesk : question « en ligne ? » à {host}:{port} en échec",
                    ex);
            }
        }

        /// <summary>
        /// RendezvousMessage qui enveloppe l'OnlineRequest : l'id du client (1)
        /// et les ids demandés (2).
        /// </summary>
        public static byte[] BuildRequest(IReadOnlyList<string> ids)
        {
            // Inner OnlineRequest: field 1 holds the fixed client id, then one field 2 per
            // requested ID; a null ID is sent as an empty string so positions stay aligned with
            // the reply bits.
            var onlineRequest = new MemoryStream();
            WriteLengthDelimited(onlineRequest, 1, System.Text.Encoding.UTF8.GetBytes(ClientId));
            foreach (var id in ids)
                WriteLengthDelimited(onlineRequest, 2, System.Text.Encoding.UTF8.GetBytes(id ?? string.Empty));

            var envelope = new MemoryStream();
            // The key for field 23 is (23 << 3) | 2 = 186, written as varint bytes 0xBA 0x01.
            WriteLengthDelimited(envelope, OnlineRequestField, onlineRequest.ToArray());
            return envelope.ToArray();
        }

        public static bool[] ParseResponse(byte[] body, int count)
        {
            byte[] online = null;
            // Only field 24 of the envelope is read; if it appears more than once the last one
            // wins, and inside it the last field 1 holds the state bits.
            foreach (var (field, value) in ReadLengthDelimitedFields(body))
            {
                if (field != OnlineResponseField) continue;
                // Field 24 present without field 1 yields an empty bit array, so every device is
                // reported offline rather than the reply being rejected.
                online = new byte[0];
                foreach (var (innerField, innerValue) in ReadLengthDelimitedFields(value))
                    if (innerField == 1) online = innerValue;
            }

            if (online == null)
                throw new InvalidDataException(
                    $"RustDesk : réponse de hbbs sans online_response ({body.Length} octets)");

            var states = new bool[count];
            for (var i = 0; i < count; i++)
                states[i] = (i / 8) < online.Length && (online[i / 8] & (1 << (7 - (i % 8)))) != 0;
            return states;
        }

        /// <summary>
        /// En-tête de longueur de 1 à 4 octets little-endian, les deux bits de
        /// poids faible donnant le nombre d'octets supplémentaires.
        /// </summary>
        public static byte[] Frame(byte[] body)
        {
            var length = body.Length;
            byte[] header;
            // The length is shifted left two bits and the low two bits count the extra header
            // bytes. Example: 10 bytes gives one header byte 40; 100 bytes gives (100 << 2) | 1 =
            // 401, written low byte first as 0x91 0x01.
            if (length <= 0x3F) header = new[] { (byte)(length << 2) };
            else if (length <= 0x3FFF) header = BitConverterLittleEndian((length << 2) | 0x1, 2);
            else if (length <= 0x3FFFFF) header = BitConverterLittleEndian((length << 2) | 0x2, 3);
            else header = BitConverterLittleEndian((length << 2) | 0x3, 4);

            var framed = new byte[header.Length + length];
            System.Buffer.BlockCopy(header, 0, framed, 0, header.Length);
            System.Buffer.BlockCopy(body, 0, framed, header.Length, length);
            return framed;
        }

        public static byte[] ReadFrame(Stream stream)
        {
            var first = ReadExact(stream, 1);
            // Reverse of Frame: 0x91 & 3 = 1 means one more byte; raw = 0x91 | (0x01 << 8) = 401,
            // and 401 >>> 2 = 100 body bytes.
            var bytesNeeded = (first[0] & 0x3) + 1;
            var rest = ReadExact(stream, bytesNeeded - 1);
            int raw = first[0];
            for (var i = 0; i < rest.Length; i++) raw |= rest[i] << (8 * (i + 1));
            var length = raw >>> 2;
            if (length > MaxResponseLength)
                throw new InvalidDataException($"RustDesk : trame de {length} octets annoncée par hbbs, refusée");
            return ReadExact(stream, length);
        }

        private static byte[] BitConverterLittleEndian(int value, int length)
        {
            var bytes = new byte[length];
            // Least significant byte first, keeping only the low length bytes of value.
            for (var i = 0; i < length; i++) bytes[i] = (byte)(value >> (8 * i));
            return bytes;
        }

        private static byte[] ReadExact(Stream stream, int count)
        {
            var data = new byte[count];
            var read = 0;
            // Stream.Read may return fewer bytes than asked, so it loops until count bytes arrive;
            // a zero read means the connection closed mid-frame. A count of 0 returns an empty
            // array without reading.
            while (read < count)
            {
                var chunk = stream.Read(data, read, count - read);
                if (chunk == 0)
                    throw new EndOfStreamException("RustDesk : trame de hbbs tronquée");
                read += chunk;
            }
            return data;
        }

        private static void WriteLengthDelimited(Stream stream, int field, byte[] value)
        {
            // Key is the field number shifted three bits with wire type 2 (length-delimited), then
            // the byte length, then the raw bytes.
            WriteVarint(stream, (uint)((field << 3) | 2));
            WriteVarint(stream, (uint)value.Length);
            stream.Write(value, 0, value.Length);
        }

        private static void WriteVarint(Stream stream, uint value)
        {
            // Seven bits per byte, low group first, high bit set on every byte but the last: 300
            // becomes 0xAC 0x02.
            while (value >= 0x80)
            {
                stream.WriteByte((byte)((value & 0x7F) | 0x80));
                value >>= 7;
            }
            stream.WriteByte((byte)value);
        }

        private static ulong ReadVarint(byte[] data, ref int index)
        {
            ulong value = 0;
            var shift = 0;
            while (true)
            {
                // Checked before each byte so a reply cut inside a varint raises
                // InvalidDataException instead of an index error.
                if (index >= data.Length)
                    throw new InvalidDataException("RustDesk : entier tronqué dans la réponse de hbbs");
                var b = data[index++];
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
                shift += 7;
            }
        }

        /// <summary>
        /// Champs à longueur déclarée ; les varint croisés au passage sont
        /// sautés sans lecture de valeur.
        /// </summary>
        private static IEnumerable<(int field, byte[] value)> ReadLengthDelimitedFields(byte[] data)
        {
            var index = 0;
            while (index < data.Length)
            {
                var key = ReadVarint(data, ref index);
                var field = (int)(key >> 3);
                var wire = (int)(key & 0x7);
                // Wire type 0 values are skipped; any type other than 0 or 2 stops parsing with
                // InvalidDataException.
                if (wire == 0)
                {
                    ReadVarint(data, ref index);
                    continue;
                }
                if (wire != 2)
                    throw new InvalidDataException($"RustDesk : type de champ {wire} inattendu dans la réponse de hbbs");
                var length = (int)ReadVarint(data, ref index);
                // Rejects a negative length or one that runs past the end of the buffer before
                // copying.
                if (length < 0 || index + length > data.Length)
                    throw new InvalidDataException("RustDesk : champ tronqué dans la réponse de hbbs");
                var value = new byte[length];
                System.Buffer.BlockCopy(data, index, value, 0, length);
                index += length;
                yield return (field, value);
            }
        }

        /// <summary>
        /// Result of CheckOnline: the device copies, whether states came from hbbs, and the error
        /// when the query failed; Error is null in the backoff and no-ID cases too.
        /// </summary>
        public sealed class OnlineCheck
        {
            internal OnlineCheck(List<DeviceRemoteAccessInfo> devices, bool fromHbbs, Exception error)
            {
                Devices = devices;
                FromHbbs = fromHbbs;
                Error = error;
            }

            public List<DeviceRemoteAccessInfo> Devices { get; }
            public bool FromHbbs { get; }
            public Exception Error { get; }
        }
    }
}
