/*
 * Drives the page that lists the pickup persons of one child, split in Data into related people
 * and named suggestions. LoadData asks the service manager about this child only and wraps the
 * first result; if the call returns null, Data stays an empty model. DeletePickupResponsible asks
 * the user to confirm, calls the service, and only then removes the entry locally, returning its
 * former index so the view can drop the same row. A cancel, an unknown id or a failed call returns
 * null and leaves the list unchanged.
 */
using System;
using I18NPortable;
using TellaRa.Models.Common;
using TellaRa.Models.ComeGo.PickupResponsible;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.ServiceManagers;
using TellaRa.Services.CrossPlatform;
using TellaRa.Services.Singleton;
using CommonServiceLocator;

namespace TellaRa.ViewModels.ComeGo.PickupResponsible;

public class PickupResponsibleListPageViewModel : BaseViewModel
{

    private ComeGoServiceManager _serviceManager;

    public static string PAGE_TITLE => ParentsPlanningPageViewModel.TEXT_PICK_UP_TAB_NAME.ToUpper();

    public static string TEXT_CONTACT_PERSON => "PICKUP_RESPONSIBLE_CONTACT_PERSON".Translate();

    public static string TEXT_OTHER => "PICKUP_RESPONSIBLE_OTHER".Translate();

    public static string TEXT_CONTACT_GUARDIAN => "CONTACT_LIST_FILTER_GUARDIAN".Translate();

    public static string TEXT_CONTACT_OTHER => "SEARCH_RECIPIENT_OTP".Translate();

    public static string ACCESSIBILITY_CREATE_BTN => "ACCESS_ADD_BTN_GO_HOME_WITH".Translate();

    public static string ACCESSIBILITY_DELETE_BTN => "ACCESS_DELETE_PICKUP_RESPONSIBLE".Translate();

    public long ChildInstProfileId { get; private set; }

    public PickupResponsibleChildDataViewModel Data { get; set; } = new();

    public PickupResponsibleListPageViewModel(long childInstProfileId)
    {
        _serviceManager = new ComeGoServiceManager();
        ChildInstProfileId = childInstProfileId;
    }

    public async Task LoadData()
    {
        // The request holds only this child's id, so the result for that child is read from index
        // zero.
        var data = await _serviceManager.GetPickupResponsibles(new() { ChildInstProfileId });
        if (data != null)
        {
            Data = new PickupResponsibleChildDataViewModel(data[0]);
        }
    }

    /// <summary>
    /// First throws if the profile has no child with this id.
    /// </summary>
    public ProfileRecipientViewModel Child => RecipientViewModel.CreateFrom(
        ProfileManager.Instance.Profile.Children
            .First(x => x.InstProfileId == ChildInstProfileId)
    );

    public async Task<int?> DeletePickupResponsible(long pickupResponsibleId)
    {
        // Only entries in Other are matched here; related people cannot be deleted through this
        // method.
        var data = Data.Other.FirstOrDefault(x => x.Id == pickupResponsibleId);
        if (data == null) return null;

        if (!await ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(
                new ConfirmBoxTexts
                {
                    CancelBtnTxt = ConfirmBoxTexts.GenericCancelBtnTitle,
                    Description =
                        string.Format("PICKUP_RESPONSIBLE_DELETE_WARNING_TEXT".Translate(), data.Name),
                }
            ))
        {
            return null;
        }

        if (!await _serviceManager.DeletePickupResponsible(new DeletePickupResponsibleRequestModel(pickupResponsibleId)))
        {
            return null;
        }

        // The index is taken before removal; deleting the second of three entries returns 1.
        var index = Data.Other.IndexOf(data);
        Data.Other.RemoveAt(index);

        return index;
    }

    /// <summary>
    /// The form receives this child's id, so only this child starts selected there.
    /// </summary>
    public CreatePickupResponsibleFormPageViewModel GetCreateResponsibleViewModel()
    {
        return new(ChildInstProfileId);
    }
}
