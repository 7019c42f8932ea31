/*
 * Filters for a public statistics query, with the task and counter lists passed as strings.
 */
using System;

namespace LorsaRo.DTO.APIQuery
{
    public class StatPublicParam
    {

        public Int32 IDSite { get; set; }
        public Int32 IDCompte { get; set; }
        public string ListTaches { get; set; }
        public string Lstguichet { get; set; }
        public string Lng { get; set; }


    }
}
