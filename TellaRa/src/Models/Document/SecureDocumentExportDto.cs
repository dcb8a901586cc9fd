using TellaRa.Enums.Document;

namespace TellaRa.Models.Document
{
    /// <summary>
    /// State of a PDF or archive export job; Progress runs from 0 to 1 and the file is set once
    /// the job is completed.
    /// </summary>
    public class SecureDocumentExportDto
    {
        public long RequestId { get; set; }

        public SecureDocumentExportStatus Status { get; set; }

        public double Progress { get; set; }

        public string FileName { get; set; }

        public string FileUrl { get; set; }
    }
}
