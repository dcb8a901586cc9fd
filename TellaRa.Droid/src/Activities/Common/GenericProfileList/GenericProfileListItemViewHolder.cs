/*
 * Binds one RecyclerView row, either for a recipient or as a participant totals row. SetData fills
 * or hides the profile image, sets the name and arrow, shows adult and child counts when there are
 * any, and hooks item clicks to the supplied callback. SetTotalCellData instead hides the profile
 * part and shows only the translated total heading with counts. DisableViewHolder greys the name
 * and arrow, and SetDividerVisibility toggles the divider. All views are looked up once in the
 * constructor and reused for each binding.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.DomainService.Calendar;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.ViewModels;
using I18NPortable;
using System;

namespace TellaRa.Droid.Activities.Common.GenericProfileList
{
    public class GenericProfileListItemViewHolder : RecyclerView.ViewHolder
    {
        private readonly AulaImageAbbreviation _imageViewProfile;
        private readonly TextView _textViewProfileName;
        private readonly ImageView _imageViewClickable;
        private RecipientDisplayEntity _recipientDisplayEntity;
        private Action<RecipientDisplayEntity> _clickAction;
        /// <summary>
        /// Fixed at construction; when true the profile image stays hidden on every binding,
        /// whatever image the entity has.
        /// </summary>
        private readonly bool _hideProfilePicture;
        private readonly RelativeLayout _participantsLayout;
        private readonly TextView _totalLabel;
        private readonly TextView _adultsCount;
        private readonly TextView _childrenCount;
        private readonly LinearLayout _profileLayout;
        private readonly View _divider;

        public GenericProfileListItemViewHolder(View view, bool hideProfilePicture = false) : base(view)
        {
            _imageViewProfile = view.FindViewById<AulaImageAbbreviation>(Resource.Id.secondParticipantImageAbbreviation);
            _textViewProfileName = view.FindViewById<TextView>(Resource.Id.profileName);
            _imageViewClickable = view.FindViewById<ImageView>(Resource.Id.groupHomeProfileCellRightArrow);
            _profileLayout = view.FindViewById<LinearLayout>(Resource.Id.profileLayout);
            _participantsLayout = view.FindViewById<RelativeLayout>(Resource.Id.participantsLayout);
            _totalLabel = view.FindViewById<TextView>(Resource.Id.totalLabel);
            _adultsCount = view.FindViewById<TextView>(Resource.Id.adultsNumber);
            _childrenCount = view.FindViewById<TextView>(Resource.Id.childrenNumber);
            _divider = view.FindViewById<View>(Resource.Id.divider);
            _hideProfilePicture = hideProfilePicture;
        }

        internal void SetData(RecipientDisplayEntity recipientDisplayEntity, Action<RecipientDisplayEntity> clickAction = null)
        {
            // Both are kept so OnItemClicked can pass the entity bound most recently to the
            // callback bound with it.
            _recipientDisplayEntity = recipientDisplayEntity;
            _clickAction = clickAction;
            // Set image and color for profile image
            if (_recipientDisplayEntity.ImageViewModel == null || _hideProfilePicture)
                _imageViewProfile.Visibility = ViewStates.Gone;
            else
            {
                _imageViewProfile.Visibility = ViewStates.Visible;
                _imageViewProfile.SetProfileImageOrInitials(_recipientDisplayEntity.ImageViewModel, true);
            }

            // Set name according to entity type
            if (_recipientDisplayEntity.RecipientViewModel is GroupHomeRecipientViewModel)
            {
                // Group home recipients show their DisplayName; other recipients join RegularText
                // and BoldText with a space, e.g. "a" and "b" give "a b".
                _textViewProfileName.Text =
                    ((GroupHomeRecipientViewModel) _recipientDisplayEntity.RecipientViewModel).DisplayName;
            }
            else
            {
                _textViewProfileName.Text = _recipientDisplayEntity.RegularText + " " +
                                            _recipientDisplayEntity.BoldText;
            }

            // Set indication arrow
            _imageViewClickable.Visibility = _recipientDisplayEntity.ShouldShowIndicationArrow
                ? ViewStates.Visible
                : ViewStates.Gone;

            // Make bold texts bold
            _textViewProfileName.BoldSubStrings(_recipientDisplayEntity.BoldText);
            
            // Both counts are null when RecipientViewModel is null.
            var numChildParticipants = _recipientDisplayEntity.RecipientViewModel?.NumberOfChildParticipants;
            var numAdultParticipants = _recipientDisplayEntity.RecipientViewModel?.NumberOfAdultParticipants;
            // Shown when at least one count is known and they are not both zero. Example: adults
            // 0, children null gives true and (false or true), so visible; adults 0, children 0
            // gives hidden; both null gives hidden.
            _participantsLayout.SetVisibility((numAdultParticipants != null ||
                                               numChildParticipants != null) && (numAdultParticipants != 0 || numChildParticipants != 0));

            if (_participantsLayout.IsVisible())
            {
                _totalLabel.SetVisibility(false);
                // With counts shown, the name becomes ResultText when that is non-null, otherwise
                // the name set above stays.
                _textViewProfileName.Text = _recipientDisplayEntity.RecipientViewModel?.ResultText ?? _textViewProfileName.Text;
                SetAdultAndChildrenLabels(numAdultParticipants, numChildParticipants);
            }

            if (clickAction != null)
            {

                // Removing before adding keeps a single subscription when the same holder is bound
                // again.
                ItemView.Click -= OnItemClicked;
                ItemView.Click += OnItemClicked;
            }
        }

        /// <summary>
        /// Leaves the labels untouched when both counts are null. Otherwise each label is the count
        /// followed by the word from EventDetailsDomainService; a null count prints as empty, so
        /// adults 3 and children null give "3 " plus the adult word, and a children label starting
        /// with a space.
        /// </summary>
        private void SetAdultAndChildrenLabels(int? adults, int? children)
        {
            if (!adults.HasValue && !children.HasValue)
            {
                return;
            }

            var adultLabel = EventDetailsDomainService.GetAdultsString(adults);
            var childrenLabel = EventDetailsDomainService.GetChildrenString(children);

            _adultsCount.Text = $"{adults} {adultLabel}";
            _childrenCount.Text = $"{children} {childrenLabel}";

            // The whole text of each label is bolded, number and word together.
            _adultsCount.BoldSubStrings(_adultsCount.Text);
            _childrenCount.BoldSubStrings(_childrenCount.Text);
        }
        private void OnItemClicked(object sender, EventArgs e)
        {
            _clickAction.Invoke(_recipientDisplayEntity);
        }

        /// <summary>
        /// Turns the row into a totals row: the profile part is hidden, the total heading and
        /// counts are shown, whatever SetData set before.
        /// </summary>
        public void SetTotalCellData(int? adults, int? children)
        {
            _profileLayout.SetVisibility(false);
            _totalLabel.SetVisibility(true);
            _participantsLayout.SetVisibility(true);
            _totalLabel.Text = "CALENDAR_TOTAL_PARTICIPANTS".Translate();
            SetAdultAndChildrenLabels(adults,children);
        }

        public void DisableViewHolder()
        {
            _textViewProfileName.SetTextColor(Color.Gray);
            _imageViewClickable.SetColorFilter(Color.Gray);
        }

        public void SetDividerVisibility(bool visible)
        {
            _divider.SetVisibility(visible);
        }
    }
}
