/*
 * Typed model of a Microsoft Graph online meeting JSON object, read and written with
 * System.Text.Json. OnlineMeetingDto is the root; the meeting's lobby, participant, audio and chat
 * objects map to the smaller sealed types below. Each JsonPropertyName gives the exact camelCase
 * JSON key, so renaming a C# property does not change the wire format. These attributes apply only
 * to System.Text.Json. All properties are nullable, so a key missing from the payload stays null
 * instead of taking a default value.
 */
using System.Text.Json.Serialization;

namespace LorsaRo.DTO.MSGraph;

/// <summary>Carries the full response of a Microsoft Graph online meeting object.</summary>
public sealed class OnlineMeetingDto
{
    /// <summary>
    /// DateTimeOffset keeps the offset written in the JSON timestamp, so start and end times are
    /// not shifted to local time when deserialized.
    /// </summary>
    [JsonPropertyName("startDateTime")]
    public DateTimeOffset? StartDateTime { get; set; }

    [JsonPropertyName("endDateTime")]
    public DateTimeOffset? EndDateTime { get; set; }

    [JsonPropertyName("subject")]
    public string? Subject { get; set; }

    [JsonPropertyName("allowAttendeeToEnableCamera")]
    public bool? AllowAttendeeToEnableCamera { get; set; }

    [JsonPropertyName("allowAttendeeToEnableMic")]
    public bool? AllowAttendeeToEnableMic { get; set; }

    /// <summary>
    /// Held as text rather than as an enum, so any chat mode value passes through unchanged. A JSON
    /// boolean at this key would make deserialization throw.
    /// </summary>
    [JsonPropertyName("allowMeetingChat")]
    public string? AllowMeetingChat { get; set; }

    [JsonPropertyName("allowedPresenters")]
    public string? AllowedPresenters { get; set; }

    /// <summary>
    /// Null when the payload has no lobbyBypassSettings object.
    /// </summary>
    [JsonPropertyName("lobbyBypassSettings")]
    public LobbyBypassSettingsDto? LobbyBypassSettings { get; set; }

    /// <summary>
    /// Participants split into one organizer and a list of attendees, both using
    /// MeetingParticipantInfoDto.
    /// </summary>
    [JsonPropertyName("participants")]
    public MeetingParticipantsDto? Participants { get; set; }

    /// <summary>Microsoft Graph online meeting identifier.</summary>
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("joinWebUrl")]
    public string? JoinWebUrl { get; set; }

    [JsonPropertyName("creationDateTime")]
    public DateTimeOffset? CreationDateTime { get; set; }

    [JsonPropertyName("meetingCode")]
    public string? MeetingCode { get; set; }

    [JsonPropertyName("isEntryExitAnnounced")]
    public bool? IsEntryExitAnnounced { get; set; }

    [JsonPropertyName("meetingType")]
    public string? MeetingType { get; set; }

    /// <summary>
    /// Dial-in details; null when the meeting JSON carries no audioConferencing block.
    /// </summary>
    [JsonPropertyName("audioConferencing")]
    public AudioConferencingDto? AudioConferencing { get; set; }

    [JsonPropertyName("chatInfo")]
    public ChatInfoDto? ChatInfo { get; set; }

    [JsonPropertyName("videoTeleconferenceId")]
    public string? VideoTeleconferenceId { get; set; }
}

/// <summary>Lobby bypass settings for a Graph meeting.</summary>
public sealed class LobbyBypassSettingsDto
{
    [JsonPropertyName("scope")]
    public string? Scope { get; set; }
}

/// <summary>Meeting participants block.</summary>
public sealed class MeetingParticipantsDto
{
    [JsonPropertyName("organizer")]
    public MeetingParticipantInfoDto? Organizer { get; set; }

    /// <summary>
    /// Null when the key is absent, and empty when the JSON array is empty, so callers must check
    /// both cases.
    /// </summary>
    [JsonPropertyName("attendees")]
    public List<MeetingParticipantInfoDto>? Attendees { get; set; }
}

/// <summary>Single meeting participant.</summary>
public sealed class MeetingParticipantInfoDto
{
    /// <summary>
    /// Identity holds user, application and device slots. Any of them can be null, depending on
    /// what kind of participant it is.
    /// </summary>
    [JsonPropertyName("identity")]
    public IdentitySetDto? Identity { get; set; }

    [JsonPropertyName("role")]
    public string? Role { get; set; }

    [JsonPropertyName("upn")]
    public string? Upn { get; set; }
}

/// <summary>Identity set returned by Graph.</summary>
public sealed class IdentitySetDto
{
    [JsonPropertyName("user")]
    public IdentityDto? User { get; set; }

    [JsonPropertyName("application")]
    public IdentityDto? Application { get; set; }

    [JsonPropertyName("device")]
    public IdentityDto? Device { get; set; }
}

/// <summary>User/application identity.</summary>
public sealed class IdentityDto
{
    [JsonPropertyName("id")]
    public string? Id { get; set; }

    [JsonPropertyName("displayName")]
    public string? DisplayName { get; set; }
}

/// <summary>Audio conferencing details for a meeting.</summary>
public sealed class AudioConferencingDto
{
    [JsonPropertyName("conferenceId")]
    public string? ConferenceId { get; set; }

    [JsonPropertyName("dialinUrl")]
    public string? DialinUrl { get; set; }
}

/// <summary>Chat info for a Graph meeting.</summary>
public sealed class ChatInfoDto
{
    [JsonPropertyName("threadId")]
    public string? ThreadId { get; set; }

    [JsonPropertyName("messageId")]
    public string? MessageId { get; set; }
}
