namespace LorsaRo.Enums.Inscription
{
    public enum CodeRetourConfirmRDV
    {
        // si la valeur est inférieure à 0 alors cela veut dire qu'il y a eu une erreur
        OK = 1,
        /// <summary>
        /// Any value below 0 is an error, so callers may test for a result under 0.
        /// </summary>
        NotFound = -1,
        Error = -2,
        TooManyResult = -3,
    }
}
