namespace LorsaRo.Enums.Compte
{
    public enum CompteType
    {
        /// <summary>
        /// These are stored codes in the CompteType column.
        /// </summary>
        AlriTor = 3,
        BrataVex = 53, // type de compte BrataVex de la colonne CompteType de la table tcompte
    }
}
