/*
 * Groups that application parameters belong to, with explicit values 1 to 9.
 */
namespace LorsaRo.Enums.AppParam
{
    public enum ParamGroup
    {
        Misc = 1,
        Voices = 2,
        Stats = 3,
        PublicDisplay = 4,
        Mails = 5,
        Langues = 6,
        RDV_Schedule = 7,
        Ticket = 8,
        VTicket = 9,
    }
}
