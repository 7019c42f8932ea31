/*
 * Declares one async query listing events for a long inscription id and a language.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository;

public interface IEventInscriptionRepository
{
    Task<IEnumerable<usp_InscriptionEventsListResult>> InscriptionEventsList(long idinscription, string lng);
}
