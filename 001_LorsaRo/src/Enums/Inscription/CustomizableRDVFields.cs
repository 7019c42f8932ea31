/*
 * RDV form fields that can be customised, as int indexes 0 to 14; MobileOrEmail and EmailConfirm
 * come after Comments.
 */
namespace LorsaRo.Enums.Inscription
{
    public enum CustomizableRDVFields : int
    {
        Name = 0,
        Surname = 1,
        Email = 2,
        Password = 3,
        MobilePhone = 4,
        Telephone = 5,
        Fax = 6,
        Adress = 7,
        PostalCode = 8,
        City = 9,
        Country = 10,
        ExternalReference = 11, 
        Comments = 12,
        MobileOrEmail = 13,
        EmailConfirm = 14
    }
}
