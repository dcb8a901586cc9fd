using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Utils;
using TellaRa.Enums.App;
using TellaRa.ViewModels;
using TellaRa.ViewModels.Device;

namespace TellaRa.Droid.Activities.UserProfile.DeviceSettings;

/// <summary>
/// ViewHolder that represent the data
/// </summary>
class FrontPageSettingViewHolder : RecyclerView.ViewHolder
{
    public View ParentView { get; }
    private TextView _label;
    private TextView _switchLabelValue;
    private Switch _switch;
    private LinearLayout _indentView;
    public FrontPageSettingViewModelRow FrontPageSettingViewModel;
    private Action<FrontPageSettingConfigurationEnum> onClickAction;

    public FrontPageSettingViewHolder(View view) : base(view)
    {
        this.ParentView = view;

        _label = view.FindViewById<TextView>(Resource.Id.growingLabelText);
        _switch = view.FindViewById<Switch>(Resource.Id.item_checkbox);
        _switchLabelValue = view.FindViewById<TextView>(Resource.Id.non_editable_info);
        _indentView = view.FindViewById<LinearLayout>(Resource.Id.indent);
    }

    /// <summary>
    /// Set the data in the ViewHolder
    /// </summary>
    /// <param name="frontPageSettingViewModel">Represent the FrontPageSetting view model to be shown</param>
    /// <param name="editMode">Tells if we are in edit mode</param>
    /// <param name="onItemClick">Action called when selecting a item </param>
    internal void SetData(FrontPageSettingViewModelRow frontPageSettingViewModel, bool editMode, Action<FrontPageSettingConfigurationEnum> onItemClick = null)
    {
        FrontPageSettingViewModel = frontPageSettingViewModel;
        ParentView.Click -= OnParentViewClick;
        onClickAction = onItemClick;

        if (FrontPageSettingViewModel.Selectable && onItemClick != null)
        {
            // A single Click handler is kept per holder. A recycled holder that is bound
            // again replaces its earlier handler.
            ParentView.Click += OnParentViewClick;
        }
        UpdateData(editMode);
    }

    private void OnParentViewClick(object sender, EventArgs ev)
    {
        // Value is a nullable that is read with .Value, so a selectable row must carry a
        // value or this throws.
        onClickAction?.Invoke(FrontPageSettingViewModel.Value.Value);
    }
    /// <summary>
    /// updates the states of the view model data, based on the in or off edit mode
    /// </summary>
    /// <param name="editMode">Tells if we are in edit mode</param>
    internal void UpdateData(bool editMode)
    {
        var model = FrontPageSettingViewModel;
        _label.Text = model.Text;

        // In edit mode, selectable rows show a switch. Otherwise they show a read-only chosen or
        // not-chosen label. Non-selectable rows show neither.
        if (editMode) //switch
        {
            _switchLabelValue.Visibility = ViewStates.Gone;
            _switch.Visibility = model.Selectable ? ViewStates.Visible : ViewStates.Gone;
            _switch.Checked = model.IsSelected;
        }
        else //non editable info
        {
            _switch.Visibility = ViewStates.Gone;
            _switchLabelValue.Visibility = model.Selectable ? ViewStates.Visible : ViewStates.Gone; //non editable label.
            _switchLabelValue.Text = model.IsSelected ? ProfileDeviceSettingsViewModel.APP_SETTINGS_CHOSEN : ProfileDeviceSettingsViewModel.APP_SETTINGS_NOT_CHOSEN; //non editable label.

        }
        var layoutParams = _indentView.LayoutParameters;
        // Indentation is 20 dp per level. For example, level 2 gives 40 dp converted to pixels,
        // and level 0 gives no indent.
        layoutParams.Width = MeasureUnitUtils.ConvertDpToPixels(20 * model.Level);
        _indentView.LayoutParameters = layoutParams;

        ItemView.RequestLayout();
    }
}
