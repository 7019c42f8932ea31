namespace LorsaRo.Interfaces.Providers
{
    /// <summary>
    /// Correspondance code erreur -> libellé, par procédure stockée.
    /// </summary>
    public interface IErrorCodeMappingProvider
    {
        /// <summary>
        /// alimente le provider (fourni par l'application) par procédure stockée
        /// </summary>
        /// <param name="mappings">procédure stockée -> (code erreur -> clé du message).</param>
        void InitMappings(Dictionary<string, Dictionary<int, string>> mappings);

        /// <summary>vrai s'il existe un libellé pour ce code</summary>
        bool HasMessage(string storedProcedureName, int errorCode);

        /// <summary>libellé du code erreur pour la procédure</summary>
        string GetMessage(string storedProcedureName, int errorCode);
    }

}
