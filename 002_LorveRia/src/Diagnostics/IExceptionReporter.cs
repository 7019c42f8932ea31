using System;

namespace LorveRia.Diagnostics
{
    /// <summary>
    ///     Rapporteur d'exceptions léger, agnostique de la cible de remontée (Sentry, Application Insights, fichier, ...).
    /// </summary>
    /// <remarks>
    ///     **Backlog L-10** : remplace les appels directs à `SentrySdk.CaptureException` en code partagé (LorveRia,
    ///     UI partagée) pour permettre à des cibles non-Sentry de brancher leur propre outil de télémétrie sans modifier
    ///     les sites d'appel.
    /// </remarks>
    public interface IExceptionReporter
    {
        /// <summary>
        ///     Capture une exception non gérée avec un commentaire libre.
        /// </summary>
        /// <param name="exception">L'exception à remonter.</param>
        /// <param name="comment">Contexte ou raison de la capture.</param>
        void CaptureException(Exception exception, string comment);

        /// <summary>
        ///     Capture un message informatif (sans exception associée).
        /// </summary>
        /// <param name="comment">Message de contexte.</param>
        void CaptureMessage(string comment);
    }
}
