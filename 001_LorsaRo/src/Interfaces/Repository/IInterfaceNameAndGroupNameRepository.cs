/*
 * Declares two asynchronous read queries: schedule ids with their interface names per account, and
 * the planning Autres_Infos strings for one schedule entry.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
    public interface IInterfaceNameAndGroupNameRepository
    {
        Task<IEnumerable<GetIdHoraireAndInterfaceNameHoraireModelePlayerResult>> GetIdHoraireAndInterfaceNameHoraireModelePlayer(int IDFCompte);
        Task<IEnumerable<string>> GetPlanifAutreInfosbyIDHoraire(int IDHoraire);
    }
}
