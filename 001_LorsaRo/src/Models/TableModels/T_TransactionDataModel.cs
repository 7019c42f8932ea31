/*
 * Holds one transaction row. RequestParams, ResponseParams, TypeTransaction and StatutTransaction
 * are declared non-null strings. The request and response dates are nullable, so either can be
 * missing. PrixHT, PrixTTC and VAT are nullable doubles. TransactionParent and RecurrenceID are
 * nullable ints that stay null unless set.
 */
using System;

namespace LorsaRo.Models.TableModels;


public class T_TransactionDataModel
{
    public int IDTransaction { get; set; }

    public int? IDFCompte { get; set; }

    public string RequestParams { get; set; } = null!;

    public DateTime? DateTransactionRequest { get; set; }

    public string ResponseParams { get; set; } = null!;

    public DateTime? DateTransactionResponse { get; set; }

    public string TypeTransaction { get; set; } = null!;

    public string StatutTransaction { get; set; } = null!;

    public int? StorageCapacity { get; set; }

    public int? DeviceNB { get; set; }

    public int? SiteNB { get; set; }

    public double? PrixHT { get; set; }

    public double? PrixTTC { get; set; }

    public double? VAT { get; set; }

    public DateTime? CardValidity { get; set; }

    public string? OfferCode { get; set; }

    public string? ReducCode { get; set; }

    public string? IDFacture { get; set; }

    public string? Propriete { get; set; }

    public string? ExternalID { get; set; }

    public int? TransactionParent { get; set; }

    public int? RecurrenceID { get; set; }
}
