/*
 * Describes one stored file: its id, name, URL (through IHasUrl), storage bucket and key, creation
 * time and scanning status.
 */
using System;
using TellaRa.Enums.File;
using TellaRa.Interfaces;

namespace TellaRa.Models.Common.Api.Files.Result
{
    public class AulaFileContent : IHasUrl
    {
        public long Id { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }

        public string Bucket { get; set; }

        public string Key { get; set; }

        public DateTime Created { get; set; }

        public FileScanningStatus ScanningStatus { get; set; }
    }
}
