using System;

namespace LorsaRo.DTO.APIQuery
{
    /// <summary>
    /// Pour faciliter l'appel aux requetes stockée
    /// </summary>
    public class CalledPeopleParam
    {
        /// <summary>
        /// Parameters for the called-people query.
        /// </summary>
        public Int32 IDSite { get; set; }
        
        /// <summary>
        /// La list des taches peut passer par le JSon post je préfère renoyer un tableau
        /// Le serveur peut être amené à en tester la size en VL2. Il faut donc pouvoir en 
        /// remonter le code et non pas l'instance
        /// </summary>
        public Int32[] ListTaches { get; set; }
        /// <summary>
        /// La list des guichet peut passer par le JSon post je préfère renoyer un tableau
        /// Le serveur peut être amené à en tester la size en VL2. Il faut donc pouvoir en 
        /// remonter le code et non pas l'instance
        /// </summary>
        public Int32[] Lstguichet { get; set; }
        /// <summary>
        /// Culture
        /// </summary>
        public string Culture { get; set; }

        /// <summary>
        /// Whether busy counters are included in the result.
        /// </summary>
        public bool displayBusyCounter { get; set; }

        /// <summary>
        /// chaaine optionnelle d'enrichissement du resultat de la requete 2025 10 27
        /// mycheckmode = checkbiometryupdate , addtimespent, adddatedebutagenda
        /// </summary>
        public string options { get; set; }


    }
}
