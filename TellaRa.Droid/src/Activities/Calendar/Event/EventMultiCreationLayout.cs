/*
 * Shows a half-transparent full-screen menu where the user picks either a normal event or a
 * communication event (meeting) to create, and raises OnCreateEventClicked or
 * OnCreateMeetingEventClicked for the choice. Init inflates the menu into this layout, sets its
 * labels and accessibility descriptions, and makes each option visible when the popup view model's
 * static flag for it is set. It then wraps the whole layout in a Dialog. Show opens that dialog
 * and hides the outside button; tapping an option, the backdrop or the close icon dismisses the
 * dialog, and its dismiss handler makes the outside button visible again. The floating action
 * button icons are hidden on phones in landscape and recomputed when the orientation changes.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Services.Singleton;
using TellaRa.ViewModels.Calendar;
using Google.Android.Material.FloatingActionButton;
using System;
using System.Collections.Generic;
using I18NPortable;

namespace TellaRa.Droid.Activities.Calendar.Event
{
    using Configuration = Android.Content.Res.Configuration;
using Orientation = Android.Content.Res.Orientation;
	public class EventMultiCreationLayout : RelativeLayout
	{
		public event Action OnCreateEventClicked;
		public event Action OnCreateMeetingEventClicked;
		/// <summary>
		/// Holds the two floating action buttons, filled at the end of Init so that
		/// SetButtonIconVisibility can show or hide them together.
		/// </summary>
		List<FloatingActionButton> MultiCreateButtons = new List<FloatingActionButton>();
		
		public LinearLayout CommunicationEventLayout;
		public LinearLayout NormalEventLayout;
		public ImageView CloseButton { get; set; } = null;
		private Dialog _multiCreationalDialog = null;
		private Activity _activity = null;
		private View _outSideBtn = null;
		private CalendarCreateEventPopupViewModel _viewModel = null;
		
		/// <summary>
		/// Only this constructor stores the outside button that Show hides and the dismiss handler
		/// restores.
		/// </summary>
		public EventMultiCreationLayout(Activity context, View outsideBtn, CalendarCreateEventPopupViewModel viewModel) : base(context)
		{
			_activity = context;
			_outSideBtn = outsideBtn;
			_viewModel = viewModel;
			
			Init();
		}

		public EventMultiCreationLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Init();
		}

		public EventMultiCreationLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Init();
		}

		/// <summary>
		/// Init is not called here, so on this path no menu is inflated and no dialog is created.
		/// </summary>
		protected EventMultiCreationLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		private void Init()
		{
			// Attaching to this layout makes the menu its children, which is why the later
			// FindViewById calls on this layout find them.
			var view = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.view_create_event_menu, this, true);
			
			this.SetBackgroundResource(Resource.Color.half_transparent);

			CommunicationEventLayout = FindViewById<LinearLayout>(Resource.Id.layoutCommunicationEvent);
			NormalEventLayout = FindViewById<LinearLayout>(Resource.Id.layoutEventCreate);
			CloseButton = FindViewById<ImageView>(Resource.Id.btnClosePopup);

			NormalEventLayout.ContentDescription = CalendarCreateEventPopupViewModel.EVENT_TITLE.ToLower();
			CommunicationEventLayout.ContentDescription = CalendarCreateEventPopupViewModel.COMMUNICATION_EVENT_TITLE.ToLower();
			CloseButton.ContentDescription = CalendarCreateEventPopupViewModel.ACCESSIBILITY_CLOSE_BUTTON;

			FindViewById<TextView>(Resource.Id.txtMeetingLabel).Text = CalendarCreateEventPopupViewModel.COMMUNICATION_EVENT_TITLE;
			FindViewById<TextView>(Resource.Id.txtEventCreateLabel).Text = CalendarCreateEventPopupViewModel.EVENT_TITLE;

			if (CalendarCreateEventPopupViewModel.CanCreateEvent)
			{
				NormalEventLayout.Visibility = ViewStates.Visible;
			}

			if (CalendarCreateEventPopupViewModel.CanCreateMeeting)
			{
				CommunicationEventLayout.Visibility = ViewStates.Visible;
			}

			CommunicationEventLayout.Click += (sender, ev) =>
			{
				OnCreateMeetingEventClicked?.Invoke();
				// The subscriber runs before the dialog is dismissed.
				HideMultiCreationButtons(_multiCreationalDialog);
			};

			NormalEventLayout.Click += (sender, ev) =>
			{
				OnCreateEventClicked?.Invoke();
				HideMultiCreationButtons(_multiCreationalDialog);
			};

			// Taps on the backdrop, which is this layout itself, close the menu without raising
			// either event.
			this.Click += (sender, ev) =>
			{
				HideMultiCreationButtons(_multiCreationalDialog);
			};

			CloseButton.Click += (sender, ev) =>
			{
				HideMultiCreationButtons(_multiCreationalDialog);
			};

			_multiCreationalDialog = new Dialog(Context, Android.Resource.Style.ThemeTranslucentNoTitleBarFullscreen);
			_multiCreationalDialog.SetContentView(this);
			// Fires on every dismissal, whichever tap or key closed the dialog, and undoes the
			// hiding done in Show.
			_multiCreationalDialog.DismissEvent += (sender, e) =>
			{
				_outSideBtn.Visibility = ViewStates.Visible;
			};
			
			MultiCreateButtons.AddRange(new[] {
				FindViewById<FloatingActionButton>(Resource.Id.btnEventCreate),
				FindViewById<FloatingActionButton>(Resource.Id.btnMeetingCreate) });
				
			SetButtonIconVisibility();
		}

		public void Show()
		{
			_multiCreationalDialog.Show();
			_outSideBtn.Visibility = ViewStates.Invisible;
		}

		private void HideMultiCreationButtons(Dialog multiCreationalDialog)
		{
			multiCreationalDialog?.Dismiss();
			
			if (Parent != null)
			{
				((ViewGroup)Parent).RemoveView(this);
			}
		}

		private void SetButtonIconVisibility()
		{
			// For example, a phone in landscape gets both icons Gone, while a phone in portrait or
			// a tablet in either orientation gets them Visible.
			if (!DeviceManager.Instance.IsTablet  && Resources.Configuration.Orientation == Orientation.Landscape)
			{
				foreach (FloatingActionButton button in MultiCreateButtons)
				{ 
					button.Visibility = ViewStates.Gone;
				}
			}
			else
			{
				foreach (FloatingActionButton button in MultiCreateButtons)
				{
					button.Visibility = ViewStates.Visible;
				}
			}
		}

		protected override void OnConfigurationChanged(Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			// Other orientation values leave the icons as they were.
			if (newConfig.Orientation == Orientation.Landscape || newConfig.Orientation == Orientation.Portrait)
			{
				SetButtonIconVisibility();
			}
		}
	}
}
