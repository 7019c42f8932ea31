namespace LorsaRo.Interfaces.Repository;

/// <summary>
/// Contract for reading invoices.
/// </summary>
public interface IFacturationRepository
{
    /// <summary>
    /// R&#233;cup&#233;rer une facture gr&#226;ce &#224; son ID
    /// </summary>
    /// <param name="ID">ID de la facture &#224; r&#233;cup&#233;rer</param>
    /// <returns>Retourne les infos de facturation de la facture</returns>
    Task<LorsaRo.Models.NonAlriTor.BillResult> GetFactureByID(int ID);
}
