/*
 * Reasons for showing a confirm box, such as a missing recipient or leaving a thread.
 */
namespace TellaRa.Utils
{
	public enum ConfirmBoxMotive
	{
		MissingRecipient,
		MissingSubject,
		MissingText,
		UnknownCreator,
		LeaveThread,
		Irrelevant,
		DeleteFolder
	}
}
