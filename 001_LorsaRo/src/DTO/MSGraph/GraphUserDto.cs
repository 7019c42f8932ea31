namespace LorsaRo.DTO.MSGraph;

/// <summary>Carries a Microsoft Graph user's profile fields needed for M365 collaboration meetings.</summary>
public sealed class GraphUserDto
{
    /// <summary>Azure AD object ID.</summary>
    public string? Id { get; set; }

    /// <summary>Full display name.</summary>
    public string? DisplayName { get; set; }

    /// <summary>First name.</summary>
    public string? GivenName { get; set; }

    /// <summary>Last name.</summary>
    public string? Surname { get; set; }

    /// <summary>Email address.</summary>
    public string? Mail { get; set; }

    /// <summary>Mobile phone number.</summary>
    public string? MobilePhone { get; set; }

    /// <summary>User principal name (login identifier).</summary>
    public string? UserPrincipalName { get; set; }

    /// <summary>Preferred language tag.</summary>
    public string? PreferredLanguage { get; set; }

    /// <summary>Business phone numbers.</summary>
    public string[]? BusinessPhones { get; set; }
}
