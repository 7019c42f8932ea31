/*
 * Declares the asynchronous data-access contract for schedule entries (Horaire) keyed by account,
 * site and device. It covers single-entry CRUD, grouping entries across devices, cloning and
 * series deletion, and several read models for availability, opening hours and screen planning.
 * Every member returns a Task, so callers await each call. All results come back as typed
 * query-result or table models rather than raw rows.
 */
using LorsaRo.Models.QueryResults;
using LorsaRo.Models.TableModels;


namespace LorsaRo.Interfaces.Repository
{
    public interface IHoraireRepository
    {
        /// <summary>
        /// Takes a single Date plus site, account and Type, and returns a sequence of results. It
        /// pairs with WeekHoraireSite, which takes a start and end period instead of one day.
        /// </summary>
        Task<IEnumerable<CheckHoraireSiteResult>> CheckHoraireSite(DateTime Date, int IDSite, int IDCompte, int Type);
        Task<int> Delete(int IDHoraire);
        /// <summary>
        /// The group is identified by a string group_id, while the entry itself is an int
        /// IDHoraire, so both keys are needed to target the group and its parent.
        /// </summary>
        Task<int> DeleteGroupHoraireAndParent(int idHoraire, string group_id, int IDFCompte);
        Task<int> DeleteSerieHorairebyParentID(int IDParentHoraire, int IDFCompte);
        /// <summary>
        /// Takes both the old and the new group id and group master, so the caller must already
        /// know the current grouping of the entry before moving it.
        /// </summary>
        Task<int> detachFromGroup(int idHoraire, string oldgroup_id, string newgroup_id, int old_group_master, int new_group_master);
        Task<usp_Q_T_Horaire_TType_Select_getHorairebyIDResult> GetByID(int IDHoraire);
        /// <summary>
        /// Shares its result type and its DeviceIdentity key with usp_BufferPublicScreenToDisplay,
        /// which takes a maxrecord limit instead of the Timer, index and PlayerVersion arguments.
        /// </summary>
        Task<IEnumerable<PublicScreenToDisplayResult>> GetPublicScreenToDisplay(string DeviceIdentity, int Timer, int index, string PlayerVersion);
        Task<IEnumerable<T_HoraireDataModel>> GroupHoraireDeviceByID(string group_id, int IDFCompte);
        Task<int> HoraireCloneScreenPlanif(int times, int minutetoadd, int IDHoraire, int idagent);
        /// <summary>
        /// Update takes the same column list with IDHoraire added in front. Keep the two signatures
        /// in step when a column is added.
        /// </summary>
        Task<int> Insert(int IDFCompte, int? IDFSite, string Jour, string? Autres_Infos, TimeSpan? Ouverture, TimeSpan? Fermeture, DateTime? Date_Exception, int? Type, int? Statut, DateTime? date_start, DateTime? date_end, string Auteur, DateTime? Date_Creation, DateTime? Date_Modification);
        /// <summary>
        /// The device ids arrive as one string rather than a collection. The caller must build that
        /// string in the form the implementation expects.
        /// </summary>
        Task<HoraireGroupeInsertResult> InsertGroupHoraireDevice(int idDeviceMaster, string deviceIds, int idHoraire);
        Task<IEnumerable<SelectHoraireResult>> List(int? IDHoraire, int? IDFCompte, string LNG, string? Jour, DateTime? Date_Exception, DateTime? Date_ExceptionMin, DateTime? Date_ExceptionMax, int? IDFSite, int? Statut, int? Type);
        /// <summary>
        /// Returns the same result type as SelectHoraireDispoRDV. Here the dates, site, account,
        /// minutes and the int Tache are required, whereas in that method all of them are nullable.
        /// </summary>
        Task<IEnumerable<sp_SelectHoraireDispoRDVResult>> SelectDistinctHoraireDispoRDVAnts(DateTime DtDebut, DateTime DtFin, int IDFSite, int IDFCompte, int MinutesRDV, int? TailleJour, int? maxRDVAlafois, long? IDInscription, int Tache);
        Task<IEnumerable<sp_SelectHoraireDispoRDVResult>> SelectHoraireDispoRDV(DateTime? DtDebut, DateTime? DtFin, int? IDFSite, int? IDFCompte, int? MinutesRDV, int? TailleJour, int? maxRDVAlafois, long? IDInscription, int? Tache);
        Task<IEnumerable<sp_SelectHoraireDispoRDV_InscAdvanced2Result>> SelectHoraireDispoRDVInscAdvanced(DateTime? DtDebut, int? IDFSite, int? IDFCompte, short? MinutesRDV, int? IDFTache, long? IDInscription, int? TypeInscription, DateTime? PriseDeRdvMin, int NbOpeTODO);
        Task<IEnumerable<sp_SelectHoraireOuvertureResult>> SelectHoraireOuverture(DateTime? DtDebut, DateTime? DtFin, int? IDFSite, int? IDFCompte, int? MinutesRDV, int? TailleJour, int? maxRDVAlafois, long? IDInscription);
        /// <summary>
        /// Extends the filter set of List with IDFDevice and the InterfaceName, GroupName and
        /// PageName strings, and returns its own planification result type.
        /// </summary>
        Task<IEnumerable<SelectHorairePlanificationResult>> SelectHorairePlanification(int? IDHoraire, int? IDFCompte, string LNG, string? Jour, DateTime? Date_Exception, DateTime? Date_ExceptionMin, DateTime? Date_ExceptionMax, int? IDFDevice, int? IDFSite, int? Statut, string InterfaceName, string GroupName, string PageName, int? Type);
        Task<int> Update(int IDHoraire, int IDFCompte, int? IDFSite, string Jour, string? Autres_Infos, TimeSpan? Ouverture, TimeSpan? Fermeture, DateTime? Date_Exception, int? Type, int? Statut, DateTime? date_start, DateTime? date_end, string Auteur, DateTime? Date_Creation, DateTime? Date_Modification);
        Task<IEnumerable<PublicScreenToDisplayResult>> usp_BufferPublicScreenToDisplay(string DeviceIdentity, int maxrecord);
        Task<IEnumerable<WeekHoraireSiteResult>> WeekHoraireSite(DateTime PeriodeDeb, DateTime PeriodeFin, int IDSite, int IDCompte, int Type);
    }
}
