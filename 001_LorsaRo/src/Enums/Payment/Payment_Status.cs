namespace LorsaRo.Enums.Payment
{
    public enum Payment_Status
    {
        /// <summary>
        /// These are stored codes; 81 also appears in ExchangeType.
        /// </summary>
        Paid = 80, // paiement ok
        Notpaid = 81 // pas payé du tout
    }
}
