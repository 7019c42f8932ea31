/*
 * Signs a user in through the Graph API and reads Instagram media. Login runs in order:
 * GetAuthorizationUrl builds the consent dialog address, then ExchangeCodeAsync trades the
 * returned code for a short-lived token, swaps that for a long-lived one, and finds the Instagram
 * business account linked to one of the user's Pages. The resulting InstagramTokenData is what the
 * feed methods take to request profile or hashtag media. All requests share one HttpClient, and
 * GetGraphStringAsync turns Graph error bodies into InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace LorveRia.Widget;

public static class MBInstagram
{
    /// <summary>
    /// Shared by every request in the class rather than created per call.
    /// </summary>
    private static readonly HttpClient _http = new HttpClient();
    private const string GraphApiBase = "https://graph.facebook.com/v19.0";
    /// <summary>
    /// Case-insensitive matching lets JSON names that differ only in case from the JsonPropertyName
    /// attributes still bind.
    /// </summary>
    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions
    {
        PropertyNameCaseInsensitive = true,
    };

    /// <summary>
    /// Downloads a body with GET and returns it unchanged unless it is a Graph error object.
    /// GetStringAsync already throws HttpRequestException on a non-success status, so this check
    /// covers error JSON that arrives with a success status. Leading whitespace is ignored when
    /// matching.
    /// </summary>
    private static async Task<string> GetGraphStringAsync(string url)
    {
        string raw = await _http.GetStringAsync(url).ConfigureAwait(false);

        if (raw.TrimStart().StartsWith("{\"error\"", StringComparison.OrdinalIgnoreCase))
        {
            using var doc = JsonDocument.Parse(raw);
            // Expects the error object to hold a message string; if either property is missing,
            // GetProperty throws KeyNotFoundException instead.
            string msg = doc.RootElement.GetProperty("error").GetProperty("message").GetString();
            throw new InvalidOperationException("Meta Graph API : " + msg);
        }

        return raw;
    }

    /// <summary>
    /// Stored form of a login. The attributes fix the snake_case names used when it is serialised,
    /// and the two flags are JsonIgnore, so they are recomputed from ExpiresAt on every read rather
    /// than stored.
    /// </summary>
    public class InstagramTokenData
    {
        [JsonPropertyName("access_token")] public string AccessToken { get; set; }
        [JsonPropertyName("token_type")] public string TokenType { get; set; }
        [JsonPropertyName("expires_at")] public DateTime ExpiresAt { get; set; }
        [JsonPropertyName("instagram_user_id")] public string InstagramUserId { get; set; }
        [JsonPropertyName("username")] public string Username { get; set; }

        /// <summary>
        /// Both flags compare against UtcNow, so ExpiresAt must hold UTC time, as ExchangeCodeAsync
        /// sets it. NeedsRefresh turns true seven days early: with five days left, NeedsRefresh is
        /// true while IsExpired stays false.
        /// </summary>
        [JsonIgnore] public bool IsExpired => DateTime.UtcNow >= ExpiresAt;
        [JsonIgnore] public bool NeedsRefresh => DateTime.UtcNow >= ExpiresAt.AddDays(-7);
    }

    public class InstagramMediaItem
    {
        [JsonPropertyName("id")] public string Id { get; set; }
        [JsonPropertyName("caption")] public string Caption { get; set; }
        [JsonPropertyName("media_type")] public string MediaType { get; set; }
        [JsonPropertyName("media_url")] public string MediaUrl { get; set; }
        [JsonPropertyName("thumbnail_url")] public string ThumbnailUrl { get; set; }
        [JsonPropertyName("timestamp")] public string TimestampRaw { get; set; }
        /// <summary>
        /// A missing or unparsable raw value yields DateTime.MinValue instead of throwing. A parsed
        /// value keeps its offset and is converted to UTC.
        /// </summary>
        [JsonIgnore] public DateTime Timestamp => DateTimeOffset.TryParse(TimestampRaw, out var dto) ? dto.UtcDateTime : DateTime.MinValue;
        [JsonPropertyName("like_count")] public int LikeCount { get; set; }
        [JsonPropertyName("comments_count")] public int CommentsCount { get; set; }
        [JsonPropertyName("permalink")] public string Permalink { get; set; }

        /// <summary>
        /// A video uses its thumbnail when one was returned, otherwise MediaUrl. Every other media
        /// type uses MediaUrl. The comparison is case-sensitive, so only the exact value VIDEO
        /// counts.
        /// </summary>
        [JsonIgnore] public string DisplayUrl => MediaType == "VIDEO" && !string.IsNullOrEmpty(ThumbnailUrl) ? ThumbnailUrl : MediaUrl;
        [JsonIgnore] public bool IsVideo => MediaType == "VIDEO";
    }

    /// <summary>
    /// Wraps Graph list responses, whose items sit under a data array.
    /// </summary>
    private class GraphDataResponse<T> { [JsonPropertyName("data")] public List<T> Data { get; set; } }
    private class GraphTokenResponse
    {
        [JsonPropertyName("access_token")] public string AccessToken { get; set; }
        [JsonPropertyName("token_type")] public string TokenType { get; set; }
        [JsonPropertyName("expires_in")] public long ExpiresIn { get; set; }
    }
    private class GraphIdResponse { [JsonPropertyName("id")] public string Id { get; set; } }
    private class GraphIgUserResponse
    {
        [JsonPropertyName("id")] public string Id { get; set; }
        [JsonPropertyName("username")] public string Username { get; set; }
    }
    private class GraphPage
    {
        [JsonPropertyName("id")] public string Id { get; set; }
        [JsonPropertyName("access_token")] public string AccessToken { get; set; }
        [JsonPropertyName("instagram_business_account")] public GraphIdResponse InstagramBusinessAccount { get; set; }
    }

    /// <summary>
    /// Percent-escapes appId, redirectUri and state, while the scope list stays fixed. The state
    /// value comes back on the redirect, so the caller can compare it with what it sent.
    /// </summary>
    public static string GetAuthorizationUrl(string appId, string redirectUri, string state)
    {
        return "https://www.facebook.com/v19.0/dialog/oauth" +
            "?client_id=" + Uri.EscapeDataString(appId) +
            "&redirect_uri=" + Uri.EscapeDataString(redirectUri) +
            "&scope=instagram_basic,pages_show_list,pages_read_engagement" +
            "&response_type=code" +
            "&state=" + Uri.EscapeDataString(state);
    }

    /// <summary>
    /// The three steps must run in this order, each using the previous result. ExpiresAt is set to
    /// sixty days from now rather than taken from the exchange response.
    /// </summary>
    public static async Task<InstagramTokenData> ExchangeCodeAsync(string code, string appId, string appSecret, string redirectUri)
    {
        string shortLived = await ExchangeCodeForShortLivedAsync(code, appId, appSecret, redirectUri).ConfigureAwait(false);
        string longLived = await ExchangeForLongLivedAsync(shortLived, appId, appSecret).ConfigureAwait(false);
        var (igUserId, username) = await GetInstagramUserAsync(longLived).ConfigureAwait(false);

        return new InstagramTokenData
        {
            AccessToken = longLived,
            TokenType = "bearer",
            ExpiresAt = DateTime.UtcNow.AddDays(60),
            InstagramUserId = igUserId,
            Username = username,
        };
    }

    /// <summary>
    /// Sends the code as form fields. Unlike the GET helper, a non-success status raises
    /// HttpRequestException from EnsureSuccessStatusCode, and the error body is never read.
    /// </summary>
    private static async Task<string> ExchangeCodeForShortLivedAsync(string code, string appId, string appSecret, string redirectUri)
    {
        var content = new FormUrlEncodedContent(new[]
        {
            new KeyValuePair<string, string>("client_id", appId),
            new KeyValuePair<string, string>("client_secret", appSecret),
            new KeyValuePair<string, string>("redirect_uri", redirectUri),
            new KeyValuePair<string, string>("code", code),
        });

        using var response = await _http.PostAsync(GraphApiBase + "/oauth/access_token", content).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();

        string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        return JsonSerializer.Deserialize<GraphTokenResponse>(body, _jsonOptions).AccessToken;
    }

    private static async Task<string> ExchangeForLongLivedAsync(string shortLivedToken, string appId, string appSecret)
    {
        string url = GraphApiBase + "/oauth/access_token" +
            "?grant_type=fb_exchange_token" +
            "&client_id=" + Uri.EscapeDataString(appId) +
            "&client_secret=" + Uri.EscapeDataString(appSecret) +
            "&fb_exchange_token=" + Uri.EscapeDataString(shortLivedToken);

        string body = await GetGraphStringAsync(url).ConfigureAwait(false);

        return JsonSerializer.Deserialize<GraphTokenResponse>(body, _jsonOptions).AccessToken;
    }

    /// <summary>
    /// Lists the user's Pages and takes the first one, in response order, that has a linked
    /// business account, then fetches that account's username; a null reply becomes an empty
    /// string. When no Page qualifies, it throws one message for no Pages at all and another
    /// listing the Page ids, so Pages 12 and 34 give "id=12, id=34".
    /// </summary>
    public static async Task<(string igUserId, string username)> GetInstagramUserAsync(string accessToken)
    {
        string pagesUrl = GraphApiBase + "/me/accounts" +
            "?fields=id,access_token,instagram_business_account" +
            "&access_token=" + Uri.EscapeDataString(accessToken);

        string pagesBody = await GetGraphStringAsync(pagesUrl).ConfigureAwait(false);

        var pagesResp = JsonSerializer.Deserialize<GraphDataResponse<GraphPage>>(pagesBody, _jsonOptions);
        // A missing data array counts as no Pages and leads to the no-Page exception below.
        var pages = pagesResp?.Data ?? new();

        foreach (var page in pages)
        {
            if (page.InstagramBusinessAccount != null)
            {
                string igId = page.InstagramBusinessAccount.Id;
                string igUrl = GraphApiBase + "/" + igId + "?fields=id,username&access_token=" + Uri.EscapeDataString(accessToken);
                string igBody = await GetGraphStringAsync(igUrl).ConfigureAwait(false);

                var igResp = JsonSerializer.Deserialize<GraphIgUserResponse>(igBody, _jsonOptions);
                return (igId, igResp?.Username ?? string.Empty);
            }
        }

        // Diagnostic detaille : aide a voir exactement ce que Meta renvoie
        // (compte de Pages, ids, etc.) plutot qu'un message generique.
        if (pages.Count == 0)
        {
            throw new InvalidOperationException(
                "Aucune Page Facebook trouvée pour cet utilisateur. " +
                "Vérifiez que l'utilisateur qui autorise est Admin d'une Page Facebook liée au compte Instagram.");
        }

        string pageIds = string.Join(", ", pages.ConvertAll(p => "id=" + p.Id));

        throw new InvalidOperationException(
            $"Aucun compte Instagram Business trouvé parmi les {pages.Count} Page(s) Facebook ({pageIds}). " +
            "Dans Meta Business Suite → Paramètres → Comptes Instagram, liez le compte Instagram Professionnel à l'une de ces Pages.");
    }

    public static Task<InstagramTokenData> RefreshTokenIfNeededAsync(InstagramTokenData token)
    {
        return Task.FromResult(token);
    }

    /// <summary>
    /// Requests the latest media of the account held in the token. limit goes into the query
    /// unchanged, and a missing data array returns an empty list.
    /// </summary>
    public static async Task<List<InstagramMediaItem>> GetProfileFeedAsync(InstagramTokenData token, int limit = 9)
    {
        string url = GraphApiBase + "/" + token.InstagramUserId + "/media" +
            "?fields=id,caption,media_type,media_url,thumbnail_url,timestamp,permalink" +
            "&limit=" + limit +
            "&access_token=" + Uri.EscapeDataString(token.AccessToken);

        string body = await GetGraphStringAsync(url).ConfigureAwait(false);

        var result = JsonSerializer.Deserialize<GraphDataResponse<InstagramMediaItem>>(body, _jsonOptions);
        return result?.Data ?? new List<InstagramMediaItem>();
    }

    public static async Task<List<InstagramMediaItem>> GetHashtagFeedAsync(InstagramTokenData token, string hashtag, int limit = 9)
    {
        // TrimStart removes every leading #, so "##sunset" and "sunset" search for the same tag.
        hashtag = hashtag.TrimStart('#');

        string searchUrl = GraphApiBase + "/ig-hashtag-search" +
            "?user_id=" + Uri.EscapeDataString(token.InstagramUserId) +
            "&q=" + Uri.EscapeDataString(hashtag) +
            "&access_token=" + Uri.EscapeDataString(token.AccessToken);

        string searchBody = await GetGraphStringAsync(searchUrl).ConfigureAwait(false);

        var searchResult = JsonSerializer.Deserialize<GraphDataResponse<GraphIdResponse>>(searchBody, _jsonOptions);
        // Only the first search hit is used. No hits, or a hit without an id, returns an empty
        // list before the second request is made.
        string hashtagId = searchResult?.Data?.Count > 0 ? searchResult.Data[0].Id : null;

        if (string.IsNullOrEmpty(hashtagId))
            return new List<InstagramMediaItem>();

        // This field list omits thumbnail_url, so DisplayUrl for hashtag videos falls back to
        // MediaUrl.
        string recentUrl = GraphApiBase + "/" + hashtagId + "/recent_media" +
            "?user_id=" + Uri.EscapeDataString(token.InstagramUserId) +
            "&fields=id,media_type,media_url,caption,timestamp,permalink" +
            "&limit=" + limit +
            "&access_token=" + Uri.EscapeDataString(token.AccessToken);

        string recentBody = await GetGraphStringAsync(recentUrl).ConfigureAwait(false);

        var result = JsonSerializer.Deserialize<GraphDataResponse<InstagramMediaItem>>(recentBody, _jsonOptions);
        return result?.Data ?? new List<InstagramMediaItem>();
    }
}
