/// <summary>
/// Response data carrying notShareableGuardianIds and an optional isSucces flag.
/// </summary>
public class UpdateInternalDocumentResponseData
{
    public List<long> notShareableGuardianIds { get; set; }

    public bool? isSucces { get; set; }
}
