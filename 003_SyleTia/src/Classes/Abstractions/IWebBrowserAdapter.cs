using System;
using System.Threading.Tasks;

namespace SyleTia.Classes.Abstractions
{
    /// <summary>
    /// Navigateur intégré vu par le player, indépendamment du moteur de la plateforme.
    /// </summary>
    public interface IWebBrowserAdapter : IDisposable
    {
        /// <summary>Une navigation commence.</summary>
        event EventHandler<WebBrowserNavigationEventArgs> NavigationStarting;

        /// <summary>Une navigation se termine, réussie ou non.</summary>
        event EventHandler<WebBrowserNavigationEventArgs> NavigationCompleted;

        /// <summary>Vrai une fois le moteur prêt à naviguer.</summary>
        bool IsReady { get; }

        /// <summary>Vrai quand la dernière navigation a abouti.</summary>
        bool IsPageLoaded { get; }

        /// <summary>Adresse de la page affichée, null si aucune.</summary>
        string CurrentUrl { get; }

        Task NavigateAsync(string url);

        Task NavigateToStringAsync(string html);

        void Reload();

        void GoBack();

        void GoForward();

        /// <summary>Exécute <paramref name="script"/> dans la page ; rend le résultat JSON, null s'il n'y en a pas.</summary>
        Task<string> ExecuteScriptAsync(string script);

        /// <summary>Installe <paramref name="script"/> au début de chaque document ; faux si c'est impossible.</summary>
        Task<bool> AddScriptToEveryDocumentAsync(string script);

        /// <summary>Facteur de zoom de la page (1 = 100 %).</summary>
        void SetZoomFactor(double factor);
    }
}
