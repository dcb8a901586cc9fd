namespace TellaRa.Droid.CustomViews.Attachment
{
    /// <summary>
    /// One file for FileViewActivity to download: the name it is saved under and its address.
    /// </summary>
    public class DownloadFileActivityArguments
    {
        public DownloadFileActivityArguments(string name, string url)
        {
            Name = name;
            Url = url;
        }

        public string Name { get; set; }
        public string Url { get; set; }
    }
}
