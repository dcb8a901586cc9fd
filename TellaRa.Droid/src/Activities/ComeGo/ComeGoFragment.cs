/*
 * Hosts the guardian come-and-go overview as a child fragment of the presence module page. The
 * child is created once in OnCreate and placed into fragment_content each time the view is
 * created. Returning from the PIN screen asks that same child to refresh its data.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.ComeGo.Overview;
using TellaRa.Droid.Activities.ComeGo.TimesTab;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Interface;
using TellaRa.Droid.Utils;
using TellaRa.Enums;
using TellaRa.Enums.ComeGo;
using TellaRa.Models.Common;
using TellaRa.Services.Singleton;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels;
using TellaRa.ViewModels.ComeGo;
using I18NPortable;
using Plugin.Fingerprint.Abstractions;

namespace TellaRa.Droid.Activities.ComeGo
{
	public class ComeGoFragment : AulaBaseFragment, ICameBackFromPinScreenFragment
	{
		public ComeGoGuardianOverviewFragment GuardianOverviewFragment;

		protected override string MainModuleType => "presence";

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Created in OnCreate rather than OnViewCreated, so one instance is reused across view
			// recreation and is the one OnCameBackFromPinScreenFragment notifies.
			GuardianOverviewFragment = new ComeGoGuardianOverviewFragment();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) =>
			inflater.Inflate(
				Resource.Layout.activity_parents_come_go,
				container,
				attachToRoot: false);

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
			// The child fragment manager ties the overview's lifecycle to this fragment, and
			// Replace swaps out any fragment already in fragment_content.
			ChildFragmentManager
				.BeginTransaction()
				.Replace(Resource.Id.fragment_content, GuardianOverviewFragment)
				.Commit();
		}

		public void OnCameBackFromPinScreenFragment() => GuardianOverviewFragment.NotifyDataSetChanged();
	}
}
