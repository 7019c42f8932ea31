/*
 * Declares one async Select keyed by LNG, NumMois and NumJour, returning a single result.
 */
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository;

public interface IEphemerideRepository
{
    Task<usp_T_Ephemeride_SelectResult> Select(string LNG, int NumMois, int NumJour);
}
