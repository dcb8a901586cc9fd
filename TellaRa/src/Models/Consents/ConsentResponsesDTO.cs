namespace TellaRa.Models.Consents;

/// <summary>
/// One consent answer of an institution profile as the server sends it. Status and answers are
/// the server's strings; ConsentMapper turns them into enums.
/// </summary>
public class ConsentResponsesDTO
{
    public int Id { get; set; }
    public int ConsentId { get; set; }
    public string ConsentDescription { get; set; }
    public string ConsentResponseStatus { get; set; }
    public string ConsentResponseAnswer { get; set; }
    public string[] AllowedAnswers { get; set; }
    public bool Editable { get; set; }
    public int? ViewOnlyDependency { get; set; }
    public int ViewOrder { get; set; }
    public DateTime? FromDate { get; set; }
    public DateTime? ToDate { get; set; }
}
