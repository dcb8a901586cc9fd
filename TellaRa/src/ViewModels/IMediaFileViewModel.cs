/*
 * Media file view model that adds tagged recipients, title, description, media type, rotation, an
 * optional duration, and flags for valid dimensions and portrait orientation.
 */
using System;
using System.Collections.Generic;
using TellaRa.Models.Common.Api.Files.Enums;
using TellaRa.ViewModels.Files;

namespace TellaRa.ViewModels;

public interface IMediaFileViewModel : IFileViewModel
{
    List<ProfileRecipientViewModel> RecipientTaggeds { get; set; }

    string Title { get; set; }

    string Description { get; set; }

    MediaTypeEnum MediaTypeEnum { get; set; }
    ImageRotationModel ImageRotationModel { get; }

    TimeSpan? Duration { get; }

    bool ValidDimension { get; }

    bool IsPortrait { get; }
}
