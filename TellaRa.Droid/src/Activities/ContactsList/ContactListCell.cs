/*
 * Holds the views of one contact list cell in two forms. The placeholder reuses the name label for
 * a message and hides the profile image. The normal row shows a contact's name, extra info and
 * picture or initials. The adapter builds both from the same cell layout, and binds the
 * placeholder with a text and a normal row with a ContactListSimpleItemViewModel.
 */
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ContactList;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Views.AulaImageAbbreviation;

namespace TellaRa.Droid.Activities.ContactsList
{
    public class ContactItemEmptyViewHolder : RecyclerView.ViewHolder
    {
        public TextView NoItemLabel;
        private AulaImageAbbreviation _image;

        public ContactItemEmptyViewHolder(View view) : base(view)
        {
            NoItemLabel = view.FindViewById<TextView>(Resource.Id.ProfileNameLabel);
            _image = view.FindViewById<AulaImageAbbreviation>(Resource.Id.ProfileImageImageView);
            _image.Visibility = ViewStates.Gone;
        }

        public void BindData(string text)
        {
            NoItemLabel.Text = text;
        }
    }

    public class ContactItemViewHolder : RecyclerView.ViewHolder
    {
        public View CellView;
        public TextView ProfileNameLabel;
        public TextView ProfileBirthdayLabel;
        private AulaImageAbbreviation _image;
        /// <summary>
        /// This is set on each BindData call, and the adapter's click handling reads it to decide
        /// what a tap does.
        /// </summary>
        public ContactListSimpleItemViewModel ViewModel;

        public ContactItemViewHolder(View view) : base(view)
        {
            CellView = view;
            ProfileNameLabel = view.FindViewById<TextView>(Resource.Id.ProfileNameLabel);
            ProfileBirthdayLabel = view.FindViewById<TextView>(Resource.Id.ProfileBirthdayLabel);
            _image = view.FindViewById<AulaImageAbbreviation>(Resource.Id.ProfileImageImageView);
        }

        public void BindData(ContactListSimpleItemViewModel viewModel)
        {
            ViewModel = viewModel;
            
            ProfileNameLabel.Text = viewModel.Text;
            ProfileBirthdayLabel.Text = viewModel.AdditionalInfo;
            // The extra info stays hidden for contacts whose info may not be shown.
            ProfileBirthdayLabel.SetVisibility(viewModel.AllowToShowInfo);
            
            _image.SetProfileImageOrInitials(viewModel.ProfileViewModel.GetProfileImageViewModel(), true);
        }
    }
}
