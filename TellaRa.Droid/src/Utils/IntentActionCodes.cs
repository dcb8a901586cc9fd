/*
 * Holds string constants used as intent action codes.
 */
namespace TellaRa.Droid.Utils;

public class IntentActionCodes
{
	public const string GO_TO_DOCUMENTS_OVERVIEW = "GoToDocumentsOverview";
}
