/*
 * Backs a form that adds a named person to the pickup suggestions of one or more children.
 * LoadChildData must run before IsAtLeast1ChildSelected or SendRequest is used, because both read
 * Children, which stays null until then. The loaded children are those whose presence
 * configuration allows pickup and for whom the profile has custody or extended access. SendRequest
 * validates the view model and, only on success, sends the name with the ids of the selected
 * children to the service manager.
 */
using System;
using TellaRa.Utils.ValidationPattern.Attributes;
using I18NPortable;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.DataManager;
using TellaRa.Interfaces;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ServiceManagers;
using TellaRa.Services.Singleton;
using TellaRa.Utils.ValidationPattern.Helpers;
using CommonServiceLocator;

namespace TellaRa.ViewModels.ComeGo.PickupResponsible;

public class CreatePickupResponsibleFormPageViewModel : BaseViewModel, IViewModelValidation
{
    private readonly ComeGoServiceManager _comeGoServiceManager;
    private readonly long? _defaultChildInstId;

    private readonly ComeGoConfigurationDataManager _configurationDataManager;

    public static string PAGE_TITLE => "COME_GO_CREATE_PICK_UP_RESPONSIBLE_TITLE".Translate();

    public static string NAME_EDITOR_TITLE => "COME_GO_CREATE_PICK_UP_RESPONSIBLE_INPUT_NAME_TITLE".Translate();

    public static string SAVE_BUTTON_TEXT => "BUTTON_SAVE".Translate();

    public ControlValidationManager ControlValidationManager { get; } = new ControlValidationManager();

    public CreatePickupResponsibleFormPageViewModel(long? childInstId = null)
    {
        _comeGoServiceManager = new ComeGoServiceManager();
        _configurationDataManager = ServiceLocator.Current.GetInstance<ComeGoConfigurationDataManager>();
        _defaultChildInstId = childInstId;
    }

    public async Task LoadChildData()
    {
        var configuration = await _configurationDataManager.FetchData();
        Children = configuration
            .ConfigurationData
            .Where(c => c.PresenceConfiguration.PickUp)
            .Where(c => ProfileManager.Instance.ChildHasCustodyOrExtendedAccess(c.UniStudentId))
            .Select(x => new PickupForChildViewModel(x)
            {
                IsSelected = _defaultChildInstId == null
            })
            .ToList();

        if (_defaultChildInstId.HasValue)
        {
            // The default child may have been filtered out above.
            var defaultChild = Children.FirstOrDefault(x => x.InstProfileId == _defaultChildInstId);
            // If the default child was filtered out, nothing stays selected, so the selection
            // check fails until the user ticks a child.
            if (defaultChild != null)
            {
                defaultChild.IsSelected = true;
            }
        }
    }

    public List<PickupForChildViewModel> Children { get; set; }

    [MinLength(2, ErrorMessageKey = "COME_GO_CREATE_PICK_UP_RESPONSIBLE_MIN_IS_2")]
    [MaxLength(100, ErrorMessageKey = "COME_GO_CREATE_PICK_UP_RESPONSIBLE_MAX_IS_100")]
    public string Name { get; set; }

    [IsTrue(ErrorMessageKey = "COME_GO_CREATE_PICK_UP_RESPONSIBLE_AT_LEAST_1_CHILD_SELECTED")]
    public bool IsAtLeast1ChildSelected => Children.Any(x => x.IsSelected);

    public async Task<bool> SendRequest()
    {
        // Stops before any request when validation of this view model fails.
        var validationResult = await ValidatorManager.Validate(this);
        if (!validationResult.Success)
        {
            return false;
        }

        // Only ticked children are sent; with three loaded children and two ticked, the request
        // carries two ids.
        var childrenIds = Children
            .Where(x => x.IsSelected)
            .Select(x => x.InstProfileId)
            .ToArray();

        return await _comeGoServiceManager
            .UpdateSuggestionsForPickUp(Name, childrenIds);
    }

    /// <summary>
    /// One selectable row per child, labelled with the child's name and keyed by its student id,
    /// which is the id SendRequest sends.
    /// </summary>
    public class PickupForChildViewModel : SelectionControl
    {
        public PickupForChildViewModel(
            ComeGoConfigurationChildViewModel child)
        {
            Text = child.UniStudent.Name;
            InstProfileId = child.UniStudentId;
        }

        public long InstProfileId { get; }
    }
}
