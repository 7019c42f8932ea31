/*
 * Names four origin strings. VTicket holds the longer VirtualTicket, and the other values match
 * their names.
 */
namespace LorsaRo.Structs
{
    public struct TicketCreator
    {
        public const string VTicket = "VirtualTicket";
        public const string Kiosk = "Kiosk";
        public const string KioskWebEmul = "KioskWebEmul";
        public const string PublicWebRDV = "PublicWebRDV";
    }
}
