using System;
using System.Globalization;

namespace LorsaRo.DTO.DevicesCommunication
{
    /// <summary>
    /// D√©crit un geste demand√© pour une borne : un tap, un appui long, un glissement
    /// ou une touche simple. Les coordonn√©es sont exprim√©es en "parts de dix mille" de
    /// l'√©cran (0 √† 10 000), ce qui √©vite de raisonner avec la r√©solution r√©elle de la
    /// borne du c√¥t√© du dashboard : la borne traduit ensuite en pixels locaux.
    /// </summary>
    public sealed class RemoteInputAction
    {
        /// <summary>Identifiant de session, celui issu du token de consentement.</summary>
        public string SessionId { get; set; }

        /// <summary>
        /// Decides which coordinates, duration, key or text are meaningful; TryValidate checks only
        /// those.
        /// </summary>
        public RemoteInputVerb Verb { get; set; }

        // Coordonn√©es de d√©but, en dix-milli√®mes de l'√©cran (0..10000).
        public int X { get; set; }

        /// <summary>
        /// Range 0..10000 (Scale). For example 5000 is the middle of the screen whatever the
        /// resolution.
        /// </summary>
        public int Y { get; set; }

        // Coordonn√©es de fin, utilis√©es uniquement pour un glissement.
        public int X2 { get; set; }

        /// <summary>
        /// Ignored unless Verb is Swipe.
        /// </summary>
        public int Y2 { get; set; }

        /// <summary>Dur√©e du geste en millisecondes : appui long ou glissement.</summary>
        public int DurationMs { get; set; }

        /// <summary>Touche √Ý envoyer, utilis√©e uniquement pour <see cref="RemoteInputVerb.Key" />.</summary>
        public RemoteInputKey Key { get; set; }

        /// <summary>
        /// Texte √Ý saisir au clavier, utilis√© uniquement pour <see cref="RemoteInputVerb.Text" />.
        /// La restriction des caract√®res autoris√©s est impos√©e par <see cref="RemoteInputCommand" /> :
        /// ce texte doit en rester absolument certain dans le titre du WebSocket, d'o√Ý l'absence
        /// de "|" dans la liste autoris√©e.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Description courte du geste, utile aux journaux sur la borne et sur le serveur.
        /// </summary>
        public string DescribeForLog()
        {
            // Never prints Text itself, only its length, so typed content stays out of logs.
            switch (Verb)
            {
                case RemoteInputVerb.Tap:
                    return $"tap {X},{Y}";
                case RemoteInputVerb.LongPress:
                    return $"long {X},{Y} {DurationMs} ms";
                case RemoteInputVerb.Swipe:
                    return $"swipe {X},{Y} -> {X2},{Y2} {DurationMs} ms";
                case RemoteInputVerb.Key:
                    return "key " + Key.ToString().ToLowerInvariant();
                case RemoteInputVerb.Text:
                    // A null Text is logged as a length of 0.
                    return $"text ({Text?.Length ?? 0} car.)";
                case RemoteInputVerb.ShowPlayer:
                    return "player";
                case RemoteInputVerb.Arm:
                    return "arm";
                case RemoteInputVerb.Disarm:
                    return "disarm";
                default:
                    // Any other verb falls back to the enum name.
                    return Verb.ToString();
            }
        }
    }

    /// <summary>
    /// Compte rendu de l'√©coute √Ý distance, envoy√© par une borne vers le serveur APINOS.
    /// </summary>
    public sealed class RemoteInputReadyReport
    {
        /// <summary>
        /// Expected to be the 32-char session id sent in the command.
        /// </summary>
        public string SessionId { get; set; }

        public string ImmatDevice { get; set; }

        /// <summary>
        /// <c>true</c> si l'√©coute peut r√©ellement prendre la main sur le poste.
        /// G√©rer la r√©ponse refus√©e (&lt;c&gt;available&lt;/c&gt; √Ý <c>false</c>) comme un √©chec :
        /// on ne la rapporte pas comme un simple signal d'√©crou, sans quoi une erreur
        /// permanente sur le poste (superposition absente, service cass√©) emballerait le
        /// serveur en boucle d'envoi + poste + envoi.
        /// </summary>
        public bool Available { get; set; }

        // Dimensions de l'affichage tel que la borne les dimensionne (pr√©envoi de 29-07-2025).
        public int Width { get; set; }

        /// <summary>
        /// Screen size reported by the kiosk.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Free text explaining the availability result.
        /// </summary>
        public string Detail { get; set; }
    }

    /// <summary>
    /// Construction et validation de l'instruction de geste √Ý distance.
    /// Cette classe est partag√©e entre le serveur et la borne : les deux c√¥t√©s
    /// √©crivent et lisent le titre du WebSocket selon exactement la m√™me grammaire.
    ///
    /// Pourquoi un titre de WebSocket : c'est le canal d√©j√Ý utilis√© pour piloter les bornes,
    /// il existe sur les bornes encore en version 3.21 sans recompiler l'application
    /// ni le syst√®me, et son op√©ration de rafra√Æchissement ne peint rien en retour.
    ///
    ///     REMOTEINPUTBYMAC|{session32hex}|tap|{x}|{y}
    ///     REMOTEINPUTBYMAC|{session32hex}|long|{x}|{y}|{ms}
    ///     REMOTEINPUTBYMAC|{session32hex}|swipe|{x}|{y}|{x2}|{y2}|{ms}
    ///     REMOTEINPUTBYMAC|{session32hex}|key|back|home|del|enter
    ///     REMOTEINPUTBYMAC|{session32hex}|text|{texte}
    ///     REMOTEINPUTBYMAC|{session32hex}|arm
    ///     REMOTEINPUTBYMAC|{session32hex}|disarm
    ///     REMOTEINPUTBYMAC|{session32hex}|player   (contexte d'affichage applicatif)
    /// </summary>
    public static class RemoteInputCommand
    {
        /// <summary>S√©parateur de champs dans le titre ; r√©serv√© par la grammaire.</summary>
        public const char Separator = '|';

        /// <summary>Borne sup√©rieure des coordonn√©es, inclusive.</summary>
        public const int Scale = 10000;

        /// <summary>Dur√©e mini et maxi d'un appui long, en millisecondes.</summary>
        public const int MinLongPressMs = 500;
        /// <summary>
        /// Long-press bounds are inclusive: 500 and 3000 pass, 499 is refused.
        /// </summary>
        public const int MaxLongPressMs = 3000;

        /// <summary>Dur√©e mini et maxi d'un glissement, en millisecondes.</summary>
        public const int MinSwipeMs = 50;
        /// <summary>
        /// Swipe bounds are inclusive: 50..2000 ms.
        /// </summary>
        public const int MaxSwipeMs = 2000;

        /// <summary>Longueur maximale d'un texte saisi, bien au-dessous du seuil de dix-huit kilo-octets pris par le transport.</summary>
        public const int MaxTextLength = 64;

        /// <summary>Chemin serveur sur lequel la borne envoie son compte rendu.</summary>
        public const string ReadyRoute = "apinos/kiosk/RemoteInputReady";

        /// <summary>Ponctuations autoris√©es dans un texte √Ý saisir, en plus des chiffres, lettres et espaces.</summary>
        private const string AllowedPunctuation = ".,@_-";

        /// <summary>
        /// V√©rifie qu'un message WebSocket re√ßu est une instruction de geste √Ý distance.
        /// </summary>
        public static bool IsRemoteInputTitle(string messageTitle)
        {
            // Ordinal comparison, so the prefix must match case for case, with its trailing
            // separator.
            return messageTitle != null && messageTitle.StartsWith("REMOTEINPUTBYMAC|", StringComparison.Ordinal);
        }

        /// <summary>
        /// V√©rifie que l'identifiant de session a bien la forme produite c√¥t√© serveur :
        /// 32 caract√®res hexad√©cimaux minuscules. Ce contr√¥le est la premi√®re barri√®re
        /// avant d'utilisation de la valeur ; l'appartenance des explorateurs ouverts
        /// √Ý cette session est v√©rifi√©e juste apr√®s, c√¥t√© borne.
        /// </summary>
        public static bool IsValidSessionId(string sessionId)
        {
            // A null id or any length other than 32 is refused before the characters are scanned.
            if (sessionId == null || sessionId.Length != 32)
            {
                return false;
            }
            foreach (char c in sessionId)
            {
                // Uppercase hex is refused: "ABCDEF..." fails even though it is valid hex.
                if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f')))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// V√©rifie qu'un texte est saisissable √Ý distance. La liste autoris√©e exclut le
        /// s√©parateur de champs, les s√©quences d'√©chappement du shell, les guillemets et
        /// les espaces en t√™te : le texte transite par un script avant d'atteindre la frappe.
        /// </summary>
        public static bool IsAllowedText(string text)
        {
            // Null, empty or longer than 64 characters is refused; 64 characters is still allowed.
            if (string.IsNullOrEmpty(text) || text.Length > MaxTextLength)
            {
                return false;
            }
            foreach (char c in text)
            {
                // ASCII letters and digits only; accented letters and other Unicode letters are
                // refused.
                bool allowed = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')
                    || c == ' ' || AllowedPunctuation.IndexOf(c) >= 0;
                if (!allowed)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Construit le titre du WebSocket portant le geste. Lance une exception sur un geste
        /// inconnu : c√¥t√© serveur les arguments viennent de l'interface et doivent √™tre valides.
        /// </summary>
        public static string BuildTitle(RemoteInputAction action)
        {
            // BuildTitle throws on any invalid input instead of returning an error; the kiosk side
            // uses TryParseTitle instead.
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            // Validating first guarantees the title can be parsed back by TryParseTitle on the
            // kiosk.
            if (!TryValidate(action, out string error))
            {
                throw new ArgumentException(error, nameof(action));
            }

            // Result is, for example, "REMOTEINPUTBYMAC|<32 hex>|tap|5000|5000".
            string prefix = "REMOTEINPUTBYMAC|" + action.SessionId + Separator;
            switch (action.Verb)
            {
                case RemoteInputVerb.Arm:
                    return prefix + "arm";
                case RemoteInputVerb.Disarm:
                    return prefix + "disarm";
                case RemoteInputVerb.ShowPlayer:
                    return prefix + "player";
                case RemoteInputVerb.Tap:
                    // Numbers use invariant culture so the kiosk parser (digits only) accepts them
                    // whatever the server culture.
                    return prefix + "tap" + Separator + I(action.X) + Separator + I(action.Y);
                case RemoteInputVerb.LongPress:
                    return prefix + "long" + Separator + I(action.X) + Separator + I(action.Y)
                        + Separator + I(action.DurationMs);
                case RemoteInputVerb.Swipe:
                    return prefix + "swipe" + Separator + I(action.X) + Separator + I(action.Y)
                        + Separator + I(action.X2) + Separator + I(action.Y2) + Separator + I(action.DurationMs);
                case RemoteInputVerb.Key:
                    return prefix + "key" + Separator + KeyToken(action.Key);
                case RemoteInputVerb.Text:
                    // Text is appended raw; this is only safe because validation has already
                    // excluded the separator.
                    return prefix + "text" + Separator + action.Text;
                default:
                    throw new ArgumentException("Geste inconnu : " + action.Verb, nameof(action));
            }
        }

        /// <summary>
        /// Lit et valide un titre re√ßu par la borne. Le retour contient finalement le motif
        /// du refus pour que le journal de la borne explique pourquoi une instruction a √©t√©
        /// ignor√©e ; la borne ne renvoie aucun accus√© √Ý l'envoyeur, un geste qui n'arrive
        /// jamais produit un non-suivi que le dashboard signale lui-m√™me.
        /// </summary>
        public static bool TryParseTitle(string messageTitle, out RemoteInputAction action, out string error)
        {
            // Stays null on every failure path; it is only assigned once all checks pass.
            action = null;
            if (!IsRemoteInputTitle(messageTitle))
            {
                error = "titre etranger au canal";
                return false;
            }

            // Splits into at most 8 pieces, the size of a swipe. The exact length checks below
            // reject extra fields, including a text that contains the separator.
            string[] parts = messageTitle.Split(Separator, 8);
            // At least prefix, session and verb are needed.
            if (parts.Length < 3)
            {
                error = "champs manquants";
                return false;
            }

            // The session id is kept unchecked here; TryValidate checks it at the end.
            var result = new RemoteInputAction { SessionId = parts[1] };
            bool argsOk = false;
            switch (parts[2])
            {
                case "arm":
                    result.Verb = RemoteInputVerb.Arm;
                    // Verbs without arguments must have exactly three fields; a trailing "|" adds
                    // a fourth, empty field and is refused.
                    argsOk = parts.Length == 3;
                    break;
                case "disarm":
                    result.Verb = RemoteInputVerb.Disarm;
                    argsOk = parts.Length == 3;
                    break;
                case "player":
                    result.Verb = RemoteInputVerb.ShowPlayer;
                    argsOk = parts.Length == 3;
                    break;
                case "tap":
                    result.Verb = RemoteInputVerb.Tap;
                    if (parts.Length == 5 && TryInt(parts[3], out int x1) && TryInt(parts[4], out int y1))
                    {
                        result.X = x1; result.Y = y1;
                        argsOk = true;
                    }
                    break;
                case "long":
                    result.Verb = RemoteInputVerb.LongPress;
                    if (parts.Length == 6 && TryInt(parts[3], out int x2) && TryInt(parts[4], out int y2) && TryInt(parts[5], out int d2))
                    {
                        result.X = x2; result.Y = y2; result.DurationMs = d2;
                        argsOk = true;
                    }
                    break;
                case "swipe":
                    result.Verb = RemoteInputVerb.Swipe;
                    if (parts.Length == 8 && TryInt(parts[3], out int x3) && TryInt(parts[4], out int y3)
                        && TryInt(parts[5], out int x4) && TryInt(parts[6], out int y4) && TryInt(parts[7], out int d3))
                    {
                        result.X = x3; result.Y = y3; result.X2 = x4; result.Y2 = y4; result.DurationMs = d3;
                        argsOk = true;
                    }
                    break;
                case "key":
                    result.Verb = RemoteInputVerb.Key;
                    if (parts.Length == 4 && TryKey(parts[3], out RemoteInputKey key))
                    {
                        result.Key = key;
                        argsOk = true;
                    }
                    break;
                case "text":
                    result.Verb = RemoteInputVerb.Text;
                    // The text must be exactly one field; its characters are checked later by
                    // TryValidate.
                    argsOk = parts.Length == 4;
                    if (argsOk) result.Text = parts[3];
                    break;
                default:
                    // Unknown verbs return before the argument check, with their own message.
                    error = "geste inconnu";
                    return false;
            }

            if (!argsOk)
            {
                error = "arguments invalides pour " + parts[2];
                return false;
            }
            // Range and character checks are shared with BuildTitle, so both sides accept exactly
            // the same values.
            if (!TryValidate(result, out error))
            {
                return false;
            }
            action = result;
            return true;
        }

        /// <summary>
        /// Masque le texte √©ventuellement port√© par un geste "text" : il incarne le mot de
        /// passe affich√© par une borne, il ne doit pas partir dans les journaux de l'attaquant.
        /// </summary>
        public static string MaskForLog(string messageTitle)
        {
            // Any title outside this channel is returned unchanged.
            if (!IsRemoteInputTitle(messageTitle))
            {
                return messageTitle;
            }
            // Limiting the split to 4 keeps the whole remainder in parts[3], so its length counts
            // every character after the verb.
            string[] parts = messageTitle.Split(Separator, 4);
            if (parts.Length == 4 && parts[2] == "text")
            {
                // For example "…|text|abc" becomes "…|text|<3 car.>".
                return parts[0] + Separator + parts[1] + Separator + "text" + Separator + "<" + parts[3].Length + " car.>";
            }
            return messageTitle;
        }

        /// <summary>
        /// Valide un geste dans ses bornes. Les coordonn√©es ne sont contr√¥l√©es que par leur
        /// intervalle : elles ne partent pas d'un shell, toute la protection vis-√Ý-vis des
        /// m√©tacaract√®res tient cons√©quemment √Ý cette fonction et au type entier.
        /// </summary>
        public static bool TryValidate(RemoteInputAction a, out string error)
        {
            // The session is checked first, so an invalid session is reported even when the verb
            // is also invalid.
            error = null;
            if (!IsValidSessionId(a.SessionId))
            {
                error = "session invalide";
                return false;
            }
            switch (a.Verb)
            {
                case RemoteInputVerb.Arm:
                case RemoteInputVerb.Disarm:
                case RemoteInputVerb.ShowPlayer:
                    return true;
                case RemoteInputVerb.Tap:
                    // A tap needs only its start point; X2, Y2 and DurationMs are ignored.
                    if (InScale(a.X) && InScale(a.Y)) return true;
                    error = "position hors bornes";
                    return false;
                case RemoteInputVerb.LongPress:
                    if (!InScale(a.X) || !InScale(a.Y)) { error = "position hors bornes"; return false; }
                    if (a.DurationMs < MinLongPressMs || a.DurationMs > MaxLongPressMs) { error = "duree hors bornes"; return false; }
                    return true;
                case RemoteInputVerb.Swipe:
                    if (!InScale(a.X) || !InScale(a.Y) || !InScale(a.X2) || !InScale(a.Y2)) { error = "position hors bornes"; return false; }
                    if (a.DurationMs < MinSwipeMs || a.DurationMs > MaxSwipeMs) { error = "duree hors bornes"; return false; }
                    return true;
                case RemoteInputVerb.Key:
                    // Rejects numeric values cast into the enum that have no named member.
                    if (Enum.IsDefined(typeof(RemoteInputKey), a.Key)) return true;
                    error = "touche inconnue";
                    return false;
                case RemoteInputVerb.Text:
                    if (IsAllowedText(a.Text)) return true;
                    error = "texte refuse (vide, trop long ou caractere non autorise)";
                    return false;
                default:
                    error = "geste inconnu";
                    return false;
            }
        }

        /// <summary>
        /// Jeton textuel d'une touche. Il traverse le shell sous la forme d'un argument en
        /// minuscules : le choix d'un jeton plut√¥t que d'un identifiant Android √©vite tout
        /// d√©calage si nos constantes de touche venaient √Ý changer.
        /// </summary>
        public static string KeyToken(RemoteInputKey key)
        {
            // Tokens must stay in step with TryKey; otherwise a title built here would be refused
            // when parsed.
            switch (key)
            {
                case RemoteInputKey.Back: return "back";
                case RemoteInputKey.Home: return "home";
                case RemoteInputKey.Delete: return "del";
                case RemoteInputKey.Enter: return "enter";
                default:
                    // Throws for undefined values; BuildTitle only reaches this after TryValidate
                    // has run.
                    throw new ArgumentException("Touche inconnue : " + key, nameof(key));
            }
        }

        /// <summary>Inverse de <see cref="KeyToken" />.</summary>
        public static bool TryKey(string token, out RemoteInputKey key)
        {
            switch (token)
            {
                case "back": key = RemoteInputKey.Back; return true;
                case "home": key = RemoteInputKey.Home; return true;
                case "del": key = RemoteInputKey.Delete; return true;
                case "enter": key = RemoteInputKey.Enter; return true;
                // On failure the key is set to Back only to satisfy the out parameter; callers
                // must check the return value.
                default: key = RemoteInputKey.Back; return false;
            }
        }

        private static bool InScale(int v)
        {
            // Both bounds are inclusive, so 0 and 10000 are accepted.
            return v >= 0 && v <= Scale;
        }

        private static string I(int v)
        {
            return v.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Lecture d'un entier strict : les formats acceptant l'espace de t√™te, le signe ou
        /// l'hexad√©cimal sont exclus pour que la valeur re√ßue soit exactement celle √©mise.
        /// </summary>
        private static bool TryInt(string s, out int v)
        {
            v = 0;
            // At most 6 digits (999999), so int.TryParse can never overflow; the range check
            // rejects anything above 10000 afterwards.
            if (string.IsNullOrEmpty(s) || s.Length > 6)
            {
                return false;
            }
            foreach (char c in s)
            {
                // Rejects a sign, whitespace and any non-ASCII digit before parsing.
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            // NumberStyles.None then parses plain digits only; leading zeros such as "007" are
            // still accepted.
            return int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out v);
        }
    }
}
