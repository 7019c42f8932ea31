namespace LorsaRo.Enums.MediaExchange
{
    public enum MediaExchangeStatus
    {
        // indique si c'est une matière en échange ou pas
        Stardard = 78,
        Exchange = 79
    }
}
