namespace LorsaRo.DTO.DigitalSignage;

/// <summary>Represents a currency code and its exchange rate for display in a digital signage slide.</summary>
public class DevisesElement
{
    /// <summary>ISO currency code (e.g. USD, GBP).</summary>
    public string Code { get; set; }

    /// <summary>Exchange rate value of this currency in EURO.</summary>
    public double Valeur { get; set; }
}
