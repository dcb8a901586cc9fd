/*
 * Tab descriptors that hold display text and a lazily created fragment, plus a generic subclass
 * that attaches a detail model to a tab.
 */
using System;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Groups;
using TellaRa.Models.ProfileModels;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Groups;
using I18NPortable;
using Java.Lang;

namespace TellaRa.Droid.ViewModels.Common;

public class TabBarItem : Java.Lang.Object
{
  public string Text { get; set; }
  public string ContentDescription { get; set; }
  /// <summary>
  /// The fragment is built only on the first access to Value.
  /// </summary>
  public Lazy<Fragment> Fragment { get; set; }

  public string TabId { get; set; }

  /// <summary>
  /// Builds the group members tab. The group id is read from GroupManager when the fragment is
  /// first created, not when this item is built.
  /// </summary>
  public static DetailsTabBarItem<ModuleDto> GroupMembershipsModule()
  {
    var moduleDto = new ModuleDto()
    {
      Name = "MOBILE_GROUPS_TAB_MEMBERSHIPS".Translate(),
      CanBePlacedOnGroup = true,
      Ordering = 20,
      Type = "Members",
    };

    return new DetailsTabBarItem<ModuleDto>()
    {
      DetailModel = moduleDto,
      Fragment = new Lazy<Fragment>(() => GroupMembershipsListFragment.NewInstance(
        new GroupMembershipViewModel(GroupManager.Instance.ChoosingGroup.Id))),
      Text = "MOBILE_GROUPS_TAB_MEMBERSHIPS".Translate()
    };
  }
}

public class DetailsTabBarItem<TModel> : TabBarItem
{
  public TModel DetailModel;
}
