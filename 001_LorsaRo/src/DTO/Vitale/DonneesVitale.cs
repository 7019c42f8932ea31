/*
 * Maps an XML document rooted at T_AsnDonneesVitale onto classes for XmlSerializer. The root holds
 * a list of beneficiaries, each with an identity block and an insurance block, plus one technical
 * block. Every element name is fixed by an XmlElement or XmlRoot attribute, so property names can
 * change freely but the attribute strings must match the XML exactly.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LorsaRo.DTO.Vitale
{
    [XmlRoot("T_AsnDonneesVitale")]
    public class T_AsnDonneesVitale
    {
        [XmlElement("listeBenef")]
        public ListBenef ListBenef { get; set; }

        [XmlElement("tech")]
        public Tech Tech { get; set; }
    }

    public class ListBenef
    {
        /// <summary>
        /// XmlElement on a list makes each T_AsnBeneficiaire child of listeBenef one item, with no
        /// extra wrapper element.
        /// </summary>
        [XmlElement("T_AsnBeneficiaire")]
        public List<T_AsnBeneficiaire> Beneficiaires { get; set; }
    }

    public class T_AsnBeneficiaire
    {
        [XmlElement("ident")]
        public Ident Ident { get; set; }

        [XmlElement("amo")]
        public Amo Amo { get; set; }
    }

    public class Ident
    {
        [XmlElement("nomUsuel")]
        public string NomUsuel { get; set; }

        [XmlElement("prenomUsuel")]
        public string PrenomUsuel { get; set; }

        [XmlElement("naissance")]
        public Naissance Naissance { get; set; }

        [XmlElement("nir")]
        public string Nir { get; set; }

        /// <summary>
        /// Declared as int, so non-numeric text here makes deserialization fail, and an absent
        /// element leaves 0.
        /// </summary>
        [XmlElement("rangDeNaissance")]
        public int RangDeNaissance { get; set; }
    }

    public class Naissance
    {
        /// <summary>
        /// Kept as the raw card text; no date parsing happens here.
        /// </summary>
        [XmlElement("dateEnCarte")]
        public string DateEnCarte { get; set; }

    }

    public class Amo
    {
        [XmlElement("qualBenef")]
        public int QualBenef { get; set; }

        [XmlElement("codeRegime")]
        public string CodeRegime { get; set; }

        [XmlElement("caisse")]
        public string Caisse { get; set; }

        [XmlElement("centreGestion")]
        public string CentreGestion { get; set; }

        [XmlElement("codeGestion")]
        public string CodeGestion { get; set; }

        [XmlElement("centreCarte")]
        public string CentreCarte { get; set; }

        [XmlElement("listePeriodesDroits")]
        public ListePeriodesDroits ListePeriodesDroits { get; set; }
        [XmlElement("medecinTraitant")]
        public string MedecinTraitant { get; set; }

    }

    public class ListePeriodesDroits
    {
        /// <summary>
        /// Uses the same unwrapped-list mapping: each T_AsnPeriode child of listePeriodesDroits is
        /// one period, and its bounds are kept as strings.
        /// </summary>
        [XmlElement("T_AsnPeriode")]
        public List<T_AsnPeriode> Periodes { get; set; }
    }

    public class T_AsnPeriode
    {
        [XmlElement("debut")]
        public string Debut { get; set; }

        [XmlElement("fin")]
        public string Fin { get; set; }

    }


    public class Tech
    {
        [XmlElement("numSerie")]
        public string NumSerie { get; set; }

    }

    public class VitaleEntities
    {

    }
}
