/*
 * A remote attachment that links to an external or cloud storage file. It takes its service, name
 * and URL from the DTO's Link part and asks the user to confirm before a link action runs.
 */
using TellaRa.Enums.CloudStorageIntegration;
using TellaRa.Models.Common;
using TellaRa.Models.Common.Api.Files.Result;
using TellaRa.Services.CrossPlatform;
using CommonServiceLocator;
using I18NPortable;
using Newtonsoft.Json;
using System;

namespace TellaRa.ViewModels.Files.AulaFileResult;

public class AulaLinkFileResultViewModel : AulaFileResultViewModel
{
    public AulaLinkFileResultViewModel(AulaFileResultDto dto) : base(dto)
    {
        this.Service = dto.Link.Service;
        // This replaces the Name set from dto.Name by the base constructor with the link's own
        // name.
        this.Name = dto.Link.Name;
        this.Url = dto.Link.Url;
    }
    
    public string Service { get; set; }

    /// <summary>
    /// Only the Service string is serialized; this typed view converts to and from it. The setter
    /// reads value.Value, so assigning null throws InvalidOperationException.
    /// </summary>
    [JsonIgnore]
    public CloudStorageService? CloudStorageService { get => CloudStorageServiceEnumHelpers.ToCloudStorageServiceEnum(Service); set => Service = CloudStorageServiceEnumHelpers.ToCloudStorageServiceString(value.Value); }

    /// <summary>
    /// The method is async void, so callers cannot await it and it returns before the dialog
    /// closes. The action runs only after the user confirms; cancelling does nothing.
    /// </summary>
    public async void ConfirmLinkAction(Action action)
    {
        var crossPlatformDialogService = ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>();

        var isConfirmed = await crossPlatformDialogService.Show("WARNING".Translate(), "ATTACHMENT_LINK_WARNING".Translate(), ConfirmBoxTexts.GenericOkBtnTitle,
            ConfirmBoxTexts.GenericCancelBtnTitle, false);
        if (isConfirmed)
        {
            action?.Invoke();
        }
    }
    
    protected override string AccessFileType => "ACCESS_LINK_TYPE".Translate();
}
