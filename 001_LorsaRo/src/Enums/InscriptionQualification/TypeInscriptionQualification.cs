/*
 * Qualification source codes: QualificationAgent 1, QualificationVisitor 2, set explicitly.
 */
namespace LorsaRo.Enums.InscriptionQualification
{
    public enum TypeInscriptionQualification
    {
        QualificationAgent = 1,
        QualificationVisitor = 2
    }
}
