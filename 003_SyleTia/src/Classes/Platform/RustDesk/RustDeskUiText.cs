using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace SyleTia.Classes.Platform.RustDesk;

/// <summary>
/// Texte brut des IHM RustDesk : extraction de l'ID et règles du mot de passe.
/// </summary>
public static class RustDeskUiText
{
    /// <summary>
    /// L'ID affiché dans le bloc de l'appareil : la ligne qui suit le libellé « ID »,
    /// réduite à ses lettres et chiffres.
    /// </summary>
    public static string? ParseId(string? deviceBlockDescription)
    {
        if (string.IsNullOrEmpty(deviceBlockDescription))
            return null;

        var lines = deviceBlockDescription.Split('\n');
        // The label line must be exactly "ID" once trimmed; the first such line wins.
        var labelIndex = System.Array.FindIndex(lines, l => l.Trim() == "ID");
        if (labelIndex < 0 || labelIndex + 1 >= lines.Length)
            return null;

        // Spaces and punctuation are dropped, e.g. "123 456 789" gives "123456789".
        var id = new string(lines[labelIndex + 1].Where(char.IsLetterOrDigit).ToArray());
        return id.Length == 0 ? null : id;
    }

    /// <summary>
    /// Au moins 8 caractères, avec un chiffre, une majuscule et une minuscule.
    /// </summary>
    public static bool MeetsPasswordRules([NotNullWhen(true)] string? password)
        => !string.IsNullOrEmpty(password)
        && password.Length >= 8
        && password.Any(char.IsDigit)
        && password.Any(char.IsUpper)
        && password.Any(char.IsLower);
}
