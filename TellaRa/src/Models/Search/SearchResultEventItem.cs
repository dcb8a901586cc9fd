/*
 * Describes an event found by search. MeetingType maps the raw Type string to EventType through
 * the shared AutoMapper configuration and falls back to Other when Type is null or empty.
 */
using System;
using TellaRa.Enums.Calendar;
using TellaRa.Mapper;

namespace TellaRa.Models.Search;

public class SearchResultEventItem : SearchResultItem
{
    public long Id { get; set; }
    public string Title { get; set; }
    public DateTime StartDateTime { get; set; }
    public DateTime EndDateTime { get; set; }
    public string CreatorAulaName { get; set; }
    public string Location { get; set; }
    public string Type { get; set; }

    //return it as event type
    public EventType MeetingType => string.IsNullOrEmpty(Type) ? EventType.Other : AutoMapperConfig.AulaMapper.Map<EventType>(Type);
}
