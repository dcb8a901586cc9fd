using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Views.AulaImageAbbreviation;

namespace TellaRa.Droid.Activities.UserProfile
{
    /// <summary>
    /// One cell of the profile grid: a child's or institution's picture, its name and a check mark
    /// for the selected ones. Id holds the profile id of the bound entity, so a tap can find it
    /// again.
    /// </summary>
    public class ProfileRelationsCellViewHolder : RecyclerView.ViewHolder
    {
        public ProfileRelationsCellViewHolder(View itemView) : base(itemView)
        {
            EntityImage = itemView.FindViewById<AulaImageAbbreviation>(Resource.Id.profileImage);
            Text = itemView.FindViewById<TextView>(Resource.Id.tvName);
            CheckMark = itemView.FindViewById<ImageView>(Resource.Id.iv_check);
        }

        public long? Id { get; set; }
        public AulaImageAbbreviation EntityImage { get; }
        public TextView Text { get; }
        public ImageView CheckMark { get; }

        public void SetAccessibility(string description)
        {
            ItemView.ContentDescription = description;
        }
    }
}
