/*
 * Carries one session row as settable properties: SessionId, the Created and Expires times, two
 * lock timestamps, LockCookie, Timeout and the Locked flag.
 */
using System;

namespace LorsaRo.Models.QueryResults
{
    public class ASPStateTempSessionsResult
    {
        public string SessionId { get; set; }
        public DateTime Created { get; set; }
        public DateTime Expires { get; set; }
        public DateTime LockDate { get; set; }
        public DateTime LockDateLocal { get; set; }
        public int LockCookie { get; set; }
        public int Timeout { get; set; }
        public bool Locked { get; set; }
    }
}
