/*
 * City row whose lowercase property names follow the GeoNames dump columns: ids, names,
 * coordinates, feature and country codes, admin codes, population, elevation, timezone and
 * modification date.
 */
using System;

namespace LorsaRo.Models.TableModels
{
    public class T_GeoNames_CitiesDataModel
    {
        public int geonameid { get; set; }
        public string name { get; set; }
        public string asciiname { get; set; }
        public string alternatenames { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string feature_class { get; set; }
        public string feature_code { get; set; }
        public string country_code { get; set; }
        public string cc2 { get; set; }
        public string admin1_code { get; set; }
        public string admin2_code { get; set; }
        public string admin3_code { get; set; }
        public string admin4_code { get; set; }
        /// <summary>
        /// population is a long, while elevation and dem are nullable ints that may be missing.
        /// </summary>
        public long population { get; set; }
        public int? elevation { get; set; }
        public int? dem { get; set; }
        public string timezone { get; set; }
        public DateTime modification_date { get; set; }
    }
}
