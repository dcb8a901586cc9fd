/*
 * Fills the consent list. Row 0 is an introduction text, and each later row shows one institution
 * profile's consents, so row n reads profile n−1 from the shared ConsentViewModel. Every bind
 * reads the view model's EditMode flag: edit mode shows "all on" and "all off" radio buttons,
 * while view mode hides them. The per-consent lines inside a row are rebuilt on each bind through
 * SingleConsentListHandler. The all-on and all-off clicks change the view model, refresh which
 * consents are shown, and rebind the list.
 */
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using TellaRa.ViewModels.Consent;
using TellaRa.Droid.Activities.UserProfile.Consents.ViewHolders;
using System.Linq;
using Android.Content.Res;
using TellaRa.ViewModels;
using Android.App;

namespace TellaRa.Droid.Activities.UserProfile.Consents
{
    public class ConsentListAdapter : BaseAdapter<SingleInstitutionProfileConsentViewModel>
    {

        private ConsentViewModel _consentsVM;
        private List<ImageViewModel> _imageViewModelList;
        /// <summary>
        /// Controls only whether the title in the row-0 introduction is visible.
        /// </summary>
        private bool _onboarding;
        public Activity Parent;

        public ConsentListAdapter(ConsentViewModel instProfConsents, Activity parent, bool onboarding = false)
        {
            _consentsVM = instProfConsents;
            Parent = parent;
            // Profile images are read by the same index as InstitutionProfileConsents, so both
            // lists are taken in the same order.
            _imageViewModelList = _consentsVM.GetImageViewModels();
            _onboarding = onboarding;
        }

        public override SingleInstitutionProfileConsentViewModel this[int position]
        {
            get { return _consentsVM.InstitutionProfileConsents[position]; }
        }

        public override int Count
        {
            get
            {
                if (_consentsVM.InstitutionProfileConsents != null)
                {
                    // One extra row for the introduction at position 0, e.g. 3 profiles give Count
                    // 4. A null consent list gives 0 rows.
                    return _consentsVM.InstitutionProfileConsents.Count + 1;
                }

                return 0;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Position 0 always inflates a fresh introduction view. Other positions are shifted down
        /// by one to index the profiles, so position 2 shows profile 1.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (position == 0)
            {
                convertView = LayoutInflater.From(parent.Context)
                    .Inflate(Resource.Layout.consent_onboarding_list_entry, parent, false);

                var viewHolder = new OnboardingTextsViewHolder(convertView);
                Utils.Utils.SetVisibility(viewHolder._consentTitle, _onboarding);

                convertView.Tag = viewHolder;

                return convertView;
            }
            else
            {
                position--;
            }

            // A profile with no shown consent response gets an untagged empty layout. When
            // recycled, that view fails the ConsentListViewHolder check below and is replaced by a
            // newly inflated row.
            if (_consentsVM.InstitutionProfileConsents[position].ConsentResponsesViewModel.Any(z => z.IsShown.GetValueOrDefault()) == false)
            {
                return LayoutInflater.From(parent.Context).Inflate(Resource.Layout.empty_layout,
                    parent, false);

            }
            var returnedConvertView = convertView;

            // The radio-button click handlers are attached only when a row view is first inflated,
            // so a recycled row never gets a second subscription.
            if (convertView == null ||
                !(convertView.Tag is ConsentListViewHolder))
            {
                var view =
                    LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_consent_institution_profile,
                        parent, false);
                view.Tag = new ConsentListViewHolder(view);

                ((ConsentListViewHolder)view.Tag).AllOnOffTextTextView.ContentDescription = $"{ConsentViewModel.ACCESS_ALL_BUTTON_TEXT} {_consentsVM.InstitutionProfileConsents[position].InstitutionProfile.FirstName}";

                ((ConsentListViewHolder)view.Tag).AllOffRadioBtn.Click += RbAllOff_Click;
                ((ConsentListViewHolder)view.Tag).AllOnRadioBtn.Click += RbAllOn_Click;

                returnedConvertView = view;
            }

            returnedConvertView.Tag = UpdateViewItem(position,
                (ConsentListViewHolder)returnedConvertView.Tag, returnedConvertView, parent);

            return returnedConvertView;
        }

        /// <summary>
        /// Writes the institution name, first name and image into the holder, then applies edit or
        /// view styling. The radio buttons get their checked state and position Tag only in edit
        /// mode, which is the only mode where they are visible to click.
        /// </summary>
        private ConsentListViewHolder UpdateViewItem(int position, ConsentListViewHolder instProfItem, View view, ViewGroup parent)
        {
            instProfItem.InstProfTitleTextView.Text = _consentsVM.InstitutionProfileConsents[position].InstitutionProfile.Institution.InstitutionName;
            instProfItem.InstProfNameTextView.Text = _consentsVM.InstitutionProfileConsents[position].InstitutionProfile.FirstName;

            SetImage(position, instProfItem);

            if (_consentsVM.EditMode)
            {
                instProfItem.AllOnRadioBtn.Visibility = ViewStates.Visible;
                instProfItem.AllOffRadioBtn.Visibility = ViewStates.Visible;
                instProfItem.AllOnOffTextTextView.Visibility = ViewStates.Visible;
                instProfItem.AllOffTextView.Visibility = ViewStates.Visible;
                instProfItem.AllOnTextView.Visibility = ViewStates.Visible;
                instProfItem.AllOnOffTextTextView.Text = ConsentViewModel.TEXT_ALL;
                instProfItem.AllOffTextView.Text = ConsentViewModel.TEXT_CONSENT_OFF;
                instProfItem.AllOnTextView.Text = ConsentViewModel.TEXT_CONSENT_ON;

                instProfItem.AllOffRadioBtn.Checked = _consentsVM.InstitutionProfileConsents[position].IsAllOff;
                instProfItem.AllOnRadioBtn.Checked = _consentsVM.InstitutionProfileConsents[position].IsAllOn;
                // The click handlers read this Tag back as the profile index, so it must be reset
                // on every bind of a recycled row.
                instProfItem.AllOffRadioBtn.Tag = position;
                instProfItem.AllOnRadioBtn.Tag = position;
                instProfItem.InstProfTitleTextView.SetBackgroundColor(Parent.Resources.GetColor(Resource.Color.baseColor, Parent.Theme));
                instProfItem.InstProfTitleTextView.SetTextColor(Parent.Resources.GetColor(Resource.Color.textLight, Parent.Theme));

                instProfItem.AllOffRadioBtn.ContentDescription = instProfItem.AllOnOffTextTextView.Text;
                instProfItem.AllOnRadioBtn.ContentDescription = instProfItem.AllOnOffTextTextView.Text;
            }
            else
            {

                instProfItem.AllOnRadioBtn.Visibility = ViewStates.Gone;
                instProfItem.AllOffRadioBtn.Visibility = ViewStates.Gone;
                instProfItem.AllOnOffTextTextView.Visibility = ViewStates.Gone;
                instProfItem.AllOffTextView.Visibility = ViewStates.Gone;
                instProfItem.AllOnTextView.Visibility = ViewStates.Gone;
                instProfItem.InstProfTitleTextView.SetBackgroundColor(Parent.Resources.GetColor(Resource.Color.textLightGrayAlt, Parent.Theme));
                instProfItem.InstProfTitleTextView.SetTextColor(Parent.Resources.GetColor(Resource.Color.baseColor, Parent.Theme));
            }

            // Clears the consent lines left from the previous bind before adding the current
            // profile's lines, so a recycled row does not accumulate them.
            instProfItem.SingleConsentsLinearLayout.RemoveAllViewsInLayout();
            instProfItem.SingleConsentsLinearLayout =
                PopulateSingleConsentLinearView(position, instProfItem.SingleConsentsLinearLayout, parent);

            return instProfItem;
        }

        private void SetImage(int position, ConsentListViewHolder instProfItem)
        {
            instProfItem.InstProfImageImageView.SetProfileImageOrInitials(_imageViewModelList[position], true);
        }

        /// <summary>
        /// Adds one view from SingleConsentListHandler per consent response of the profile, passing
        /// the running index i (0, 1, 2, …) instead of the loop variable.
        /// </summary>
        private LinearLayout PopulateSingleConsentLinearView(int position, LinearLayout linearLayout, ViewGroup parent)
        {
            var singleConsentListHandler = new SingleConsentListHandler(_consentsVM, position, this);
            var i = 0;

            foreach (var consent in _consentsVM.InstitutionProfileConsents[position].ConsentResponsesViewModel)
            {
                linearLayout.AddView(singleConsentListHandler.GetView(i++, linearLayout, parent));
            }

            return linearLayout;
        }

        /// <summary>
        /// Marks every consent of the clicked profile as off, updates which consents are shown, and
        /// rebinds all rows.
        /// </summary>
        private void RbAllOff_Click(object sender, System.EventArgs e)
        {
            var singleConsent = _consentsVM.InstitutionProfileConsents[(int)((View)sender).Tag];
            singleConsent.IsAllOff = true;
            _consentsVM.UpdateShownConsents();
            NotifyDataSetChanged();
        }

        private void RbAllOn_Click(object sender, System.EventArgs e)
        {
            var singleConsent = _consentsVM.InstitutionProfileConsents[(int)((View)sender).Tag];
            singleConsent.IsAllOn = true;
            _consentsVM.UpdateShownConsents();
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Returns true when at least one consent response in any profile has a
        /// NewConsentResponseAnswer set. For example, profiles [all unset, one set] yield the
        /// per-profile flags [true, false], so the result is true. An empty profile list gives
        /// false.
        /// </summary>
        public bool HasConsentsBeenChanged()
        {
            bool hasBeenChanged = false;
            List<bool> changedList = new List<bool>();
            foreach (var institutionProfileConsent in _consentsVM.InstitutionProfileConsents)
            {

                hasBeenChanged = institutionProfileConsent.ConsentResponsesViewModel.All(x => x.NewConsentResponseAnswer.HasValue == false);
                changedList.Add(hasBeenChanged);
            }

            return changedList.Any(x => x == false);
        }

    }
}
