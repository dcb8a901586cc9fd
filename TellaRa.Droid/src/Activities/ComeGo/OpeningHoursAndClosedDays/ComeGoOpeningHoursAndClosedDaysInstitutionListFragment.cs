using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Utils;
using TellaRa.Models.Institutions;
using TellaRa.ServiceManagers;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.ComeGo.GuardianOpeningHoursAndClosedDays;

namespace TellaRa.Droid.Activities.ComeGo.OpeningHoursAndClosedDays
{
    /// <summary>
    /// The institutions whose opening hours and closed days the user may see; picking one opens
    /// its overview in this fragment's place, and back returns to the list.
    /// </summary>
    public class ComeGoOpeningHoursAndClosedDaysInstitutionListFragment : AulaBaseFragment, OpeningHoursAndClosedDaysInstitutionListInterface
    {
        protected override string MainModuleType => "presence";

        private OpeningHoursAndClosedDaysInstitutionListPageViewModel _viewModel;
        private RecyclerView _institutionList;
        private TextView _noAccessText;
        private InstitutionListAdapter _adapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return inflater.Inflate(Resource.Layout.comego_opening_hours_institution_list_fragment, container, false);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            _institutionList = view.FindViewById<RecyclerView>(Resource.Id.opening_hours_institution_list);
            _noAccessText = view.FindViewById<TextView>(Resource.Id.opening_hours_institution_no_access);
            _noAccessText.Text = OpeningHoursAndClosedDaysInstitutionListPageViewModel.OPENING_HOURS_NO_ACCESS;

            _adapter = new InstitutionListAdapter(institution => _viewModel.GoToOpeningHoursAndClosedDaysOverviewPage(institution));
            _institutionList.SetLayoutManager(new LinearLayoutManager(Context));
            _institutionList.SetAdapter(_adapter);

            // The view model starts loading in its constructor, so the list must exist first.
            _viewModel = new OpeningHoursAndClosedDaysInstitutionListPageViewModel(this, new ComeGoServiceManager());
            FilterProfileBarMessagingCenter.Subscribe(this, _ => _viewModel.ProfileBarChanged());
        }

        public override void OnDestroyView()
        {
            FilterProfileBarMessagingCenter.Unsubscribe(this);
            base.OnDestroyView();
        }

        public void UpdateInstitutionList(List<Institution> institutions)
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                _adapter.Institutions = institutions ?? new List<Institution>();
                _adapter.NotifyDataSetChanged();
                _noAccessText.Visibility = _adapter.Institutions.Any() ? ViewStates.Gone : ViewStates.Visible;
            });
        }

        public void GoToOpeningHoursAndClosedDaysOverviewPage(Institution institution)
        {
            ParentFragmentManager.BeginTransaction()
                .Replace(Id, new ComeGoOpeningHoursAndClosedDaysOverviewPageFragment(institution.InstitutionCode))
                .AddToBackStack(null)
                .Commit();
        }

        private class InstitutionListAdapter : RecyclerView.Adapter
        {
            private readonly Action<Institution> _onInstitutionClicked;

            public InstitutionListAdapter(Action<Institution> onInstitutionClicked)
            {
                _onInstitutionClicked = onInstitutionClicked;
            }

            public List<Institution> Institutions { get; set; } = new List<Institution>();

            public override int ItemCount => Institutions.Count;

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = new InstitutionViewHolder(LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.comego_opening_hours_institution_item, parent, false));
                // The holder reads its position when tapped, so a recycled row opens the
                // institution it shows now.
                holder.ItemView.Click += (sender, args) =>
                {
                    var position = holder.BindingAdapterPosition;
                    if (position >= 0 && position < Institutions.Count)
                        _onInstitutionClicked(Institutions[position]);
                };
                return holder;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                ((InstitutionViewHolder)holder).Name.Text = Institutions[position].Name;
            }
        }

        private class InstitutionViewHolder : RecyclerView.ViewHolder
        {
            public InstitutionViewHolder(View itemView) : base(itemView)
            {
                Name = itemView.FindViewById<TextView>(Resource.Id.opening_hours_institution_name);
            }

            public TextView Name { get; }
        }
    }
}
