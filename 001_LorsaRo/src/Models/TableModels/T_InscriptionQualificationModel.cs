/*
 * Qualification of an inscription at a site: a float score, a short type, free text and an update
 * date.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_InscriptionQualificationModel
    {
        public long IDFInscription { get; set; }
        public int IDFSite { get; set; }
        public float Qualification { get; set; }
        public short QualificationType { get; set; }
        public string QualificationText { get; set; }
        public DateTime UpdateDateUTC { get; set; }
    }
}
