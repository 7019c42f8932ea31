namespace LorsaRo.DTO.Inscription.SMS;

/// <summary>Represents a single outgoing appointment alert SMS message.</summary>
public class MessageSMS
{
    /// <summary>
    /// Plain backing fields with no checks: the cleaned number and the validity flag are not
    /// derived from Mobile and can get out of sync with it.
    /// </summary>
    private string _mobile;
    private string _country;
    private string _message;
    private string _lng;
    private string _mobilePhoneNumberCleaned;
    private int _idcompte;
    private int _idsite;
    private long _idrdv;
    /// <summary>
    /// Defaults to false until the code that cleans the number sets it.
    /// </summary>
    private bool _isValidMobilePhone;

    /// <summary>Cellphone number of the message's recipient.</summary>
    public string Mobile { get => _mobile; set => _mobile = value; }

    /// <summary>Country of the message's recipient (ISO 3166-1 alpha-2).</summary>
    public string Country { get => _country; set => _country = value; }

    /// <summary>Content of the message, formatted according to the SMS provider's spec.</summary>
    public string Message { get => _message; set => _message = value; }

    /// <summary>Language of the message content.</summary>
    public string Lng { get => _lng; set => _lng = value; }

    /// <summary>Normalized cellphone number of the recipient (international format).</summary>
    public string MobilePhoneNumberCleaned { get => _mobilePhoneNumberCleaned; set => _mobilePhoneNumberCleaned = value; }

    /// <summary>Numeric identifier of the account in the current context.</summary>
    public int IdCompte { get => _idcompte; set => _idcompte = value; }

    /// <summary>Numeric identifier of the appointment. Not a foreign key — for history recording purposes.</summary>
    public long IdRdv { get => _idrdv; set => _idrdv = value; }

    /// <summary>Numeric identifier of the site to which belongs the current account.</summary>
    public int IdSite { get => _idsite; set => _idsite = value; }

    /// <summary>Indicates whether <see cref="MobilePhoneNumberCleaned"/> is valid according to the library rules.</summary>
    public bool IsValidMobilePhone { get => _isValidMobilePhone; set => _isValidMobilePhone = value; }
}
