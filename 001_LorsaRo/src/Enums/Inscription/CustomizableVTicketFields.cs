/*
 * VTicket form fields as int indexes 0 to 10; names shared with CustomizableRDVFields take
 * different numbers after Telephone.
 */
namespace LorsaRo.Enums.Inscription
{
    public enum CustomizableVTicketFields : int
    {
        Name = 0,
        Surname = 1,
        Email = 2,
        Password = 3,
        MobilePhone = 4,
        Telephone = 5,
        Country = 6,
        ExternalReference = 7,
        Comments = 8,
        Lng = 9,
        DateAndTime = 10
    }
}
