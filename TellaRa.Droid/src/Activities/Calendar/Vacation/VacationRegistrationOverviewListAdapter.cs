/*
 * Lists vacation registrations and forwards a row tap to OnVacationClicked with the registration
 * id.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using TellaRa.DTOs.Calendar.Vacation;

namespace TellaRa.Droid.Activities.Calendar.Vacation
{
    public class VacationRegistrationOverviewListAdapter : RecyclerView.Adapter
    {
        public List<VacationOverviewListItemResultDto> Data = new List<VacationOverviewListItemResultDto>();
        public Action<long> OnVacationClicked;

        public override int ItemCount => Data.Count;

        private void OnClick(long id)
        {
            OnVacationClicked?.Invoke(id);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as VacationRegistrationItemViewHolder;

            var item = Data[position];
            // The label joins the title and the institution in parentheses; for example Title
            // "Summer" and InstitutionName "North School" give "Summer (North School)".
            viewHolder.SetData(item.Title + " (" + item.InstitutionName + ")" , item.Id);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.vacation_regist_overview_item, parent, false);
            // Each holder calls the adapter's OnClick, which reads OnVacationClicked at tap time,
            // so the callback can be assigned after rows exist.
            return new VacationRegistrationItemViewHolder(itemView) { OnClick = OnClick };
        }
    }
}
