
/*
 * Note filter choices: all activities, or only those with a daily note.
 */
namespace TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.Note;

public enum ActivityListNoteEnum
{
    All,
    OnlyDailyNote
}
