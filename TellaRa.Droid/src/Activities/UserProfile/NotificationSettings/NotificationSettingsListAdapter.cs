/*
 * Builds a notification settings screen as one flat list of row models shown in a RecyclerView.
 * PrepareViewData fills _dataList from the view model in a fixed order: an optional onboarding
 * header, a content headline, the messages, calendar, media, posts, come-go and widget sections,
 * and then the platform section with mobile, email and email schedule rows. GetItemViewType gives
 * every row a view type built from its position and the edit mode, OnCreateViewHolder turns that
 * value back into a row and builds its holder, and OnBindViewHolder fills the holder. Switch
 * callbacks write straight to the view model, and some of them rebuild the whole list through
 * UpdateViewsAfterEditing, which the _onBind flag blocks while a bind is running.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Calendar.Event;
using TellaRa.Droid.Activities.Partials;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.Models.RemoteNotifications;
using TellaRa.ViewModels;
using TellaRa.ViewModels.RemotePushNotifications;
using I18NPortable;
using Uri = Android.Net.Uri;
using Android.Widget;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    /// <summary>
    /// Adapter whose rows are NotificationSettingsItemModel entries; each model's Type picks the
    /// layout and holder class, and its ItemClicked callback carries the row's effect on the view
    /// model.
    /// </summary>
    public class NotificationSettingsListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Rows in display order; the list is replaced on every rebuild, so an index is only valid
        /// until the next PrepareViewData call.
        /// </summary>
        List<NotificationSettingsItemModel> _dataList;
        /// <summary>
        /// Source of each row's initial values and the target of switch callbacks; the lambdas read
        /// this field when they run, so after Update they write to the new view model.
        /// </summary>
        NotificationSettingsViewModel _viewModel;
        /// <summary>
        /// Optional callback run after each rebuild triggered by editing; null is allowed and
        /// simply skipped.
        /// </summary>
        Action _scrollToBottomHandler;
        /// <summary>
        /// True only while OnBindViewHolder runs, so callbacks fired during a bind cannot start a
        /// rebuild.
        /// </summary>
        bool _onBind;
        /// <summary>
        /// Set once in the constructor; when true, PrepareViewData puts an onboarding header row
        /// first.
        /// </summary>
        readonly bool _isOnboarding;
        /// <summary>
        /// Raised with the new switch state after the mobile row's switch writes MobileAllowed; the
        /// adapter is passed as the sender.
        /// </summary>
        public EventHandler<bool> OnMobilePlatformNotificationSwitchToggled;

        /// <summary>
        /// Builds the rows at once, so ItemCount is valid before the adapter is attached to a
        /// RecyclerView.
        /// </summary>
        public NotificationSettingsListAdapter(NotificationSettingsViewModel viewModel, Action scrollToBottomHandler = null, bool isOnboarding = false)
        {
            _viewModel = viewModel;
            _scrollToBottomHandler = scrollToBottomHandler;
            _isOnboarding = isOnboarding;
            PrepareViewData();
        }

        /// <summary>
        /// Swaps in a new view model and rebuilds every row from it, because the initial switch
        /// states and Display flags are copied from the view model when the rows are built.
        /// </summary>
        public void Update(NotificationSettingsViewModel viewModel)
        {
            _viewModel = viewModel;
            PrepareViewData();
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Includes headers, text rows and EmptySpace spacers, not only settings.
        /// </summary>
        public override int ItemCount => _dataList.Count;

        /// <summary>
        /// Only content that can change is set here; onboarding headers, AppNotAvailable rows and
        /// spacers have no case and keep what OnCreateViewHolder gave them.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            NotificationSettingsItemModel model = _dataList[position];
            // Raised before any holder is updated so that a switch state set by UpdateData or
            // SetData, which could fire a CheckedChange handler, returns early in
            // UpdateViewsAfterEditing instead of rebuilding the list in the middle of a bind.
            _onBind = true;

            switch (model.Type)
            {
                // Headline and SubHeadline share one holder class; the two kinds differ only in
                // the flag passed when the holder is created.
                case NotificationSettingsItemType.Headline:
                case NotificationSettingsItemType.SubHeadline:
                    {
                        NotificationSettingsHeadlineViewHolder headlineHolder = holder as NotificationSettingsHeadlineViewHolder;
                        headlineHolder.TextView.Text = model.Text;
                        // The accessibility description is a lowercased copy of the visible text.
                        headlineHolder.TextView.ContentDescription = model.Text.ToLower();

                        // ImageResource is nullable, so headlines without an icon leave the
                        // ImageView as the layout inflated it.
                        if (model.ImageResource != null)
                        {
                            // The drawable is tinted with the accent color for the holder's own
                            // context before it is shown.
                            Drawable dr = ContextCompat.GetDrawable(headlineHolder.ItemView.Context, model.ImageResource.Value)
                                .WithTintColor(Resource.Color.accent, headlineHolder.ItemView.Context);
                            headlineHolder.ImageView.SetImageDrawable(dr);
                        }
                    }
                    break;
                case NotificationSettingsItemType.RegularText:
                    {
                        NotificationSettingsRegularTextViewHolder textHolder = holder as NotificationSettingsRegularTextViewHolder;
                        textHolder.TextView.Text = model.Text;
                        textHolder.TextView.ContentDescription = model.Text.ToLower();
                    }
                    break;
                // ViewItem and ValidatableViewItem bind the same way; they are separate cases but
                // call the same UpdateData with the row and the current view model.
                case NotificationSettingsItemType.ViewItem:
                    {
                        (holder as NotificationSettingsItemViewHolder).UpdateData(model, _viewModel);
                    }
                    break;
                case NotificationSettingsItemType.ValidatableViewItem:
                    {
                        (holder as NotificationSettingsItemViewHolder).UpdateData(model, _viewModel);
                    }
                    break;
                case NotificationSettingsItemType.RadioButtonOption:
                    {
                        (holder as NotificationSettingsRadioButtonItem).SetData(model, _viewModel.IsEditMode);
                    }
                    break;
                case NotificationSettingsItemType.EmailViews:
                    {
                        (holder as NotificationSettingsItemEmailViews)?.UpdateData(_viewModel);
                    }
                    break;
            }

            // Cleared after the switch, so callbacks that run after the bind, from user taps, may
            // rebuild the list again.
            _onBind = false;
        }

        /// <summary>
        /// The second parameter is the view type, which GetItemViewType builds from the row
        /// position and the edit mode. Halving it gives the row position used to index `_dataList`.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int position)
        {
            // Worked example: row 5 in edit mode has view type 5 * 2 + 1 = 11, and 11 / 2 = 5 by
            // integer division, so the holder is built for _dataList[5].
            NotificationSettingsItemModel model = _dataList[position / 2];
            switch (model.Type)
            {
                case NotificationSettingsItemType.OnboardingHeader:
                    View onboardingHeader = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.notification_settings_onboarding_header, parent, false);
                    return new NotificationSettingsOnboardingHeader(onboardingHeader);
                case NotificationSettingsItemType.Headline:
                case NotificationSettingsItemType.SubHeadline:
                    // The holder receives whether this is a main headline and the current edit
                    // mode; because the edit mode is part of the view type, switching modes makes
                    // new holders instead of reusing ones built for the other mode.
                    return new NotificationSettingsHeadlineViewHolder(LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.notification_settings_headline, parent, false) as RelativeLayout, model.Type == NotificationSettingsItemType.Headline, _viewModel.IsEditMode);
                case NotificationSettingsItemType.RegularText:
                    return new NotificationSettingsRegularTextViewHolder(LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.notification_settings_text, parent, false) as RelativeLayout);
                case NotificationSettingsItemType.ValidatableViewItem:
                case NotificationSettingsItemType.ViewItem:
                    // A row with ButtonText shows a value picker instead of a switch; in this list
                    // only the email time-of-day row sets ButtonText.
                    bool showSwitch = model.ButtonText == null;
                    RelativeLayout itemView = LayoutInflater.From(parent.Context)
                        .Inflate(Resource.Layout.notification_settings_view_item, parent, false) as RelativeLayout;

                    NotificationSettingsItemViewHolder viewHolder = new NotificationSettingsItemViewHolder(itemView, _viewModel.IsEditMode, showSwitch);

                    // Listeners are attached only in edit mode, so outside edit mode these rows
                    // have no spinner or switch handlers from this method.
                    if (_viewModel.IsEditMode)
                    {
                        if (!showSwitch)
                        {
                            // The spinner items are built from TimeIntervals in the same order, so
                            // a selected position is also an index into TimeIntervals.
                            SetupSpinner(viewHolder.Spinner);

                            viewHolder.Spinner.ItemSelected += (sender, e) =>
                            {
                                // Worked example: choosing the third spinner entry gives
                                // e.Position 2 and stores TimeIntervals[2] as EmailTimeOfDay.
                                _viewModel.EmailTimeOfDay = _viewModel.TimeIntervals[e.Position];
                            };
                        }
                        else
                        {
                            // The initial state and colors are set before the handler is attached,
                            // so this assignment does not run ItemClicked.
                            viewHolder.Switch.Checked = model.ItemSwitchChecked;
                            SetSwitchColors(viewHolder.Switch, model.ItemSwitchChecked, viewHolder.ItemView.Context);

                            // The handler captures the model instance that existed when the holder
                            // was created; it recolors the switch, stores the new state on that
                            // model and then runs the row's callback.
                            viewHolder.Switch.CheckedChange += (sender, e) =>
                            {
                                Switch switcher = (Switch)sender;
                                SetSwitchColors(switcher, e.IsChecked, viewHolder.ItemView.Context);
                                model.ItemSwitchChecked = e.IsChecked;
                                model.ItemClicked?.Invoke(e.IsChecked);
                            };
                        }
                    }

                    return viewHolder;
                case NotificationSettingsItemType.AppNotAvailable:
                    {
                        NotificationSettingsNotAvailableViewHolder holder = new NotificationSettingsNotAvailableViewHolder(LayoutInflater.From(parent.Context)
                            .Inflate(Resource.Layout.notification_settings_view_item_not_available, parent, false) as RelativeLayout);

                        // This holder is filled completely here because OnBindViewHolder has no
                        // case for AppNotAvailable rows.
                        holder.TextView2.Visibility = ViewStates.Gone;
                        holder.TextView1.Text = NotificationSettingsViewModel.MobileNotAvailableText;
                        holder.Button.Text = NotificationSettingsViewModel.MobileNotAvailableInfo;
                        // The row is hidden unless the model's Display flag was true when the list
                        // was built; AddPlatformSettings sets it to the opposite of the mobile
                        // row's flag.
                        holder.Container.Visibility = model.Display ? ViewStates.Visible : ViewStates.Gone;

                        return holder;
                    }
                case NotificationSettingsItemType.RadioButtonOption:
                    {
                        return new NotificationSettingsRadioButtonItem(LayoutInflater.From(parent.Context)
                            .Inflate(Resource.Layout.notification_settings_radiobutton, parent, false));
                    }
                case NotificationSettingsItemType.EmailViews:
                    {
                        // The null-conditional call leaves the holder with a null view if
                        // LayoutInflater.From returns null.
                        return new NotificationSettingsItemEmailViews(LayoutInflater.From(parent.Context)?
                            .Inflate(Resource.Layout.notification_settings_email_views, parent, false));
                    }
            }

            // Fallback for every kind without a case above, such as EmptySpace spacer rows, which
            // all become the same empty layout.
            return new EmptyViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.view_empty_view, parent, false));
        }

        /// <summary>
        /// Tints both parts of a switch with SrcAtop color filters: cyan shades when on and grey
        /// shades when off; the context is needed to resolve the color resources.
        /// </summary>
        void SetSwitchColors(Switch s, bool switched, Android.Content.Context context = null)
        {
            int thumbColor = switched ? Resource.Color.cyan_color : Resource.Color.grey_color_78797F;
            s.ThumbDrawable.SetColorFilter(ColorUtils.GetColor(context, thumbColor), PorterDuff.Mode.SrcAtop);

            int trackColor = switched ? Resource.Color.cyan_color_33ccff : Resource.Color.grey_light_color_C9C9C9;
            s.TrackDrawable.SetColorFilter(ColorUtils.GetColor(context, trackColor), PorterDuff.Mode.SrcAtop);
        }

        /// <summary>
        /// Each row reports its position, doubled and combined with the edit mode, as its view type,
        /// so every row gets its own view type per mode and the value handed to OnCreateViewHolder
        /// encodes a position. Changing this to a shared per-kind type would break the
        /// `_dataList[position / 2]` lookup there and make holders reused across rows.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            // Worked example: row 3 gives 6 outside edit mode and 7 in edit mode, so every view
            // type is unique per row and mode.
            return position * 2 + (_viewModel.IsEditMode ? 1 : 0);
        }

        /// <summary>
        /// Wraps each time interval string in a picker entry whose Value is its index in
        /// TimeIntervals, keeping spinner positions and list indices the same.
        /// </summary>
        void SetupSpinner(Spinner spinner)
        {
            List<SimplePickerViewModel<int>> view = _viewModel.TimeIntervals.Select((time, index) => new SimplePickerViewModel<int>
            {
                Text = time,
                Value = index
            }).ToList();

            spinner.Adapter = new SimpleSpinnerAdapter<int>(view);
        }

        /// <summary>
        /// Starts a new list each time, so a rebuild never appends to old rows.
        /// </summary>
        void PrepareViewData()
        {
            _dataList = new List<NotificationSettingsItemModel>()
            {
                new NotificationSettingsItemModel { Type = NotificationSettingsItemType.Headline, Text = NotificationSettingsViewModel.ContentMenuLabel },
            };

            if (_isOnboarding)
            {
                // Inserted at index 0 so the onboarding header comes before the content headline
                // added above.
                _dataList.Insert(0, new NotificationSettingsItemModel { Type = NotificationSettingsItemType.OnboardingHeader });
            }

            // Content sections come before the platform section; moving these calls changes every
            // row position and so every view type.
            AddContentSettings();
            AddPlatformSettings();
        }

        void AddContentSettings()
        {
            AddMessagesSettings();
            AddCalendarSettings();
            AddMediaSettings();
            AddPostsSettings();
            AddComeGoSettings();
            AddWidgetSettings();
        }

        /// <summary>
        /// Adds the platform headline, consent text, mobile row and its unavailable notice, a
        /// spacer, the email row, the email views and radio rows, and then the schedule rows that
        /// the view model flags show or hide.
        /// </summary>
        void AddPlatformSettings()
        {
            _dataList.AddRange(new List<NotificationSettingsItemModel>()
            {
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.Headline,
                    Text =NotificationSettingsViewModel.PlatformMenuLabel
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.RegularText,
                    Text = NotificationSettingsViewModel.NotificationConsent
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    ImageResource = Resource.Drawable.notification,
                    Text = NotificationSettingsViewModel.MobileMenuLabel,
                    Display = _viewModel.MobileIsAvailable,
                    ItemSwitchChecked = _viewModel.MobileAllowed,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.MobileAllowed = switchChecked;
                        // The view model is updated first, so handlers of the event already see
                        // the new MobileAllowed value.
                        OnMobilePlatformNotificationSwitchToggled?.Invoke(this, switchChecked);
                    }
                },
                new NotificationSettingsItemModel
                {
                    Display = !_viewModel.MobileIsAvailable,
                    Type = NotificationSettingsItemType.AppNotAvailable,
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.EmptySpace,
                },
                new NotificationSettingsItemModel
                {
                    Type = _viewModel.IsEditMode ? NotificationSettingsItemType.ValidatableViewItem : NotificationSettingsItemType.ViewItem,
                    ImageResource = Resource.Drawable.email,
                    Text = NotificationSettingsViewModel.EmailMenuLabel,
                    DisplayLine = _viewModel.EmailAllowed,
                    ItemSwitchChecked = _viewModel.EmailAllowed,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.EmailAllowed = switchChecked;

                        // Turning email on also selects instant sending; turning it off leaves the
                        // schedule setting unchanged.
                        if (_viewModel.EmailAllowed)
                        {
                            _viewModel.SetEmailInstantly(true);
                        }

                        // Rebuilds the list because EmailAllowed changes which email rows the view
                        // model says to display.
                        UpdateViewsAfterEditing();
                    }
                }
            });

            // The email views and radio rows go between the email row and the schedule rows, in an
            // order that depends on edit mode.
            AddEmailViewsItemAndSendEmailInstantlyOrTimedItem();

            _dataList.AddRange(new[]{
                new NotificationSettingsItemModel
                {
                    // Because ButtonText is set, this row gets a spinner instead of a switch in
                    // edit mode, and its current value is the selected time of day.
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.EmailTimeOfDayLabel,
                    DisplayLine = true,
                    Display = _viewModel.DisplayExpandedEmailMenu,
                    ButtonText = _viewModel.EmailTimeOfDay,
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.EmailAllDaysLabel,
                    DisplayLine = true,
                    Display = _viewModel.DisplayExpandedEmailMenu,
                    ItemSwitchChecked = _viewModel.AreAllDaysSelected,
                    ItemClicked = switchChecked =>
                    {
                        // The view model is told the inverse: checking all days turns specific
                        // weekdays off, and unchecking turns them on; the rebuild then shows or
                        // hides the weekday rows.
                        _viewModel.SetSpecificWeekdays(!switchChecked);
                        UpdateViewsAfterEditing();
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.MondayLabel,
                    DisplayLine = true,
                    Display = _viewModel.DisplayWeekdays,
                    ShouldHideIcon = true,
                    ItemSwitchChecked = _viewModel.MondaySelected,
                    ItemClicked = switchChecked =>
                    {
                        // Weekday switches only store their value and do not rebuild the list,
                        // since no other row depends on a single weekday.
                        _viewModel.MondaySelected = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.TuesdayLabel,
                    DisplayLine = true,
                    ShouldHideIcon = true,
                    Display = _viewModel.DisplayWeekdays,
                    ItemSwitchChecked = _viewModel.TuesdaySelected,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.TuesdaySelected = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.WednesdayLabel,
                    DisplayLine = true,
                    ShouldHideIcon = true,
                    Display = _viewModel.DisplayWeekdays,
                    ItemSwitchChecked = _viewModel.WednesdaySelected,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.WednesdaySelected = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.ThursdayLabel,
                    DisplayLine = true,
                    ShouldHideIcon = true,
                    Display = _viewModel.DisplayWeekdays,
                    ItemSwitchChecked = _viewModel.ThursdaySelected,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.ThursdaySelected = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.FridayLabel,
                    DisplayLine = true,
                    ShouldHideIcon = true,
                    Display = _viewModel.DisplayWeekdays,
                    ItemSwitchChecked = _viewModel.FridaySelected,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.FridaySelected = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.SaturdayLabel,
                    DisplayLine = true,
                    ShouldHideIcon = true,
                    Display = _viewModel.DisplayWeekdays,
                    ItemSwitchChecked = _viewModel.SaturdaySelected,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.SaturdaySelected = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.SundayLabel,
                    DisplayLine = false,
                    ShouldHideIcon = true,
                    Display = _viewModel.DisplayWeekdays,
                    ItemSwitchChecked = _viewModel.SundaySelected,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.SundaySelected = switchChecked;
                    }
                },
            });
        }

        /// <summary>
        /// Builds one radio row for instant or scheduled email and adds it with an email views row,
        /// in an order that depends on edit mode.
        /// </summary>
        void AddEmailViewsItemAndSendEmailInstantlyOrTimedItem()
        {
            NotificationSettingsItemModel radioButtonItemModel = new NotificationSettingsItemModel
            {
                Type = NotificationSettingsItemType.RadioButtonOption,
                Text = _viewModel.IsEditMode ? NotificationSettingsViewModel.ReceiveEmailText : NotificationSettingsViewModel.EmailInstantlyLabel,
                RadioButtonItemOnText = NotificationSettingsViewModel.EmailInstantlyLabel,
                RadioButtonItemOffText = NotificationSettingsViewModel.ReceiveEmailAtSpecificTimeText,
                Display = _viewModel.DisplayScheduledChoices,
                DisplayLine = _viewModel.EmailInstantly,
                ItemSwitchChecked = _viewModel.EmailInstantly,
                ItemClicked = switchChecked =>
                {
                    // Changing instant sending rebuilds the list so the schedule rows follow the
                    // new choice through their Display flags.
                    _viewModel.SetEmailInstantly(switchChecked);
                    UpdateViewsAfterEditing();
                }
            };

            if (_viewModel.IsEditMode)
            {
                // In edit mode the email views row comes first and the radio row follows.
                _dataList.AddRange(new[]
                {
                    new NotificationSettingsItemModel
                    {
                        Type = NotificationSettingsItemType.EmailViews
                    },
                    radioButtonItemModel,
                });
            }
            else
            {
                // Outside edit mode the radio row comes first and the email views row follows.
                _dataList.AddRange(new[]
                {
                    radioButtonItemModel,
                    new NotificationSettingsItemModel
                    {
                        Type = NotificationSettingsItemType.EmailViews
                    },
                });
            }
        }

        /// <summary>
        /// Adds a widget subheadline and one switch row for each entry in WidgetSettings; an empty
        /// collection leaves only the subheadline.
        /// </summary>
        void AddWidgetSettings()
        {
            _dataList.Add(new NotificationSettingsItemModel
            {
                Type = NotificationSettingsItemType.SubHeadline,
                Text = "WIDGETS".Translate().ToUpper(),
                ImageResource = Resource.Drawable.apps
            });

            _dataList.AddRange(_viewModel.WidgetSettings.Select(widget => new NotificationSettingsItemModel
            {
                Type = NotificationSettingsItemType.ViewItem,
                Text = widget.Title,
                ItemSwitchChecked = widget.IsActive,
                ItemClicked = switchChecked =>
                {
                    // Writes to the widget object itself, not to a view model property, and does
                    // not rebuild the list.
                    widget.IsActive = switchChecked;
                }
            }));
        }

        /// <summary>
        /// Adds the messages subheadline, three switch rows for messages from employees, guardians
        /// and children, and a closing spacer.
        /// </summary>
        void AddMessagesSettings()
        {
            _dataList.AddRange(new List<NotificationSettingsItemModel>()
            {
                new NotificationSettingsItemModel { Type = NotificationSettingsItemType.SubHeadline, Text = NotificationSettingsViewModel.MessagesMenuLabel, ImageResource = Resource.Drawable.messages },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.MessagesFromEmployeesLabel,
                    ItemSwitchChecked = _viewModel.MessagesEmployeesAllowed,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.MessagesEmployeesAllowed = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.MessagesFromGuardiansLabel,
                    ItemSwitchChecked = _viewModel.MessagesGuardiansAllowed,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.MessagesGuardiansAllowed = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.MessagesFromChildrenLabel,
                    ItemSwitchChecked = _viewModel.MessagesChildrenAllowed,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.MessagesChildrenAllowed = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.EmptySpace,
                },
            });
        }

        /// <summary>
        /// Always adds the calendar subheadline and calendar switch; the substitute teacher and
        /// lesson change rows are added only when the view model enables them, and a spacer closes
        /// the section.
        /// </summary>
        void AddCalendarSettings()
        {
            _dataList.AddRange(new List<NotificationSettingsItemModel>()
            {
                new NotificationSettingsItemModel { Type = NotificationSettingsItemType.SubHeadline, Text = NotificationSettingsViewModel.CalendarMenuLabel, ImageResource = Resource.Drawable.calendar },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.CalendarLabel,
                    ItemSwitchChecked = _viewModel.CalendarAllowed,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.CalendarAllowed = switchChecked;
                    }
                },
            });

            if (_viewModel.ShouldShowNotifySubstituteTeacherSetting)
            {
                _dataList.Add(new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.NotifySubstituteTeacherLabel,
                    ItemSwitchChecked = _viewModel.NotifyAssignedAsSubstituteTeacherAllowed,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.NotifyAssignedAsSubstituteTeacherAllowed = switchChecked;
                    }
                });
            }

            if (_viewModel.ShouldShowNotifyLessonNoteChangeSetting)
            {
                _dataList.Add(new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.NotifyLessonsChange,
                    ItemSwitchChecked = _viewModel.NotifyLessonNoteChangedAllowed,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.NotifyLessonNoteChangedAllowed = switchChecked;
                    }
                });
            }

            _dataList.Add(new NotificationSettingsItemModel
            {
                Type = NotificationSettingsItemType.EmptySpace,
            });
        }

        /// <summary>
        /// Adds the media subheadline, one switch row for new media, and a spacer.
        /// </summary>
        void AddMediaSettings()
        {
            _dataList.AddRange(new List<NotificationSettingsItemModel>()
            {
                new NotificationSettingsItemModel { Type = NotificationSettingsItemType.SubHeadline, Text = NotificationSettingsViewModel.MediaMenuLabel, ImageResource = Resource.Drawable.media },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.MediaLabel,
                    ItemSwitchChecked = _viewModel.NewMediaAllow,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.NewMediaAllow = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.EmptySpace,
                },
            });
        }

        /// <summary>
        /// Adds the posts subheadline, one switch row for posts, and a spacer.
        /// </summary>
        void AddPostsSettings()
        {
            _dataList.AddRange(new List<NotificationSettingsItemModel>()
            {
                new NotificationSettingsItemModel { Type = NotificationSettingsItemType.SubHeadline, Text = NotificationSettingsViewModel.PostsMenuLabel, ImageResource = Resource.Drawable.posts },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.PostsLabel,
                    ItemSwitchChecked = _viewModel.PostsAllowed,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.PostsAllowed = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.EmptySpace,
                },
            });
        }

        void AddComeGoSettings()
        {
            // When come-go settings are off, the whole section, header and spacer included, is
            // left out, so all later rows move up.
            if (!_viewModel.ShouldShowComeGoSettings())
            {
                return;
            }

            _dataList.AddRange(new List<NotificationSettingsItemModel>()
            {
                new NotificationSettingsItemModel { Type = NotificationSettingsItemType.SubHeadline, Text = NotificationSettingsViewModel.ComeGoMenuLabel, ImageResource = Resource.Drawable.sonofon },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.ComeGoVacationRegistrationRequestLabel,
                    ItemSwitchChecked = _viewModel.ComeGoVacationRegistrationRequestAllow,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.ComeGoVacationRegistrationRequestAllow = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.ViewItem,
                    Text = NotificationSettingsViewModel.ComeGoPickupActivityLabel,
                    ItemSwitchChecked = _viewModel.ComeGoPickupActivityAllow,
                    ItemClicked = switchChecked =>
                    {
                        _viewModel.ComeGoPickupActivityAllow = switchChecked;
                    }
                },
                new NotificationSettingsItemModel
                {
                    Type = NotificationSettingsItemType.EmptySpace,
                },
            });
        }

        /// <summary>
        /// Full rebuild after an edit that changes which rows are shown: it rebuilds every row from
        /// the view model, reports the whole data set changed, then runs the optional scroll
        /// callback.
        /// </summary>
        void UpdateViewsAfterEditing()
        {
            // Returns while a bind is running, so a switch state set during OnBindViewHolder
            // cannot clear and refill the list that is being bound.
            if (_onBind) return;

            _dataList.Clear();
            PrepareViewData();
            NotifyDataSetChanged();

            _scrollToBottomHandler?.Invoke();
        }
    }

    /// <summary>
    /// Holder for the row shown when mobile notifications are unavailable; the adapter sets its
    /// texts and visibility once when creating it.
    /// </summary>
    public class NotificationSettingsNotAvailableViewHolder : RecyclerView.ViewHolder
    {
        public TextView TextView1 { get; set; }
        public TextView TextView2 { get; set; }
        public Button Button { get; set; }
        public RelativeLayout Container { get; set; }

        public NotificationSettingsNotAvailableViewHolder(RelativeLayout itemView)
            : base(itemView)
        {
            Container = itemView.FindViewById<RelativeLayout>(Resource.Id.background);
            TextView1 = itemView.FindViewById<TextView>(Resource.Id.text1);
            TextView2 = itemView.FindViewById<TextView>(Resource.Id.text2);
            Button = itemView.FindViewById<Button>(Resource.Id.adaptiveLinkButton);

            // The button opens a fixed help web page through an ACTION_VIEW intent, and does
            // nothing if the item view has no context.
            Button.Click += (sender, e) =>
            {
                var uri = Uri.Parse("https://support.google.com/android/answer/9079661?hl=da");
                var intent = new Intent(Intent.ActionView, uri);
                itemView.Context?.StartActivity(intent);
            };
        }
    }

    /// <summary>
    /// Holder for the onboarding header row; its title and description are static view-model
    /// strings, so it is filled once when constructed.
    /// </summary>
    public class NotificationSettingsOnboardingHeader : RecyclerView.ViewHolder
    {
        TextView _titleTv;
        TextView _descriptionTv;

        /// <summary>
        /// Constructor that the Android runtime bridge uses to wrap an existing Java object; it
        /// finds no views and leaves both text fields null.
        /// </summary>
        public NotificationSettingsOnboardingHeader(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public NotificationSettingsOnboardingHeader(View itemView) : base(itemView)
        {
            _titleTv = itemView.FindViewById<TextView>(Resource.Id.notification_settings_onboarding_title);
            _descriptionTv = itemView.FindViewById<TextView>(Resource.Id.notification_settings_onboarding_desc);
            SetText();
        }

        /// <summary>
        /// Needs both views found in the view constructor; it reads fixed strings, so rebinding
        /// would not change them.
        /// </summary>
        private void SetText()
        {
            _titleTv.Text = NotificationSettingsViewModel.OnboardingTitle;
            _descriptionTv.Text = NotificationSettingsViewModel.OnboardingDescription;
        }
    }
}
