/*
 * Inscription status codes 13 to 16, plus RDVaConfirmer 51 and Appeler 56.
 */
namespace LorsaRo.Enums.Inscription
{
    public enum Statut_Inscription
    {
        EnAttente = 13,
        EnCours = 14,
        Terminé = 15,
        Absent = 16,
        RDVaConfirmer = 51,
        Appeler = 56,
    }
}
