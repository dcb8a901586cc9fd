/*
 * Presents the planning menu of the presence module as five text entries. Each entry has a tinted
 * start icon and a trailing chevron, and opens PlanningSubPageContainerActivity on one
 * ComeGoTabEnum page. Which entries are visible comes from ParentsPlanningPageViewModel, which is
 * fetched on every resume and again whenever the profile filter bar sends a message. Click
 * handlers and the profile subscription are attached in OnViewCreated and detached in
 * OnDestroyView, so they are bound only while the fragment's view exists. FetchAndBindData shows
 * the progress indicator around each fetch and hides it in a finally block, even when the fetch
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo;
using CommonServiceLocator;
using Microsoft.Maui.ApplicationModel;
using Environment = System.Environment;

namespace TellaRa.Droid.Activities.ComeGo
{
	public class PlanningPageFragment : AulaBaseFragment, IProgressBar
	{
		protected override string MainModuleType => "presence";

		private TextView _vacationRegistrationTextView;
		private TextView _pickUpAndArrivalTimesTextView;
		private TextView _pickUpResponsibleTextView;
		private TextView _openingHoursAndClosedDaysTextView;
		private TextView _openingHoursAndClosedDaysInstitutionPageTextView;
		private RelativeLayout _progressIndicator;


		/// <summary>
		/// Resolved once, when the fragment is constructed, and reused by every later fetch and
		/// bind.
		/// </summary>
		private ParentsPlanningPageViewModel PageViewModel =
			ServiceLocator.Current.GetInstance<ParentsPlanningPageViewModel>();

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			return inflater.Inflate(
				Resource.Layout.activity_parents_planning,
				container,
				attachToRoot: false);
		}

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			// InitViews must run first, because the text, style and handler steps all dereference
			// the TextView fields it assigns.
			InitViews(view);
			SetupStaticText();
			SetStyle();
			AttachEventHandlers();
		}

		private void SetStyle()
		{
			// Each entry is paired with its start icon; both opening-hours entries use the same
			// clock icon.
			var views = new List<(TextView, int)>
			{
				(_vacationRegistrationTextView, Resource.Drawable.ic_creation),
				(_pickUpAndArrivalTimesTextView, Resource.Drawable.ic_come_and_go_time),
				(_pickUpResponsibleTextView, Resource.Drawable.ic_adult_activity),
				(_openingHoursAndClosedDaysTextView, Resource.Drawable.ic_clock),
				(_openingHoursAndClosedDaysInstitutionPageTextView, Resource.Drawable.ic_clock)
			};

			views.ForEach(tuple =>
			{
				var (textView, resourceId) = tuple;
				var drawable = Context.GetDrawable(resourceId);
				SetStyleOnNavigationItem(textView, drawable);
			});
		}

		public override void OnDestroyView()
		{
			// Detaching before the base call removes the click handlers and the profile-bar
			// subscription, so a later profile message does not bind data to views of a destroyed
			// layout.
			DetachEventHandlers();
			base.OnDestroyView();
		}

		public override async void OnResume()
		{
			base.OnResume();
			// OnResume is async void, so an exception that is not caught here would escape to the
			// main thread; the catch confines a failed fetch to this screen.
			try
			{
				await FetchAndBindData();
			}
			catch (Exception)
			{
				// The entries keep their current visibility until the next resume or profile change.
			}
		}

		private async Task FetchAndBindData()
		{
			try
			{
				StartProgressBar();
				await PageViewModel.FetchData();
				BindData();
			}
			finally
			{
				StopProgressBar();
			}
		}

		private void BindData()
		{
			// Each entry's visibility mirrors one ShouldShow flag from the freshly fetched view
			// model, so entries can appear or vanish after a profile change.
			_vacationRegistrationTextView.SetVisibility(PageViewModel.ShouldShowVacationRegistration);
			_pickUpAndArrivalTimesTextView.SetVisibility(PageViewModel.ShouldShowPickUpAndArrivalTime);
			_pickUpResponsibleTextView.SetVisibility(PageViewModel.ShouldShowPickUpResponsible);
			_openingHoursAndClosedDaysTextView.SetVisibility(PageViewModel.ShouldShowOpeningHoursAndClosedDays);
			_openingHoursAndClosedDaysInstitutionPageTextView.SetVisibility(
				PageViewModel.ShouldShowOpeningHoursAndClosedDaysInstitutionPage);
		}

		private void DetachEventHandlers()
		{
			FilterProfileBarMessagingCenter.Unsubscribe(this);
			_vacationRegistrationTextView.Click -= OnNavigateToVacationRegistrationClick;
			_pickUpAndArrivalTimesTextView.Click -= OnNavigateToPickUpAndArrivalTimesClick;
			_pickUpResponsibleTextView.Click -= OnNavigateToPickUpResponsibleClick;
			_openingHoursAndClosedDaysTextView.Click -= OnNavigateToOpeningHoursAndClosedDaysClick;
			_openingHoursAndClosedDaysInstitutionPageTextView.Click -=
				OnNavigateToOpeningHoursAndClosedDaysInstitutionPageClick;
		}

		private void AttachEventHandlers()
		{
			// The subscription is keyed by this fragment, which matches the Unsubscribe(this) call
			// in DetachEventHandlers.
			FilterProfileBarMessagingCenter.Subscribe<object>(this, OnProfileBarChanged);
			_vacationRegistrationTextView.Click += OnNavigateToVacationRegistrationClick;
			_pickUpAndArrivalTimesTextView.Click += OnNavigateToPickUpAndArrivalTimesClick;
			_pickUpResponsibleTextView.Click += OnNavigateToPickUpResponsibleClick;
			_openingHoursAndClosedDaysTextView.Click += OnNavigateToOpeningHoursAndClosedDaysClick;
			_openingHoursAndClosedDaysInstitutionPageTextView.Click +=
				OnNavigateToOpeningHoursAndClosedDaysInstitutionPageClick;
		}

		private async void OnProfileBarChanged(object obj)
		{
			await FetchAndBindData();
		}

		private void OnNavigateToOpeningHoursAndClosedDaysInstitutionPageClick(object sender, EventArgs e)
		{
			NavigateToSubPageHandler(ComeGoTabEnum.OpeningHoursAndClosedDaysInstitutionListPage);
		}

		private void OnNavigateToOpeningHoursAndClosedDaysClick(object sender, EventArgs e)
		{
			NavigateToSubPageHandler(ComeGoTabEnum.OpeningHoursAndClosedDays);
		}

		private void OnNavigateToPickUpResponsibleClick(object sender, EventArgs e)
		{
			NavigateToSubPageHandler(ComeGoTabEnum.PickupResponsible);
		}

		private void OnNavigateToPickUpAndArrivalTimesClick(object sender, EventArgs e)
		{
			NavigateToSubPageHandler(ComeGoTabEnum.TimeTab);
		}

		private void OnNavigateToVacationRegistrationClick(object sender, EventArgs e)
		{
			NavigateToSubPageHandler(ComeGoTabEnum.AbsenceTab);
		}

		private void NavigateToSubPageHandler(ComeGoTabEnum page)
		{
			// The chosen page travels as the activity's Data, which
			// PlanningSubPageContainerActivity maps to the fragment it hosts.
			var intent = AulaBaseAppCompatActivity<ComeGoTabEnum>.NewIntent<PlanningSubPageContainerActivity>(Context, page);
			StartActivity(intent);
		}

		private void InitViews(View view)
		{
			_vacationRegistrationTextView = view.FindViewById<TextView>(Resource.Id.acitivity_parents_calendar_vacation_registration);
			
			_pickUpAndArrivalTimesTextView = view.FindViewById<TextView>(Resource.Id.parents_calendar_pick_up_and_arrival_times);
			
			_pickUpResponsibleTextView = view.FindViewById<TextView>(Resource.Id.parents_calendar_pick_up_responsible);
			
			_openingHoursAndClosedDaysTextView = view.FindViewById<TextView>(Resource.Id.parents_calendar_pick_opening_hours_and_closed_days_for_institution);

			_openingHoursAndClosedDaysInstitutionPageTextView =
				view.FindViewById<TextView>(Resource.Id
					.parents_calendar_weekly_overview_opening_hours_and_closed_days_for_institution);
			_progressIndicator = view.FindViewById<RelativeLayout>(Resource.Id.rl_ProgressIndicator);
		}

		private void SetupStaticText()
		{
			_vacationRegistrationTextView.Text = ParentsPlanningPageViewModel.TEXT_VACATION_REQUEST_TAB_NAME;
			_pickUpAndArrivalTimesTextView.Text = ParentsPlanningPageViewModel.TEXT_TIMES_TAB_NAME;
			_pickUpResponsibleTextView.Text = ParentsPlanningPageViewModel.TEXT_PICK_UP_TAB_NAME;
			// Both opening-hours entries get the same label; they differ only in the page they
			// open, OpeningHoursAndClosedDays or OpeningHoursAndClosedDaysInstitutionListPage.
			_openingHoursAndClosedDaysTextView.Text =
				_openingHoursAndClosedDaysInstitutionPageTextView.Text =
					ParentsPlanningPageViewModel.TEXT_OPENING_HOURS_AND_CLOSED_DAYS_TAB_NAME;
		}

		/// <summary>
		/// The start icon is resized to targetWidthInDp by targetHeightInDp (24 by 24 by default),
		/// padded by paddingBetweenTextAndDrawable and tinted purple. The chevron is resized to 10
		/// by 10 and tinted the same way. They fill the left and right compound drawable slots.
		/// </summary>
		public void SetStyleOnNavigationItem(TextView textView, Drawable drawable, int targetWidthInDp = 24,
			int targetHeightInDp = 24, int paddingBetweenTextAndDrawable = 4)
		{
			var startDrawable = drawable
				.ResizeDrawable(Context, targetWidthInDp, targetHeightInDp)
				.SetPadding(Context, 0, 0, paddingBetweenTextAndDrawable, 0)
				.WithTintColor(Resource.Color.app_purple_background_light, null);
			// The null-conditional means a missing chevron drawable leaves the right slot empty
			// instead of throwing.
			var arrowDrawable = Context.GetDrawable(Resource.Drawable.ic_chevron_right)
				?.ResizeDrawable(Context, 10, 10)
				.WithTintColor(Resource.Color.app_purple_background_light, null);
			textView.SetCompoundDrawablesWithIntrinsicBounds(startDrawable, null, arrowDrawable, null);
		}

		public void StartProgressBar()
		{
			// Posting to the main thread lets fetch code call this from any thread; the null check
			// covers calls made before InitViews has run.
			MainThread.BeginInvokeOnMainThread(() =>
			{
				_progressIndicator?.SetVisibility(true);
			});
		}

		public void StopProgressBar()
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				_progressIndicator?.SetVisibility(false);
			});
		}
	}
}
