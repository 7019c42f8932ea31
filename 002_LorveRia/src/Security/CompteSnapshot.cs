/*
 * Immutable record that copies the account fields needed by authentication code, plus a shared
 * Empty value used when no account is resolved.
 */
namespace LorveRia.Security;

/// <summary>
/// Snapshot immuable d'un compte — projection des champs Compte utiles dans un
/// contexte d'auth.
/// </summary>
public sealed record CompteSnapshot(
    int IDCompte, string Libelle, string CompanyName,
    int Type, bool IsAlriTor, bool IsBrataVex, bool IsFreeMBAccount, bool CanAccessNotFree,
    int IDOwner, string DefaultLNG, string Pays,
    short SiteNB, short DeviceNB,
    int StorageCapacity, int CurrentSpacedUsed,
    DateTime? EndValidity, bool IsValidLicense,
    string AuthentificationURL, bool AcceptExchange,
    string SerialKey, string DiscountOffer,
    bool CanManageRDV, bool VTicketAllowed, bool DigitalSignageOnly,
    bool HasSMSAccount, bool SatisfactionAllowed, bool TeamsAllowed
)
{
    /// <summary>
    /// Every number is zero, every string is empty except DefaultLNG "FR", EndValidity is null and
    /// every flag is false. IDOwner 0 means no owner, and record value equality makes any
    /// all-default snapshot compare equal to Empty.
    /// </summary>
    public static readonly CompteSnapshot Empty = new(
        0, string.Empty, string.Empty,
        0, false, false, false, false,
        0, "FR", string.Empty,
        0, 0,
        0, 0,
        null, false,
        string.Empty, false,
        string.Empty, string.Empty,
        false, false, false,
        false, false, false);
}
