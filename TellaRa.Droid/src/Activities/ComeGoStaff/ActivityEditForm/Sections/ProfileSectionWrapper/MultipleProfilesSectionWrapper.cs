/*
 * Drives the profile panel for several selected children. InitControls looks up the panel's views
 * in the owning activity, attaches a list adapter and wires the check-in and check-out buttons to
 * the shared profile data. The manager pushes child view models in through ReloadData, which
 * replaces the adapter's array and redraws every row. A tap on a row's close area travels from the
 * view holder through the adapter back to this wrapper, which asks the profile data to drop that
 * child by profile id. The list itself changes only when new data is reloaded.
 */
using System;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm;
using TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data.Profile;
using AndroidResource = Android.Resource;
using Object = Java.Lang.Object;

namespace TellaRa.Droid.Activities.ComeGoStaff.ActivityEditForm.Sections.ProfileSectionWrapper
{
    public class MultipleProfilesSectionWrapper : AbstractProfileSectionWrapper
    {
        /// <summary>
        /// These stay null until InitControls runs, so InitStyling and ReloadData must come after
        /// it.
        /// </summary>
        private ViewGroup _containerView;
        private Button _checkInBtn;
        private Button _checkOutBtn;
        private RecyclerView _childrenRecyclerView;

        private MultipleChildrenAdapter _adapter;

        public MultipleProfilesSectionWrapper(ProfileSectionManagerWrapper ownerWrapper) : base(ownerWrapper)
        {
        }

        public override ViewGroup ContainerView => _containerView;

        public override void InitControls()
        {
            ComeGoActivityEditFormActivity activity = OwnerWrapper.Activity;
            
            _containerView = activity.FindViewById<ViewGroup>(Resource.Id.activity_oe_edit_profile_multiple_container);
            _checkInBtn = activity.FindViewById<Button>(Resource.Id.oe_profile_section_multiple_check_in_btn);
            _checkOutBtn = activity.FindViewById<Button>(Resource.Id.oe_profile_section_multiple_check_out_btn);
            _childrenRecyclerView = activity.FindViewById<RecyclerView>(Resource.Id.oe_profile_recycler_view);

            _childrenRecyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(OwnerWrapper.Activity));
            _adapter = new MultipleChildrenAdapter(this);
            _childrenRecyclerView.SetAdapter(_adapter);

            // Each call adds another handler, so InitControls is meant to run once per activity.
            _checkInBtn.Click += OnCheckInBtnClicked;
            _checkOutBtn.Click += OnCheckOutBtnClicked;
        }

        public override void InitStyling()
        {
            // Needs InitControls to have run first, because the buttons are assigned there.
            _checkInBtn.Text = ComeGoActivityEditFormProfileData.CHECK_IN_BTN_TITLE;
            _checkOutBtn.Text = ComeGoActivityEditFormProfileData.CHECK_OUT_BTN_TITLE;
        }

        /// <summary>
        /// The adapter keeps the given array without copying it, and NotifyDataSetChanged rebinds
        /// every visible row. The array must not be null, since ItemCount reads its Length.
        /// </summary>
        public void ReloadData(ComeGoActivityEditFormChildViewModel[] children)
        {
            _adapter.SetData(children);
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Only asks the profile data to remove the child by InstProfileId. The row stays on screen
        /// until ReloadData is called with new data.
        /// </summary>
        public void OnChildRemoved(ComeGoActivityEditFormChildViewModel row)
        {
            OwnerWrapper.ProfileData.RemoveChildFromArguments(row.InstProfileId);
        }

        private void OnCheckOutBtnClicked(object sender, EventArgs e)
        {
            OwnerWrapper.ProfileData.CheckOut();
        }

        private void OnCheckInBtnClicked(object sender, EventArgs e)
        {
            OwnerWrapper.ProfileData.CheckIn();
        }

        /// <summary>
        /// Adapter over a plain array with one view type. It holds a back-reference to the wrapper
        /// so that close taps on rows can be routed out.
        /// </summary>
        private class MultipleChildrenAdapter: RecyclerView.Adapter
        {
            private readonly MultipleProfilesSectionWrapper _owner;
            /// <summary>
            /// Starts as an empty array rather than null, so ItemCount is 0 before the first
            /// ReloadData.
            /// </summary>
            private ComeGoActivityEditFormChildViewModel[] _children = Array.Empty<ComeGoActivityEditFormChildViewModel>();

            public MultipleChildrenAdapter(MultipleProfilesSectionWrapper owner)
            {
                _owner = owner;
            }

            public void SetData(ComeGoActivityEditFormChildViewModel[] children)
            {
                _children = children;
            }
            
            /// <summary>
            /// The cast holds because OnCreateViewHolder only ever creates
            /// ComeGoMultipleProfileChildViewHolder.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                ((ComeGoMultipleProfileChildViewHolder) holder).SetData(_children[position]);
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.oe_profile_loaded_child_item, parent, false);
                var viewHolder = new ComeGoMultipleProfileChildViewHolder(itemView);
                
                // The handler is attached once per created holder and reads viewHolder.Child at
                // tap time. After recycling, it therefore removes whichever child the holder is
                // currently bound to, not the one it showed when it was created.
                viewHolder.CloseButtonLayout.Click += (_, _) => OnChildRemoved(viewHolder.Child);
                
                return viewHolder;
            }

            private void OnChildRemoved(ComeGoActivityEditFormChildViewModel child)
            {
                _owner.OnChildRemoved(child);
            }
            
            public override int ItemCount => _children.Length;
        }

        private class ComeGoMultipleProfileChildViewHolder: RecyclerView.ViewHolder
        {
            private readonly TextView _childNameLabel;
            public readonly ViewGroup CloseButtonLayout;
            
            /// <summary>
            /// Set on every bind and read by the close-tap handler the adapter attaches.
            /// </summary>
            public ComeGoActivityEditFormChildViewModel Child;

            /// <summary>
            /// Constructor the Android interop layer uses to wrap an existing Java object. It
            /// leaves the view fields unset.
            /// </summary>
            public ComeGoMultipleProfileChildViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference,
                transfer)
            { }
        
            public ComeGoMultipleProfileChildViewHolder(View itemView) : base(itemView)
            {
                _childNameLabel = itemView.FindViewById<TextView>(Resource.Id.oe_child_profile_name_label);
                CloseButtonLayout = itemView.FindViewById<ViewGroup>(Resource.Id.oe_profile_close_btn_layout);
            }

            /// <summary>
            /// The bolding call receives the label rather than a string, so the plain name is set
            /// first. The close area's spoken description is reapplied on every bind.
            /// </summary>
            public void SetData(ComeGoActivityEditFormChildViewModel child)
            {
                Child = child;
                _childNameLabel.Text = child.FullName;
                AndroidHtmlUtils.BoldSubStrings(_childNameLabel, child.TextToBoldInFullName);

                CloseButtonLayout.ContentDescription =
                    ComeGoActivityEditFormProfileData.REMOVE_BTN_ACCESS;
            }
        }
    }
}
