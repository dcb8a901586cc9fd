/*
 * Hosts one planning sub-page, chosen by the ComeGoTabEnum passed as Data, under a purple toolbar.
 * The toolbar title comes from the fragment when it implements IHasTitle. OnCreate creates the
 * fragment before building the toolbar, because the title is read from it, and then places the
 * fragment into fragment_container. Back presses go through a registered callback that removes
 * itself and dispatches the press again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGo.AbsenceTab;
using TellaRa.Droid.Activities.ComeGo.OpeningHoursAndClosedDays;
using TellaRa.Droid.Activities.ComeGo.ResponsiblePickup;
using TellaRa.Droid.Activities.ComeGo.TimesTab;
using TellaRa.Droid.Interface;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.BackButtonPressedHandler;
using TellaRa.Enums;
using TellaRa.Enums.ComeGo;
using TellaRa.Interfaces;
using TellaRa.Models.Messages;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.ViewModels;
using I18NPortable;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.ComeGo
{
	[Android.App.Activity(
		ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout,
		WindowSoftInputMode = SoftInput.AdjustResize | SoftInput.StateHidden,
		Theme = "@style/AulaDetailsPageMaterialTheme",
		Exported = false)]
	public class PlanningSubPageContainerActivity : AulaBaseAppCompatActivity<ComeGoTabEnum>
	{
		Toolbar _toolbar;
		TextView _toolbarTitle;
		FrameLayout _containerView;
		Fragment _hostedFragment;
		BackButtonPressedHandler _backHandler;

		protected override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (State(savedInstanceState) == DeviceUtils.AppState.IsDestroyed)
			{
				return;
			}

			SetContentView(Resource.Layout.activity_parents_comegoabsencesubpage);
			
			_backHandler = new BackButtonPressedHandler(OnBackButtonPressed);
			OnBackPressedDispatcher.AddCallback(_backHandler);
			
			// This must precede CreateToolbar, which reads the title from _hostedFragment.
			_hostedFragment = GetHostedFragment();
			CreateToolbar();
			if (_hostedFragment is not null)
			{
				SupportFragmentManager
					.BeginTransaction()
					.Replace(Resource.Id.fragment_container, _hostedFragment)
					.Commit();
			}
		}

		private Fragment GetHostedFragment()
		{
			// Each page value maps to a new fragment. The opening-hours overview is built for the
			// InstitutionCode of the first institution among the selected children's institutions.
			return Data switch
			{
				ComeGoTabEnum.AbsenceTab => new VacationRequestPageFragment(),
				ComeGoTabEnum.TimeTab => new ComeGoTimesTabFragment(),
				ComeGoTabEnum.PickupResponsible => new ComeGoPickupFragment(),
				ComeGoTabEnum.OpeningHoursAndClosedDaysInstitutionListPage =>
					new ComeGoOpeningHoursAndClosedDaysInstitutionListFragment(),
				ComeGoTabEnum.OpeningHoursAndClosedDays =>
					new ComeGoOpeningHoursAndClosedDaysOverviewPageFragment(
						ProfileManager.Instance.GetInstitutionsFromSelectedChildren().FirstOrDefault()
							.InstitutionCode)
			};
		}

		protected override void OnDestroy()
		{
			// This also removes the callback when the activity is destroyed without a back press.
			_backHandler?.Remove();
			base.OnDestroy();
		}
		
		void CreateToolbar()
		{
			_toolbar = FindViewById<Toolbar>(Resource.Id.activity_aula_submodulepage);
			_toolbar.SetBackgroundResource(Resource.Color.app_purple_background_light);
			SetSupportActionBar(_toolbar);
			SupportActionBar.SetDisplayShowTitleEnabled(false);

			_toolbarTitle = _toolbar.FindViewById<TextView>(Resource.Id.subpage_toolbar_text);
			_toolbarTitle.SetTextColor(ColorUtils.GetColor(this, Android.Resource.Color.White));
			// The title is null when the hosted fragment does not implement IHasTitle.
			TextViewExtension.SetTextWithContentDescription(_toolbarTitle, (_hostedFragment as IHasTitle)?.Title);
		}
		
		/// <summary>
		/// Removing the callback before OnBackPressed stops the same handler from catching the
		/// re-dispatched press, so the dispatcher moves on to the next callback or the activity's
		/// default back handling.
		/// </summary>
		private void OnBackButtonPressed()
		{
			_backHandler?.Remove();
			OnBackPressedDispatcher.OnBackPressed();
		}
	}
}
