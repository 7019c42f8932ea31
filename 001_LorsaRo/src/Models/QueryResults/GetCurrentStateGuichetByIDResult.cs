using System;
namespace LorsaRo.Models.QueryResults;

/// <summary>
/// Résultat de la requête GetCurrentStateGuichetByID
/// Retourné par la procédure stockée rqt_GetCurrentStateGuichetByID
/// </summary>
public class GetCurrentStateGuichetByIDResult
{
    /// <summary>
    /// ID du guichet
    /// </summary>
    public int IDFGuichet { get; set; }

    /// <summary>
    /// État du guichet
    /// </summary>
    public int State { get; set; }

    /// <summary>
    /// Informations supplémentaires sur l'état du guichet
    /// </summary>
    public string Info { get; set; }

    /// <summary>
    /// Date d'insertion
    /// </summary>
    public DateTime InsertDate { get; set; }

    /// <summary>
    /// Date de mise à jour
    /// </summary>
    public DateTime UpdateDate { get; set; }

    /// <summary>
    /// ID de l'utilisateur
    /// </summary>
    public int IDFUser { get; set; }
}
