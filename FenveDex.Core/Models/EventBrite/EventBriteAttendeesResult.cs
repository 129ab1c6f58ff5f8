/*
 * Maps JSON from EventBrite's attendee list onto classes for System.Text.Json, with each property
 * bound by its snake_case JSON name rather than its C# name. A result is one page: its pagination
 * data and the attendees on it. Each attendee carries the ids of its event, order and ticket
 * class, status flags, timestamps and an optional profile with name and email.
 */
using System.Text.Json.Serialization;

namespace FenveDex.Core.Models.EventBrite;

/// <summary>
/// One page of EventBrite's v3 attendee list. An error response has no pagination.
/// </summary>
public class EventBriteAttendeesResult
{
    [JsonPropertyName("pagination")]
    public EventBritePagination? Pagination { get; set; }

    [JsonPropertyName("attendees")]
    public List<EventBriteAttendee> Attendees { get; set; } = new();
}

public class EventBritePagination
{
    [JsonPropertyName("object_count")]
    public int ObjectCount { get; set; }

    /// <summary>
    /// HasMoreItems says whether another page follows, and Continuation carries the token for
    /// asking for it.
    /// </summary>
    [JsonPropertyName("has_more_items")]
    public bool HasMoreItems { get; set; }

    [JsonPropertyName("continuation")]
    public string? Continuation { get; set; }
}

public class EventBriteAttendee
{
    /// <summary>
    /// The JSON id is exposed as EventBriteId, which keeps it apart from the event and order ids
    /// below.
    /// </summary>
    [JsonPropertyName("id")]
    public string EventBriteId { get; set; } = null!;

    [JsonPropertyName("event_id")]
    public string EventId { get; set; } = null!;

    [JsonPropertyName("order_id")]
    public string OrderId { get; set; } = null!;

    /// <summary>
    /// Parsed as DateTimeOffset, so the timestamp's offset is kept; a value that does not parse
    /// makes deserialization throw.
    /// </summary>
    [JsonPropertyName("created")]
    public DateTimeOffset Created { get; set; }

    [JsonPropertyName("changed")]
    public DateTimeOffset Changed { get; set; }

    [JsonPropertyName("ticket_class_id")]
    public string? TicketClassId { get; set; }

    [JsonPropertyName("ticket_class_name")]
    public string? TicketClassName { get; set; }

    [JsonPropertyName("checked_in")]
    public bool CheckedIn { get; set; }

    [JsonPropertyName("cancelled")]
    public bool Cancelled { get; set; }

    [JsonPropertyName("refunded")]
    public bool Refunded { get; set; }

    [JsonPropertyName("profile")]
    public EventBriteProfile? Profile { get; set; }
}

public class EventBriteProfile
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("email")]
    public string Email { get; set; } = null!;
}
