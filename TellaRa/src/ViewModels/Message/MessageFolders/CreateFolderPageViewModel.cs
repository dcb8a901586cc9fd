using I18NPortable;

namespace TellaRa.ViewModels.Message.MessageFolders
{
    /// <summary>
    /// The create-folder page: the name the user typed, and the page's texts.
    /// </summary>
    public class CreateFolderPageViewModel
    {
        public static string CREATE_FOLDER_TITLE => "CREATE_FOLDER_TITLE".Translate();
        public static string CREATE_FOLDER_CREATE_BUTTON => "CREATE_FOLDER_CREATE_BUTTON".Translate();
        public static string CREATE_FOLDER_INFO => "CREATE_FOLDER_INFO".Translate();
        public static string CREATE_FOLDER_PLACEHOLDER => "CREATE_FOLDER_PLACEHOLDER".Translate();

        public string FolderName { get; set; }
    }
}
