/*
 * Represents an image stored as a file in app storage. It reads the name, extension and size from
 * disk and copies dimensions, tags, type, title and description from another media view model.
 * GetStream opens the stored file, and CleanUpStream deletes it and clears the path. Streams must
 * therefore be taken before cleanup.
 */
using TellaRa.Models.Common.Api.Files.Enums;
using System;
using System.Collections.Generic;
using System.IO;

namespace TellaRa.ViewModels.Files.UploadFileViewModel;

public class AppStorageMediaFileViewModel : IMediaFileViewModel
{
    private string _filePath = null;
    public ImageRotationModel ImageRotationModel { get; set; } = new();

    public AppStorageMediaFileViewModel(string filePath, IMediaFileViewModel mediaFileViewModel)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            throw new ArgumentNullException("File path can't be null or empty");
        }
        
        this._filePath = filePath;
        // FileInfo.Length throws FileNotFoundException when no file exists at the path, so
        // construction needs the file to be present.
        var fileInfo = new FileInfo(filePath);
        Name = fileInfo.Name;
        Extension = fileInfo.Extension;
        FileSizeInBytes = (ulong)fileInfo.Length;
        // Megabytes with their fraction; for example 3,500,000 bytes gives about 3.34.
        FileSize = (decimal)fileInfo.Length / (1024 * 1024); //MB unit
        
        // The values are copied once, at construction, and mediaFileViewModel must not be null.
        // RecipientTaggeds shares the same list object with the source model.
        ValidDimension = mediaFileViewModel.ValidDimension;
        IsPortrait = mediaFileViewModel.IsPortrait; 
        RecipientTaggeds = mediaFileViewModel.RecipientTaggeds;
        MediaTypeEnum = mediaFileViewModel.MediaTypeEnum;
        
        Title = mediaFileViewModel.Title;
        Description = mediaFileViewModel.Description;
    }

    public decimal FileSize { get; }
    public ulong FileSizeInBytes { get; }
    public virtual string Name { get; }
    public string ValidNameToUpload => Name;
    public string Extension { get; }
    public bool IsSelected { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public List<ProfileRecipientViewModel> RecipientTaggeds { get; set; }
    public MediaTypeEnum MediaTypeEnum { get; set; }
    /// <summary>
    /// Reading Duration always throws, so callers must not read it for this model.
    /// </summary>
    public TimeSpan? Duration => throw new NotImplementedException("This model is used for Image, so it shouldn't have Duration");
    public bool ValidDimension { get; }
    public bool IsPortrait { get; }

    public void CleanUpStream()
    {
        if (File.Exists(_filePath))
        {
            File.Delete(_filePath);
        }
        // After cleanup the path is null. A later GetStream call passes null to FileStream, which
        // throws ArgumentNullException.
        _filePath = null;
    }

    public Stream GetStream(string identifier)
    {
        // FileMode.Open requires the file to exist. Each call opens a new stream that the caller
        // must dispose, and it must be disposed before CleanUpStream can delete the file.
        return new FileStream(this._filePath, FileMode.Open);
    }
} 
