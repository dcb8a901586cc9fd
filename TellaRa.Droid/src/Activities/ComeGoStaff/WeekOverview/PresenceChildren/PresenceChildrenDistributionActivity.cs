/*
 * Shows how children's presence is spread over time intervals, using a toolbar and a sectioned
 * list. A caller gets an intent from NewIntent, which puts the model in the static ModelStatic.
 * OnCreate takes that model, clears the static, and builds a PresenceChildrenDistributionViewModel
 * with this activity as its view. The view model then drives the screen through this activity's
 * interface methods: loading spinner, header title, list setup and info text. Each of these
 * methods applies its view change through ThreadingUtils.ExecuteOnMainThread.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Models.ComeGo.EmployeeWeekOverview;
using TellaRa.ServiceManagers;
using TellaRa.ViewModels.ComeGo.EmployeeWeekOverview;

namespace TellaRa.Droid.Activities.ComeGoStaff.WeekOverview.PresenceChildren
{
	/// <summary>
	/// The listed configuration changes are handled without recreating the activity, so rotation or
	/// a keyboard change does not run OnCreate again after ModelStatic has been cleared.
	/// </summary>
	[Activity(Theme = "@style/AulaDetailsPageMaterialTheme",
			ConfigurationChanges = ConfigChanges.Keyboard |
						ConfigChanges.KeyboardHidden |
						ConfigChanges.Orientation |
						ConfigChanges.ScreenLayout |
						ConfigChanges.ScreenSize,
			Exported = false)]
	public class PresenceChildrenDistributionActivity : AulaBaseAppCompatActivity, TellaRa.ViewModels.ComeGo.EmployeeWeekOverview.IPresenceChildrenDistributionViewInterface
	{
		private PresenceChildrenDistributionViewModel _viewModel;
		private Toolbar _toolbar;
		private RecyclerView _recyclerViewIntervalList;
		private PresenceChildrenDistributionActivityAdapter _adapterIntervalList;
		private TextView _tvInfoText;
		private RelativeLayout _spinner;
		/// <summary>
		/// Hands the model from NewIntent to OnCreate. It holds one model at a time, so calling
		/// NewIntent twice before the activity is created keeps only the second model.
		/// </summary>
		public static ChildrenPresenceDistributionModel ModelStatic { get; set; }

		/// <summary>
		/// The returned intent carries no extras; the model reaches the new activity only through
		/// ModelStatic.
		/// </summary>
		public static Intent NewIntent(Context context, ChildrenPresenceDistributionModel model)
		{
			var intent = new Intent(context, typeof(PresenceChildrenDistributionActivity));
			ModelStatic = model;

			return intent;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Closes the screen if the activity is created without NewIntent having set ModelStatic first.
			if (ModelStatic == null)
			{
				Finish();
				return;
			}
			_viewModel = new PresenceChildrenDistributionViewModel(ModelStatic.ShowingDate, this, ModelStatic.Dto, new ComeGoServiceManager());
			// Cleared right after use, so any later creation that did not go through NewIntent
			// takes the Finish branch above.
			ModelStatic = null;

			SetContentView(Resource.Layout.ComeGo_StaffWeekOverview_ChildrenPresenceDistributionView);

			_recyclerViewIntervalList = FindViewById<RecyclerView>(Resource.Id.comego_staff_presence_children_distribution_recyclerview);
			_toolbar = FindViewById<Toolbar>(Resource.Id.comego_staff_presence_children_distribution_toolbar);
			_tvInfoText = FindViewById<TextView>(Resource.Id.comego_staff_presence_children_distribution_info);
			_spinner = FindViewById<RelativeLayout>(Resource.Id.comego_staff_presence_children_distribution_loading);

			CreateToolbar();
		}

		private void CreateToolbar()
		{
			_toolbar.SetBackgroundResource(Resource.Color.aula_bottombarblue);
			SetSupportActionBar(_toolbar);
			SupportActionBar.SetDisplayShowTitleEnabled(false);

			var headerBarTitle = _toolbar.FindViewById<TextView>(Resource.Id.toolbarHeaderText);
			headerBarTitle.SetTextColor(Android.Graphics.Color.White);
		}

		/// <summary>
		/// The toolbar's up arrow acts like a system back press, routed through the back-pressed
		/// dispatcher.
		/// </summary>
		public override bool OnSupportNavigateUp()
		{
			base.OnBackPressedDispatcher.OnBackPressed();
			return true;
		}

		public void StartLoading()
		{
			Utils.ThreadingUtils.ExecuteOnMainThread(() =>
			{
				_spinner.Visibility = Android.Views.ViewStates.Visible;
			});
		}

		public void StopLoading()
		{
			Utils.ThreadingUtils.ExecuteOnMainThread(() =>
			{
				_spinner.Visibility = Android.Views.ViewStates.Gone;
			});
		}

		public void SetupHeaderBarText(string headerBarTitle)
		{
			Utils.ThreadingUtils.ExecuteOnMainThread(() =>
			{
				var toolbarHeaderTextLabel = _toolbar.FindViewById<TextView>(Resource.Id.toolbarHeaderText);
				toolbarHeaderTextLabel.Text = headerBarTitle;
			});
		}

		public void InitializeList()
		{
			Utils.ThreadingUtils.ExecuteOnMainThread(() =>
			{
				// The adapter reads IntervalList and OverallList from the view model once, when it
				// is constructed, so this must run after the view model has filled them. Lists the
				// view model assigns later are picked up only if InitializeList runs again.
				_adapterIntervalList = new PresenceChildrenDistributionActivityAdapter(_viewModel);
				var layoutManager = new OutOfBoundCatchingLinearLayoutManager(this);
				_recyclerViewIntervalList.SetAdapter(_adapterIntervalList);
				_recyclerViewIntervalList.SetLayoutManager(layoutManager);
			});
		}

		public void ShowInfoTextOnDisableDistribution(string infoString)
		{
			Utils.ThreadingUtils.ExecuteOnMainThread(() =>
			{
				// This is the only place the info text is shown, and nothing in this activity
				// hides it again.
				_tvInfoText.Visibility = Android.Views.ViewStates.Visible;
				_tvInfoText.Text = infoString;
			});
		}
	}
}
