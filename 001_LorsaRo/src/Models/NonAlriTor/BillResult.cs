namespace LorsaRo.Models.NonAlriTor
{
    /// <summary>
    /// Invoice returned by IFacturationRepository.GetFactureByID. No caller reads a field of it
    /// yet, so it carries none.
    /// </summary>
    public class BillResult
    {
    }
}
