namespace LorsaRo.Models.QueryResults
{
    /// <summary>
    /// Row of the WeekHoraireSite query (IHoraireRepository.WeekHoraireSite). No caller reads a
    /// column of it yet, so it carries none.
    /// </summary>
    public class WeekHoraireSiteResult
    {
    }
}
