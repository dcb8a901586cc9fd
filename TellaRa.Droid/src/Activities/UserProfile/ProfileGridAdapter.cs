/*
 * Renders a grid of either child profiles or institution profiles from the main activity's
 * ProfileBarViewModel, with the mode fixed at construction. Each cell shows the entity's name,
 * image or initials, and accessibility text, plus a check mark and a dimmed image when the entity
 * is unselected. Tapping a cell finds the matching entity by the holder's Id and lets CheckEntity
 * decide whether the change is accepted. When it is, the adapter redraws that cell, tells the
 * hosting MainActivity or MoreMenuActivity, and rebinds every cell. Counts and bindings read the
 * shared view model live on every call.
 */
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.Activities.Menu;
using TellaRa.Droid.Utils;
using TellaRa.Models.Institutions;
using TellaRa.Services;
using TellaRa.Utils;
using TellaRa.ViewModels;
using TellaRa.ViewModels.FilteringProfiles;
using System;
using System.Linq;

namespace TellaRa.Droid.Activities.UserProfile
{
    public class ProfileGridAdapter : RecyclerView.Adapter
    {
        private readonly Activity _activity;

        /// <summary>
        /// True lists children; false lists institutions, the inverse of the constructor's
        /// institutionMode flag.
        /// </summary>
        private readonly bool _childMode;

        /// <summary>
        /// Fixed width applied to every inflated cell.
        /// </summary>
        private readonly int _singleItemWidth;

        #region Constructors

        public ProfileGridAdapter(Activity activity, bool institutionMode, int singleItemWidth)
        {
            _activity = activity;
            _childMode = !institutionMode;
            _singleItemWidth = singleItemWidth;
        }

        #endregion

        public override int ItemCount => _childMode
            ? MainActivity.ViewModel.ProfileBarViewModel.Children.Count
            : MainActivity.ViewModel.ProfileBarViewModel.Institutions.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Holders of any other type are left unbound.
            if (holder is not ProfileRelationsCellViewHolder vh) return;

            var vm = MainActivity.ViewModel.ProfileBarViewModel;

            if (_childMode)
            {
                var childEntity = vm.Children[position];
                vh.Id = childEntity.ProfileId;
                vh.Text.Text = childEntity.FullName;
                vh.SetAccessibility(childEntity.FullName.AddSelectedAccessibilityLabel(childEntity.Selected));
                // The image comes from the first item in the entity's Children, so that collection
                // must hold at least one item, since First throws on an empty sequence.
                var img = new ImageViewModel(childEntity.Children.First()) { InitialColorType = ImageViewModel.InitialColorTypeEnum.MediumBaseBackground };
                vh.EntityImage.SetProfileImageOrInitials(img, false);
                SetCheckMark(vh, childEntity);
            }
            else
            {
                var institutionEntity = vm.Institutions[position];
                vh.Id = institutionEntity.InstitutionProfileId;
                vh.Text.Text = institutionEntity.Name;
                vh.SetAccessibility(institutionEntity.Name.AddSelectedAccessibilityLabel(institutionEntity.Selected));
                var img = new ImageViewModel(institutionEntity) { InitialColorType = ImageViewModel.InitialColorTypeEnum.MediumBaseBackground };
                vh.EntityImage.SetProfileImageOrInitials(img, false);
                SetCheckMark(vh, institutionEntity);
            }
        }

        private void SetCheckMark(ProfileRelationsCellViewHolder vh, IFilteringProfileEntity entity)
        {
            vh.CheckMark.SetVisibility(entity.Selected);
            // A selected entity is drawn at full opacity, and an unselected one at 0.76.
            vh.EntityImage.Alpha = entity.Selected ? 1 : 0.76f;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var item = _activity.LayoutInflater.Inflate(Resource.Layout.cell_grid_profile_relations, parent, false);

            if (item == null) return null;
            // Removing the handler before adding it keeps ItemSelected from being attached twice
            // to the same view.
            item.Click -= ItemSelected;
            item.Click += ItemSelected;
            // Each cell gets a fixed width and a height that wraps its content.
            item.LayoutParameters = new RelativeLayout.LayoutParams(_singleItemWidth, ViewGroup.LayoutParams.WrapContent);
            var vh = new ProfileRelationsCellViewHolder(item);
            return vh;
        }

        private void ItemSelected(object o, EventArgs args)
        {
            var view = (View)o;
            // The holder is found through the parent RecyclerView, so a view not attached directly
            // to one yields null and the click is ignored.
            var vh = view.Parent is RecyclerView recyclerView
                ? recyclerView.GetChildViewHolder(view) as ProfileRelationsCellViewHolder
                : null;

            if (vh?.Id == null) return;

            var vm = MainActivity.ViewModel.ProfileBarViewModel;

            if (_childMode)
            {
                var childEntity = vm.Children.FirstOrDefault(c => c.ProfileId == vh.Id);
                // If the child is missing or CheckEntity refuses the change, nothing is redrawn
                // and no activity is notified.
                if (childEntity == null || !vm.CheckEntity(childEntity)) return;
                SetCheckMark(vh, childEntity);
            }
            else
            {
                // Institutions are looked up in the profile manager's current profile rather than
                // in vm.Institutions. The check mark then follows that object's Selected value.
                var institutionEntity = Services.Singleton.ProfileManager.Instance.Profile.Institutions.FirstOrDefault(i => i.InstitutionProfileId == vh.Id);
                if (institutionEntity == null || !vm.CheckEntity(institutionEntity)) return;
                SetCheckMark(vh, institutionEntity);
            }

            (_activity as MainActivity)?.NotifySelectedRelationsChanged();
            (_activity as MoreMenuActivity)?.NotifySelectedRelationsChanged();
            // Rebinds every cell, so the check marks and accessibility labels of cells other than
            // the tapped one also match the new selection.
            NotifyDataSetChanged();
        }
    }
}
