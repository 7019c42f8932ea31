/*
 * Pairs a non-nullable IDHoraire, which is 0 when unset, with a nullable InterfaceName string.
 */
namespace LorsaRo.Models.QueryResults
{
    public class GetIdHoraireAndInterfaceNameHoraireModelePlayerResult
    {
        public int IDHoraire { get; set; }
        public string? InterfaceName { get; set; }
    }
}
