namespace LorsaRo.DTO.DevicesCommunication;

/// <summary>Une demande structurée envoyocée à un matériel (commande avec Reponse) dont le matériel
/// devra renvoyer sa réponse via DevicesMessageReponse. Le matériel etant une soft, il ne sait
/// pas g envoyer une Reponse sans être sollicité : le back doit ici lui envoyer un message descendant
/// avec une commande sur la dernière valeur, avec une autre racine pour la réponse si le retour est différent de la racine d'où provient la commande. Incluant les paramètres
/// (que le back n'a pas à interpréter). L'objet est sérialisé dans le title du message descendant
/// par la couche de transport (DevicesMessagesSignalRHub) macommande|RequestId|racine cloud à utilise|paramètres.</summary>
public sealed class DeviceRequest
{
    /// <summary>Commande m'ayant g écrire une reponse.</summary>
    public string Command { get; set; }

    /// <summary>Corrélation renvoyée par le matériel dans le message montant de réponse.</summary>
    public string RequestId { get; set; }

    /// <summary>Rmacine du serveur cloud où le matos renverra sa réponse (se sert pour corréler le retour)</summary>
    public string ReplyServerRoot { get; set; }

    /// <summary>Eventuellement une valeur à appliquer.</summary>
    public string Argument { get; set; }
}

/// <summary>Les commandes nécéssitant un matérea pour revenir avec la réponse.</summary>
public static class DeviceRequestCommand
{
    /// <summary>Séparateur du title descendant ; choisi pour ne pas requérir d'échappement
    /// (aucun encodage côté matériel), impossible dans une URL serveur valide.</summary>
    public const char Separator = '|';

    /// <summary>Libellé du résultat CHANGESERVERURLBYMAC envoyé par Optima Player.</summary>
    public const string ChangeServerUrlResponseKind = "ChangeAffect";

    /// <summary>Libellé du résultat GETSERVERURLBYMAC envoyé par Optima Player.</summary>
    public const string GetServerUrlResponseKind = "UrlSrv";

    /// <summary>Libellé du résultat GETCONFIGBYMAC envoyé par Optima Player.</summary>
    public const string GetConfigResponseKind = "Config";

    /// <summary>Indique si la valeur reçue est une commande attendant un retour structuré du matériel.</summary>
    public static bool IsRequestCommand(string command)
        => string.Equals(command, "CHANGESERVERURLBYMAC", StringComparison.Ordinal)
        || string.Equals(command, "GETSERVERURLBYMAC", StringComparison.Ordinal)
        || string.Equals(command, "GETCONFIGBYMAC", StringComparison.Ordinal);

    /// <summary>Retourne le libellé de retour pour une commande connue.</summary>
    public static string ResponseKindOf(string command)
    {
        // Ordinal, case-sensitive matching: a lowercase command is treated as unknown.
        if (string.Equals(command, "CHANGESERVERURLBYMAC", StringComparison.Ordinal))
            return ChangeServerUrlResponseKind;

        if (string.Equals(command, "GETSERVERURLBYMAC", StringComparison.Ordinal))
            return GetServerUrlResponseKind;

        if (string.Equals(command, "GETCONFIGBYMAC", StringComparison.Ordinal))
            return GetConfigResponseKind;

        // Throws for commands that expect no structured reply, so call IsRequestCommand first.
        throw new ArgumentException("Commande sans réponse : " + command, nameof(command));
    }

    /// <summary>Construit le title descendant : commande|RequestId|racine de réponse|argument.</summary>
    public static string BuildTitle(
        string command, string requestId, string replyServerRoot, string? argument = null)
    {
        if (!IsRequestCommand(command))
            throw new ArgumentException("Commande sans réponse : " + command, nameof(command));

        // A separator inside the id would shift every field that follows in the title.
        if (string.IsNullOrWhiteSpace(requestId) || requestId.IndexOf(Separator) >= 0)
            throw new ArgumentException("Identifiant de demande invalide : " + requestId, nameof(requestId));

        // The reply root is sent in normalized form, so the later comparison matches what the
        // device echoes.
        if (!TryNormalizeServerRoot(replyServerRoot, out var normalizedReplyRoot))
            throw new ArgumentException("Racine de réponse invalide : " + replyServerRoot, nameof(replyServerRoot));

        // For GETSERVERURLBYMAC and GETCONFIGBYMAC the argument is dropped and the title ends with
        // an empty fourth field.
        var normalizedArgument = string.Empty;
        if (string.Equals(command, "CHANGESERVERURLBYMAC", StringComparison.Ordinal)
            && !TryNormalizeServerRoot(argument, out normalizedArgument))
            throw new ArgumentException("URL serveur invalide : " + argument, nameof(argument));

        return $"{command}{Separator}{requestId}{Separator}{normalizedReplyRoot}{Separator}{normalizedArgument}";
    }

    /// <summary>Relit un title reçu sans interpréter les réponses légacy applicatives.</summary>
    public static bool TryParseTitle(string? messageTitle, out DeviceRequest request)
    {
        request = null;
        if (string.IsNullOrEmpty(messageTitle))
            return false;

        var sep = messageTitle.IndexOf(Separator);
        // A separator at position 0 or no separator at all means there is no command prefix.
        if (sep <= 0)
            return false;

        var receivedCommand = messageTitle.Substring(0, sep);
        if (!IsRequestCommand(receivedCommand))
            return false;

        // At most 4 parts, so any separators left over stay inside the argument.
        var parts = messageTitle.Split(new[] { Separator }, 4);
        request = new DeviceRequest
        {
            Command = receivedCommand,
            RequestId = parts.Length > 1 ? parts[1] : string.Empty,
            ReplyServerRoot = parts.Length > 2 ? parts[2] : string.Empty,
            Argument = parts.Length > 3 ? parts[3] : string.Empty
        };
        // A missing field comes back as an empty string; the parsed fields are not validated here.
        return true;
    }

    /// <summary>Normalise une URL de racine serveur en http(s)://hote/chemin/ en minuscules.</summary>
    public static bool TryNormalizeServerRoot(string? url, out string normalized)
    {
        normalized = null;
        // The separator is rejected before parsing because the result is embedded in a
        // separator-delimited title.
        if (string.IsNullOrWhiteSpace(url) || url.IndexOf(Separator) >= 0)
            return false;

        // Only the trimmed form is parsed, so surrounding whitespace is accepted.
        if (!Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri))
            return false;

        if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            return false;

        // Credentials, query and fragment are refused, since the root must be a host plus a path
        // only.
        if (string.IsNullOrEmpty(uri.Host)
            || !string.IsNullOrEmpty(uri.UserInfo)
            || !string.IsNullOrEmpty(uri.Query)
            || !string.IsNullOrEmpty(uri.Fragment))
            return false;

        normalized = (uri.GetLeftPart(UriPartial.Path).TrimEnd('/') + "/").ToLowerInvariant();
        // Checked again after normalization, because the resulting text could still contain the
        // separator.
        return normalized.IndexOf(Separator) < 0;
    }

    /// <summary>Compare deux racines de serveur après normalisation.</summary>
    public static bool IsSameServerRoot(string a, string b)
        => TryNormalizeServerRoot(a, out var normalizedA)
        && TryNormalizeServerRoot(b, out var normalizedB)
        && string.Equals(normalizedA, normalizedB, StringComparison.Ordinal);
}
