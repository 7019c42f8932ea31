/*
 * Declares the asynchronous read contract for statistics queries: every member returns a Task, and
 * all but GetActivitySynthesisAsync yield a sequence of typed rows from
 * LorsaRo.Models.QueryResults. Members come in families that share one filter list and differ only
 * by suffix (Max, Min, Sum, NbUsager, Duree, Attente) or by time bucket (Hebdomadaire, Intraday,
 * Mensuel, Quotien), each bucket with its own row class. No shared state or call order is
 * expressed, so each call carries its full filter set. Most filters are positional nullable ints
 * and strings, so swapping two neighbours of the same type still compiles.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorsaRo.Models.QueryResults;

namespace LorsaRo.Interfaces.Repository
{
   /// <summary>
   /// An implementation must supply every member below. Each member hands back rows already typed
   /// as the named result class, so callers depend only on those classes. How a null filter is
   /// treated is up to the implementation and is not fixed by these signatures.
   /// </summary>
   public interface IStatsRepository
   {
      /// <summary>
      /// First of five members (this one and the four below) whose parameter lists are identical,
      /// from DateDebut through InscTypes, and which differ only in the row class returned. Lng
      /// comes just before InscTypes and both are strings, so passing them in the wrong order
      /// compiles silently. Day, IDFSite, IDFAgent and IDFCompte are all int?, which gives the same
      /// risk among themselves.
      /// </summary>
      Task<IEnumerable<StatistiquesAbandonResult>> StatistiquesAbandon(DateTime? DateDebut, DateTime? DateFin, int? Day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel,
        int? IDFCompte, string Lng, string InscTypes);
      /// <summary>
      /// Same filters as StatistiquesAbandon, but rows are
      /// StatistiquesAbandonStatUsagerHebdomadaireServiNonServiResult. Code written for one
      /// sibling's rows cannot be reused on another's without mapping.
      /// </summary>
      Task<IEnumerable<StatistiquesAbandonStatUsagerHebdomadaireServiNonServiResult>> StatistiquesAbandonStatUsagerHebdomadaireServiNonServi(DateTime? DateDebut, DateTime? DateFin, int? Day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel,
        int? IDFCompte, string Lng, string InscTypes);
      /// <summary>
      /// Intraday bucket of the same family; its row class is suffixed NonServis (plural). Any
      /// name-based lookup must match that spelling exactly.
      /// </summary>
      Task<IEnumerable<StatistiquesAbandonStatUsagerIntradayNonServisResult>> StatistiquesAbandonStatUsagerIntradayNonServis(DateTime? DateDebut, DateTime? DateFin, int? Day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel,
        int? IDFCompte, string Lng, string InscTypes);
      /// <summary>
      /// Mensuel bucket of the abandon family, returning
      /// StatistiquesAbandonStatUsagerMensuelNonServiResult. It takes the same ten arguments in the
      /// same order.
      /// </summary>
      Task<IEnumerable<StatistiquesAbandonStatUsagerMensuelNonServiResult>> StatistiquesAbandonStatUsagerMensuelNonServi(DateTime? DateDebut, DateTime? DateFin, int? Day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel,
        int? IDFCompte, string Lng, string InscTypes);
      /// <summary>
      /// Quotien bucket of the abandon family. Unlike the Intraday and Mensuel siblings, its row
      /// class carries ServiNonServi, as the Hebdomadaire one does.
      /// </summary>
      Task<IEnumerable<StatistiquesAbandonStatUsagerQuotienServiNonServiResult>> StatistiquesAbandonStatUsagerQuotienServiNonServi(DateTime? DateDebut, DateTime? DateFin, int? Day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel,
        int? IDFCompte, string Lng, string InscTypes);

      /// <summary>
      /// Takes a shorter filter set than the abandon family: no IDFAgent, Lng or InscTypes.
      /// IDFCompte also moves ahead of the two RadioButtonList strings. Argument lists copied from
      /// a neighbouring member therefore need reordering, not just trimming.
      /// </summary>
      Task<IEnumerable<StatistiquesAvisClientResult>> StatistiquesAvisClient(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFCompte,
         string RadioButtonListValueY, string RadioButtonListQuotOrMensuel);

      /// <summary>
      /// The only member here where both IDFAgent and IDFCompte are plain int, so callers must
      /// always supply concrete values for them. Taches sits third, right after the dates. It takes
      /// RadioButtonListOperation instead of RadioButtonListQuotOrMensuel and has no Day argument.
      /// </summary>
      Task<IEnumerable<StatistiquesParAgentResult>> GetStatistiquesParAgent(DateTime? DateDebut, DateTime? DateFin, string Taches, int? IDFSite,
        int IDFAgent, string RadioButtonListValueY, string RadioButtonListOperation, int IDFCompte, string InscTypes);

      /// <summary>
      /// IDFSite and IDFCompte are required ints, while IDFAgent, Day and Hour are nullable. There
      /// are no RadioButtonList or InscTypes arguments, and Taches comes last. The row class keeps
      /// the lower-case sp_interface_agent_dataSiteResult name.
      /// </summary>
      Task<IEnumerable<sp_interface_agent_dataSiteResult>> GetStatsAgentParSite(DateTime? DateDebut, DateTime? DateFin, int IDFSite, int? IDFAgent,
        int IDFCompte, int? Day, int? Hour, string Taches);

      /// <summary>
      /// Carries an int SQLCulture where other members carry a string Lng, so a language value
      /// cannot be forwarded here unchanged. IDFCompte is a required int, while IDFSite and
      /// IDFAgent are nullable.
      /// </summary>
      Task<IEnumerable<StatistiquesParAffectationReceptionResult>> StatistiquesParAffectationReception(DateTime? DateDebut, DateTime? DateFin, string Taches,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListOperation, int IDFCompte, int SQLCulture, string InscTypes);

      /// <summary>
      /// IDFGuichet occupies the slot that most members give to IDFAgent. Both are int?, so passing
      /// an agent id here still compiles. IDFCompte is nullable here, unlike in
      /// GetStatistiquesParAgent.
      /// </summary>
      Task<IEnumerable<StatistiquesParGuichetResult>> StatistiquesParGuichet(DateTime? DateDebut, DateTime? DateFin, string Taches, int? IDFSite, int? IDFGuichet,
        string RadioButtonListValueY, string RadioButtonListOperation, int? IDFCompte, string InscTypes);

      /// <summary>
      /// First of seven per-site members (through StatistiquesParSiteNbUsager) with identical
      /// parameters, all returning StatistiquesParSiteResult. They name their dates Debut and Fin,
      /// not DateDebut and DateFin. Callers using named arguments must use these names.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteResult>> StatistiquesParSiteAttente(DateTime? Debut, DateTime? Fin, int? Day, int? IDFSite, int? IDFAgent,
        string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes);

      /// <summary>
      /// Max variant over the same filters and row class as StatistiquesParSiteAttente. The
      /// sequence type alone does not tell callers which variant produced it.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteResult>> StatistiquesParSiteAttenteMax(DateTime? Debut, DateTime? Fin, int? Day, int? IDFSite, int? IDFAgent,
        string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes);

      /// <summary>
      /// Min variant, with signature and row type identical to the Max and plain Attente members
      /// above. Only the member name selects the variant.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteResult>> StatistiquesParSiteAttenteMin(DateTime? Debut, DateTime? Fin, int? Day, int? IDFSite, int? IDFAgent,
        string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes);

      /// <summary>
      /// Duree counterpart of the Attente trio, again returning StatistiquesParSiteResult with the
      /// same nine arguments.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteResult>> StatistiquesParSiteDuree(DateTime? Debut, DateTime? Fin, int? Day, int? IDFSite, int? IDFAgent,
        string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes);

      /// <summary>
      /// Max variant of Duree, with the same parameters and row class as its siblings.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteResult>> StatistiquesParSiteDureeMax(DateTime? Debut, DateTime? Fin, int? Day, int? IDFSite, int? IDFAgent,
        string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes);

      /// <summary>
      /// Min variant of Duree, with the same parameters and row class as its siblings.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteResult>> StatistiquesParSiteDureeMin(DateTime? Debut, DateTime? Fin, int? Day, int? IDFSite, int? IDFAgent,
        string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes);

      /// <summary>
      /// NbUsager variant, the last of the seven per-site members that share
      /// StatistiquesParSiteResult and one parameter list.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteResult>> StatistiquesParSiteNbUsager(DateTime? Debut, DateTime? Fin, int? Day, int? IDFSite, int? IDFAgent,
        string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes);

      /// <summary>
      /// First of four per-site bucket members that add a string sp between
      /// RadioButtonListQuotOrMensuel and IDFCompte. In the per-task members with sp, it instead
      /// sits after IDFCompte, so copying an argument list across families shifts the strings.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteStatUsagerHebdomadaireParSiteResult>> StatistiquesParSiteStatUsagerHebdomadaireParSite(DateTime? Debut, DateTime? Fin, int? Day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, string sp, int? IDFCompte, string InscTypes);

      /// <summary>
      /// Intraday bucket of the per-site family. It has the same ten parameters as the Hebdomadaire
      /// member, including sp before IDFCompte, and its own row class.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteStatUsagerIntradayParSiteResult>> StatistiquesParSiteStatUsagerIntradayParSite(DateTime? Debut, DateTime? Fin, int? Day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, string sp, int? IDFCompte, string InscTypes);

      /// <summary>
      /// Mensuel bucket, with signature and parameter order identical to the other per-site bucket
      /// members.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteStatUsagerMensuelParSiteResult>> StatistiquesParSiteStatUsagerMensuelParSite(DateTime? Debut, DateTime? Fin, int? Day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, string sp, int? IDFCompte, string InscTypes);

      /// <summary>
      /// Quotien bucket, the last of the four per-site bucket members that take sp.
      /// </summary>
      Task<IEnumerable<StatistiquesParSiteStatUsagerQuotienParSiteResult>> StatistiquesParSiteStatUsagerQuotienParSite(DateTime? Debut, DateTime? Fin, int? Day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, string sp, int? IDFCompte, string InscTypes);

      /// <summary>
      /// Opens the task-and-qual family. Its common tail is IDFCompte, InscTypes, Taches, Qual, and
      /// a non-nullable short QualType, so QualType must always be given. The day filter is
      /// lower-case here, which matters for named arguments. The single-row members of this family
      /// return StatistiquesParTacheAttenteResult.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiquesParTacheAndQualAttente(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches,
        string Qual, short QualType);
      /// <summary>
      /// Bucketed Attente variants come in Hebdomadaire, Intraday, Mensuel and Quotien forms, each
      /// with its own row class. Member names carry the spelling Qutotidienne, which must be typed
      /// exactly when calling or implementing.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiquesParTacheAndQualAttenteDateQutotidienneStatUsagerHebdomadaireParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Intraday bucket of task-and-qual Attente, with the same twelve arguments as the
      /// Hebdomadaire member.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheAndQualAttenteDateQutotidienneStatUsagerIntradayParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Mensuel bucket of task-and-qual Attente, returning the Mensuel per-task row class.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheAndQualAttenteDateQutotidienneStatUsagerMensuelParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Quotien bucket of task-and-qual Attente, the last of the four bucket members for plain
      /// Attente.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheAndQualAttenteDateQutotidienneStatUsagerQuotienParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Single-row Max of Attente. Its name starts with Statistique (singular), while the bucketed
      /// Max members below start with Statistiques, so searches by prefix need both forms.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheAndQualAttenteMax(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes,
        string Taches, string Qual, short QualType);
      /// <summary>
      /// Hebdomadaire bucket of AttenteMax. It returns the same row class as the plain Attente
      /// Hebdomadaire member, so only the member name marks the Max figures.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiquesParTacheAndQualAttenteMaxDateQutotidienneStatUsagerHebdomadaireParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Intraday bucket of AttenteMax, with the same parameter list as the other members of the
      /// family.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheAndQualAttenteMaxDateQutotidienneStatUsagerIntradayParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Mensuel bucket of AttenteMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheAndQualAttenteMaxDateQutotidienneStatUsagerMensuelParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Quotien bucket of AttenteMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheAndQualAttenteMaxDateQutotidienneStatUsagerQuotienParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Single-row Min of Attente, also with the singular Statistique prefix and the
      /// StatistiquesParTacheAttenteResult row class.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheAndQualAttenteMin(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes,
        string Taches, string Qual, short QualType);
      /// <summary>
      /// Hebdomadaire bucket of AttenteMin. Here the return type stands on a line of its own, ahead
      /// of the member name.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>>
          StatistiquesParTacheAndQualAttenteMinDateQutotidienneStatUsagerHebdomadaireParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
          int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Intraday bucket of AttenteMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheAndQualAttenteMinDateQutotidienneStatUsagerIntradayParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Mensuel bucket of AttenteMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheAndQualAttenteMinDateQutotidienneStatUsagerMensuelParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Quotien bucket of AttenteMin, closing the Attente group of this family.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheAndQualAttenteMinDateQutotidienneStatUsagerQuotienParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Returns StatistiquesParTacheResult rather than the Attente row class, and adds a string sp
      /// after IDFCompte and before InscTypes. That differs from the per-site members, where sp
      /// precedes IDFCompte.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheResult>> StatistiqueParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string sp, string InscTypes,
        string Taches, string Qual, short QualType);

      /// <summary>
      /// Single-row Duree of task-and-qual. The Duree group is the only one in this family with Sum
      /// members, both bucketed and single-row.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheAndQualDuree(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches,
        string Qual, short QualType);
      /// <summary>
      /// Hebdomadaire bucket of Duree. The Sum member that follows has the same parameters and row
      /// class, so the two are told apart only by name.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiquesParTacheAndQualDureeDateQutotidienneStatUsagerHebdomadaireParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Sum counterpart of the Hebdomadaire Duree bucket, with the return type on its own line.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>>
        StatistiquesParTacheAndQualDureeDateQutotidienneStatUsagerHebdomadaireParTacheAndQualSum(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Intraday bucket of Duree, paired with the Sum member below that shares its row class.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheAndQualDureeDateQutotidienneStatUsagerIntradayParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Sum counterpart of the Intraday Duree bucket.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheAndQualDureeDateQutotidienneStatUsagerIntradayParTacheAndQualSum(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Mensuel bucket of Duree, paired with a Sum member.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheAndQualDureeDateQutotidienneStatUsagerMensuelParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Sum counterpart of the Mensuel Duree bucket.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheAndQualDureeDateQutotidienneStatUsagerMensuelParTacheAndQualSum(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Quotien bucket of Duree, paired with a Sum member.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheAndQualDureeDateQutotidienneStatUsagerQuotienParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Sum counterpart of the Quotien Duree bucket.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheAndQualDureeDateQutotidienneStatUsagerQuotienParTacheAndQualSum(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Single-row DureeMax, returning StatistiquesParTacheAttenteResult.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheAndQualDureeMax(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes,
        string Taches, string Qual, short QualType);
      /// <summary>
      /// From here the DureeMax and DureeMin bucket members use the singular Statistique prefix,
      /// while the Attente, Duree and NbUsager bucket members use Statistiques.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiqueParTacheAndQualDureeMaxDateQutotidienneStatUsagerHebdomadaireParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Intraday bucket of DureeMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiqueParTacheAndQualDureeMaxDateQutotidienneStatUsagerIntradayParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Mensuel bucket of DureeMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiqueParTacheAndQualDureeMaxDateQutotidienneStatUsagerMensuelParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Quotien bucket of DureeMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiqueParTacheAndQualDureeMaxDateQutotidienneStatUsagerQuotienParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Single-row DureeMin, with the same twelve arguments as DureeMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheAndQualDureeMin(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Hebdomadaire bucket of DureeMin, again with the singular prefix.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiqueParTacheAndQualDureeMinDateQutotidienneStatUsagerHebdomadaireParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Intraday bucket of DureeMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiqueParTacheAndQualDureeMinDateQutotidienneStatUsagerIntradayParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Mensuel bucket of DureeMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiqueParTacheAndQualDureeMinDateQutotidienneStatUsagerMensuelParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Quotien bucket of DureeMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiqueParTacheAndQualDureeMinDateQutotidienneStatUsagerQuotienParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Single-row Sum of Duree. Unlike the bucketed Sum members, it has no plain twin with the
      /// same bucket.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheAndQualDureeSum(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes,
        string Taches, string Qual, short QualType);

      /// <summary>
      /// Single-row NbUsager of task-and-qual. Its bucketed members below revert to the plural
      /// Statistiques prefix.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheAndQualNbUsager(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Hebdomadaire bucket of NbUsager, with the return type on its own line.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>>
        StatistiquesParTacheAndQualNbUsagerDateQutotidienneStatUsagerHebdomadaireParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Intraday bucket of NbUsager.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheAndQualNbUsagerDateQutotidienneStatUsagerIntradayParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Mensuel bucket of NbUsager.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheAndQualNbUsagerDateQutotidienneStatUsagerMensuelParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);
      /// <summary>
      /// Quotien bucket of NbUsager, the last member that takes Qual and QualType.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheAndQualNbUsagerDateQutotidienneStatUsagerQuotienParTacheAndQual(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches, string Qual, short QualType);

      /// <summary>
      /// Opens the task-only family, which mirrors task-and-qual with Qual and QualType dropped, so
      /// Taches is the final argument. Its single-row AttenteMax and AttenteMin members are
      /// StatistiqueParTacheAttenteMax and StatistiqueParTacheAttenteMin near the end of the
      /// interface, not in this block.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiquesParTacheAttente(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);

      /// <summary>
      /// Hebdomadaire bucket of task-only Attente. It shares its row class with the task-and-qual
      /// bucket members, so both families' rows can go through the same handling.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiquesParTacheAttenteDateQutotidienneStatUsagerHebdomadaireParTache(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Intraday bucket of task-only Attente.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheAttenteDateQutotidienneStatUsagerIntradayParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Mensuel bucket of task-only Attente.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheAttenteDateQutotidienneStatUsagerMensuelParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Quotien bucket of task-only Attente.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheAttenteDateQutotidienneStatUsagerQuotienParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent,
        string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Hebdomadaire bucket of task-only AttenteMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiquesParTacheAttenteMaxDateQutotidienneStatUsagerHebdomadaireParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Intraday bucket of task-only AttenteMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheAttenteMaxDateQutotidienneStatUsagerIntradayParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Mensuel bucket of task-only AttenteMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheAttenteMaxDateQutotidienneStatUsagerMensuelParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Quotien bucket of task-only AttenteMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheAttenteMaxDateQutotidienneStatUsagerQuotienParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);

      /// <summary>
      /// Hebdomadaire bucket of task-only AttenteMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiquesParTacheAttenteMinDateQutotidienneStatUsagerHebdomadaireParTache(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Intraday bucket of task-only AttenteMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheAttenteMinDateQutotidienneStatUsagerIntradayParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Mensuel bucket of task-only AttenteMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheAttenteMinDateQutotidienneStatUsagerMensuelParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Quotien bucket of task-only AttenteMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheAttenteMinDateQutotidienneStatUsagerQuotienParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);

      /// <summary>
      /// Single-row task-only Duree. As in task-and-qual, each Duree bucket below has a Sum twin
      /// with the same signature and row class.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheDuree(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes,
        string Taches);

      /// <summary>
      /// Hebdomadaire bucket of task-only Duree.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiquesParTacheDureeDateQutotidienneStatUsagerHebdomadaireParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Sum twin of the Hebdomadaire bucket, with the return type on its own line.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>>
        StatistiquesParTacheDureeDateQutotidienneStatUsagerHebdomadaireParTacheSum(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);

      /// <summary>
      /// Intraday bucket of task-only Duree.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheDureeDateQutotidienneStatUsagerIntradayParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Sum twin of the Intraday bucket.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheDureeDateQutotidienneStatUsagerIntradayParTacheSum(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);

      /// <summary>
      /// Mensuel bucket of task-only Duree.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheDureeDateQutotidienneStatUsagerMensuelParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Sum twin of the Mensuel bucket.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheDureeDateQutotidienneStatUsagerMensuelParTacheSum(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);

      /// <summary>
      /// Quotien bucket of task-only Duree.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheDureeDateQutotidienneStatUsagerQuotienParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Sum twin of the Quotien bucket.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheDureeDateQutotidienneStatUsagerQuotienParTacheSum(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Single-row task-only DureeMax. It and its bucket members use the singular prefix.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheDureeMax(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes,
        string Taches);

      /// <summary>
      /// Hebdomadaire bucket of task-only DureeMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiqueParTacheDureeMaxDateQutotidienneStatUsagerHebdomadaireParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);

      /// <summary>
      /// Intraday bucket of task-only DureeMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiqueParTacheDureeMaxDateQutotidienneStatUsagerIntradayParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Mensuel bucket of task-only DureeMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiqueParTacheDureeMaxDateQutotidienneStatUsagerMensuelParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Quotien bucket of task-only DureeMax.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiqueParTacheDureeMaxDateQutotidienneStatUsagerQuotienParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Single-row task-only DureeMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheDureeMin(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Hebdomadaire bucket of task-only DureeMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>> StatistiqueParTacheDureeMinDateQutotidienneStatUsagerHebdomadaireParTache(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);

      /// <summary>
      /// Intraday bucket of task-only DureeMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiqueParTacheDureeMinDateQutotidienneStatUsagerIntradayParTache(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Mensuel bucket of task-only DureeMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiqueParTacheDureeMinDateQutotidienneStatUsagerMensuelParTache(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Quotien bucket of task-only DureeMin.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiqueParTacheDureeMinDateQutotidienneStatUsagerQuotienParTache(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Single-row task-only Duree Sum.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheDureeSum(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes,
        string Taches);

      /// <summary>
      /// Single-row task-only NbUsager, followed by its four buckets under the plural prefix.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheNbUsager(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Hebdomadaire bucket of task-only NbUsager, with the return type on its own line.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerHebdomadaireParTacheResult>>
        StatistiquesParTacheNbUsagerDateQutotidienneStatUsagerHebdomadaireParTache(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Intraday bucket of task-only NbUsager.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerIntradayParTacheResult>> StatistiquesParTacheNbUsagerDateQutotidienneStatUsagerIntradayParTache(DateTime? DateDebut, DateTime? DateFin, int? day,
        int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Mensuel bucket of task-only NbUsager.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerMensuelParTacheResult>> StatistiquesParTacheNbUsagerDateQutotidienneStatUsagerMensuelParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite,
        int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Quotien bucket of task-only NbUsager.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheDateQutotidienneStatUsagerQuotienParTacheResult>> StatistiquesParTacheNbUsagerDateQutotidienneStatUsagerQuotienParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent,
        string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes, string Taches);
      /// <summary>
      /// Has no RadioButtonListQuotOrMensuel. After RadioButtonListValueY comes IDFCompte, then
      /// Day, Hour and InscTypes, so Day and Hour follow the account id here rather than preceding
      /// the site as in the period families.
      /// </summary>
      Task<IEnumerable<StatistiquesRepartitionDureeOperationResult>> StatistiquesRepartitionDureeOperation(DateTime? DateDebut, DateTime? DateFin, int? IDFSite, int? IDFAgent, string RadioButtonListValueY,
        int? IDFCompte, int? Day, int? Hour, string InscTypes);
      /// <summary>
      /// Same parameter list and order as StatistiquesRepartitionDureeOperation, but with its own
      /// row class.
      /// </summary>
      Task<IEnumerable<StatistiquesRepartitionNbUsagersTicketsResult>> StatistiquesRepartitionNbUsagersTickets(DateTime? DateDebut, DateTime? DateFin, int? IDFSite, int? IDFAgent, string RadioButtonListValueY,
        int? IDFCompte, int? Day, int? Hour, string InscTypes);

      /// <summary>
      /// Names its filters IDSite and IDCompte rather than the IDF prefix used elsewhere, which
      /// matters only for named arguments.
      /// </summary>
      Task<IEnumerable<StatParTacheResult>> StatParTache(int? IDSite, int? IDCompte);
      /// <summary>
      /// Site precedes account here.
      /// </summary>
      Task<IEnumerable<usp_StatSimulationResult>> StatSimulation(int? IDFSite, int? IDFCompte);
      /// <summary>
      /// Account precedes site here, the reverse of StatSimulation, and both are int?, so swapped
      /// arguments compile. nbHour is a nullable int.
      /// </summary>
      Task<IEnumerable<Stats_TempsReelResult>> Stats_TempsReel(int? IDFCompte, int? IDFSite, int? nbHour);

      /// <summary>
      /// Has a minimal filter list: two dates, site, agent, account and InscTypes, with no period
      /// selectors.
      /// </summary>
      Task<IEnumerable<StatTauxDabandonParSiteResult>> StatTauxDabandonParSite(DateTime? DateDebut, DateTime? DateFin, int? IDFSite, int? IDFAgent, int? IDFCompte, string InscTypes);
      /// <summary>
      /// Takes a nullable short DateDebutOffset in place of an absolute start date, beside an
      /// absolute DateFin. Taches and Guichets are adjacent strings and easy to swap.
      /// </summary>
      Task<IEnumerable<StatTempParTachePublicResult>> StatTempParTachePublic(short? DateDebutOffset, DateTime? DateFin, int? IDFSite, int? IDFAgent, int? IDFCompte, int? Day,
       int? Hour, string Taches, string Guichets);
      /// <summary>
      /// Has the argument order DateDebut, DateFin, Day, IDFSite, IDFAgent, IDFCompte, shared by
      /// the next two members, with no string filters.
      /// </summary>
      Task<IEnumerable<StatUsagerHeureCreusesPleinesParSite_PivotResult>> StatUsagerHeureCreusesPleinesParSite_Pivot(DateTime? DateDebut, DateTime? DateFin, int? Day,
        int? IDFSite, int? IDFAgent, int? IDFCompte);
      /// <summary>
      /// Same six arguments and order as the pivot member above.
      /// </summary>
      Task<IEnumerable<StatUsagerIntradayParSiteResult>> StatUsagerIntradayParSite(DateTime? DateDebut, DateTime? DateFin, int? Day, int? IDFSite,
        int? IDFAgent, int? IDFCompte);
      /// <summary>
      /// Same six arguments and order again, returning the Quotien per-site row class.
      /// </summary>
      Task<IEnumerable<StatUsagerQuotienParSiteResult>> StatUsagerQuotienParSite(DateTime? DateDebut, DateTime? DateFin, int? Day, int? IDFSite, int? IDFAgent,
        int? IDFCompte);
      /// <summary>
      /// Places IDFSite before Day, while the three members above put Day first. All are int?, so
      /// copying those calls here silently exchanges the two values. Lng is added at the end.
      /// </summary>
      Task<IEnumerable<StatUsagerQuotienServiNonServiResult>> StatUsagerQuotienServiNonServi(DateTime? DateDebut, DateTime? DateFin, int? IDFSite, int? Day, int? IDFAgent, int? IDFCompte, string Lng);

      /// <summary>
      /// bornemax comes first and bornemin third, with IDFSite between them and IDFCompte last.
      /// </summary>
      Task<IEnumerable<usp_Stats_ProductiviteGuichetResult>> usp_Stats_ProductiviteGuichet(int? bornemax, int? IDFSite, int? bornemin, int? IDFCompte);
      /// <summary>
      /// Shares the IDFSite, IDFCompte, Lng prefix with the members below.
      /// </summary>
      Task<IEnumerable<usp_Stats_StateGuichetResult>> usp_Stats_StateGuichet(int? IDFSite, int? IDFCompte, string Lng);
      /// <summary>
      /// Appends bornemin then bornemax, the reverse of their order in
      /// usp_Stats_ProductiviteGuichet.
      /// </summary>
      Task<IEnumerable<usp_Stats_TempsTraitementResult>> usp_Stats_TempsTraitement(int? IDFSite, int? IDFCompte, string Lng, int? bornemin, int? bornemax);
      /// <summary>
      /// Same signature and order as usp_Stats_TempsTraitement.
      /// </summary>
      Task<IEnumerable<usp_Stats_TicketEmisServiResult>> usp_Stats_TicketEmisServi(int? IDFSite, int? IDFCompte, string Lng, int? bornemin, int? bornemax);
      /// <summary>
      /// Same arguments as usp_Stats_TicketEmisServi, with a separate Chart row class.
      /// </summary>
      Task<IEnumerable<usp_Stats_TicketEmisServiChartResult>> usp_Stats_TicketEmisServiChart(int? IDFSite, int? IDFCompte, string Lng, int? bornemin, int? bornemax);
      /// <summary>
      /// Takes only IDFSite, IDFCompte and Lng.
      /// </summary>
      Task<IEnumerable<usp_Stats_TicketStateResult>> usp_Stats_TicketState(int? IDFSite, int? IDFCompte, string Lng);
      /// <summary>
      /// Takes only IDFSite, IDFCompte and Lng, like usp_Stats_TicketState.
      /// </summary>
      Task<IEnumerable<usp_Stats_TicketTerminatedInBatchResult>> usp_Stats_TicketTerminatedInBatch(int? IDFSite, int? IDFCompte, string Lng);

      /// <summary>
      /// OffSetDateDebut is a required short and DateFin a nullable date. IDFSite and IDFCompte are
      /// required ints, while agent, Day, Hour and Statut_Tache are nullable. Taches and Guichets
      /// are adjacent strings, followed by a nullable short typeresult.
      /// </summary>
      Task<IEnumerable<SelectTempPrevisionnelSoldezoResult>> SelectTempPrevisionnelSoldezo(short OffSetDateDebut, DateTime? DateFin, int? IDFAgent, int IDFSite,
          int IDFCompte, int? Day, int? Hour, int? Statut_Tache, string Taches, string Guichets, short? typeresult);

      /// <summary>
      /// This has the same parameters as SelectTempPrevisionnelSoldezo but a different row type.
      /// Passing the shared typeresult argument does not change which result class is materialised.
      /// </summary>
      Task<IEnumerable<SelectTempPrevisionnelSoldezoType1Result>> SelectTempPrevisionnelSoldezoType1To3(short OffSetDateDebut, DateTime? DateFin, int? IDFAgent,
        int IDFSite, int IDFCompte, int? Day, int? Hour, int? Statut_Tache, string Taches, string Guichets, short? typeresult);

      /// <summary>
      /// Drops typeresult altogether and otherwise matches the other SelectTempPrevisionnelSoldezo
      /// members argument for argument.
      /// </summary>
      Task<IEnumerable<SelectTempPrevisionnelSoldezoType4Result>> SelectTempPrevisionnelSoldezoType4(short OffSetDateDebut, DateTime? DateFin, int? IDFAgent,
        int IDFSite, int IDFCompte, int? Day, int? Hour, int? Statut_Tache, string Taches, string Guichets);

      /// <summary>
      /// Task-only counterpart of StatistiqueParTacheAndQual, returning StatistiquesParTacheResult
      /// with sp after IDFCompte and Taches last.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheResult>> StatistiqueParTache(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string sp, string InscTypes,
        string Taches);

      /// <summary>
      /// Single-row task-only AttenteMax, which sits apart from the task-only Attente block.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheAttenteMax(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes,
        string Taches);
      /// <summary>
      /// Single-row task-only AttenteMin, with the same signature and row class as the Max member
      /// above.
      /// </summary>
      Task<IEnumerable<StatistiquesParTacheAttenteResult>> StatistiqueParTacheAttenteMin(DateTime? DateDebut, DateTime? DateFin, int? day, int? IDFSite, int? IDFAgent, string RadioButtonListValueY, string RadioButtonListQuotOrMensuel, int? IDFCompte, string InscTypes,
        string Taches);

      /// <summary>
      /// The only member named with Async and the only one returning a single object rather than a
      /// sequence. IDFCompte and the first period are required. The second period is a pair of
      /// nullable dates. Granularity and TopN are bytes, so each is limited to 0–255.
      /// </summary>
      Task<ActivitySynthesisResult> GetActivitySynthesisAsync(int IDFCompte, int? IDFSite, DateTime DateDebA, DateTime DateFinA, DateTime? DateDebB, DateTime? DateFinB, byte Granularity, string InscTypes, string Lng, byte TopN);
   }
}
