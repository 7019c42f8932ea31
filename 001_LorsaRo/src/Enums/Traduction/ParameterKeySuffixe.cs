namespace LorsaRo.Enums.Traduction
{
    public enum ParameterKeySuffixe
    {
        /// <summary> le libellé </summary>
        Key = 0,
        /// <summary>
        /// These are the same values as AppParam.ParameterKeySuffixe.
        /// </summary>
        Comments = 1,
        /// <summary> la valeur affichée </summary>
        Choice = 2,
        None = 3
    }
}
