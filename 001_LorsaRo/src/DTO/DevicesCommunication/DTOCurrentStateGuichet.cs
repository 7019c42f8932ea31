/*
 * Snapshot of a counter's state for one user, with timestamps and an update count, and with the
 * current registration and task when there is one.
 */
using System;

namespace LorsaRo.DTO.DevicesCommunication
{
    public class DTOCurrentStateGuichet
    {
        public int IDFGuichet { get; set; }

        public int IDFUser { get; set; }

        public int State { get; set; }

        public string? Info { get; set; }

        public DateTime InsertDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public int nbUpdated { get; set; }

        public bool DevicePropOK { get; set; }

        public long? IdInscription { get; set; }

        public int? IDTask { get; set; }

        public int? Status { get; set; }

        public bool Recall { get; set; }

        /// <summary>
        /// The parameterless constructor lets a serializer create the object and fill its
        /// properties afterwards.
        /// </summary>
        public DTOCurrentStateGuichet()
        {

        }
    }
}
