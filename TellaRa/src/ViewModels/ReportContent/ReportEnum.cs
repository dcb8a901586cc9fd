namespace TellaRa.ViewModels.ReportContent;

/// <summary>
/// The kind of content a report is filed against; it picks the service that sends the report.
/// </summary>
public enum ReportEnum
{
    Post,
    Media,
    Comments
}
