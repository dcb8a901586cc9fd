/*
 * Shows a tappable list of items from a page view model and toggles their selection, with a
 * toolbar title chosen from the kind of items already selected. The view model does not travel in
 * the intent: NewIntent parks it in a static property, and OnCreate takes it out, so NewIntent
 * must run before the activity starts. The adapter reads Source and IsSelecting from the
 * activity's PageViewModel on every bind and count, and a tap calls ToggleSelected on it. As the
 * registered presenter, the activity exposes ReloadRow and NavigateBack for redrawing a row and
 * closing the screen. A system back press is routed to the view model's GoBack.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.Annotation;
using AndroidX.Core.View;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Interfaces;
using TellaRa.Views.MultipleAulaSelectionEditor;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Department;
using TellaRa.ViewModels.ComeGo.ActivityList.FilteringPage.DepartmentAndGroupFiltering.Group;
using System.Collections.Generic;

namespace TellaRa.Droid.Views.AulaSelectionEditor
{
	[Activity(ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.ScreenLayout, Theme = "@style/AulaDetailsPageMaterialTheme", Exported = false)]
	public class MultipleAulaSelectionActivity : AulaBaseAppCompatActivity, MultipleAulaSelectionPageViewModel.IMultipleAulaSelectionPagePresenter
    {
        /// <summary>
        /// Public so the adapter can read it on each bind, click and count; it is null until
        /// OnCreate has run.
        /// </summary>
        public MultipleAulaSelectionPageViewModel PageViewModel;
        /// <summary>
        /// Holds only one pending view model, so a second NewIntent before the first activity's
        /// OnCreate overwrites the first.
        /// </summary>
        public static MultipleAulaSelectionPageViewModel PageViewModelStatic { get; set; }
        
        AndroidX.AppCompat.Widget.Toolbar _toolbar;
        RecyclerView _recyclerView;
        TextView _tvTitleToolbar;
        MultipleAulaSelectionAdapter? _adapter;
        Utils.BackButtonPressedHandler.BackButtonPressedHandler? _backHandler;

        /// <summary>
        /// The returned intent carries no extras; an activity started by any other intent finds the
        /// static empty and finishes.
        /// </summary>
        public static Intent NewIntent(Context context, MultipleAulaSelectionPageViewModel pageViewModel)
        {
            var intent = new Intent(context, typeof(MultipleAulaSelectionActivity));
            PageViewModelStatic = pageViewModel;
            return intent;
        }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Takes the handed-over view model and clears the static so it is not held after this
            // activity owns it. If the activity is recreated from saved state with no fresh
            // NewIntent call, this is null and the activity finishes.
            this.PageViewModel = PageViewModelStatic;
            PageViewModelStatic = null;
            if (this.PageViewModel == null)
            {
                Finish();
                return;
            }
            // Registers the activity as presenter so the view model can reach ReloadRow and
            // NavigateBack.
            this.PageViewModel.SetPresenter(this);
            SetContentView(Resource.Layout.activity_multi_aula_selection);
            _backHandler = new Utils.BackButtonPressedHandler.BackButtonPressedHandler(OnBackButtonPressed);
            // Replaces the default back behaviour, which would simply finish, with
            // OnBackButtonPressed so the view model decides when to leave.
            OnBackPressedDispatcher.AddCallback(_backHandler);
            BindViews();
        }

        void BindViews()
        {
            _adapter = new MultipleAulaSelectionAdapter(this);
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _recyclerView.SetLayoutManager(new OutOfBoundCatchingLinearLayoutManager(this));
            _recyclerView.SetAdapter(_adapter);

            CreateToolbar();
        }

        protected override void OnDestroy()
        {
            // Unregisters the back callback so the dispatcher no longer refers to this activity
            // after it is destroyed.
            _backHandler?.Remove();
            base.OnDestroy();
        }

        void CreateToolbar()
        {
            _toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            _toolbar.SetBackgroundResource(Resource.Color.primary_green);
            this.SetSupportActionBar(_toolbar);
            this.SupportActionBar.SetDisplayShowTitleEnabled(false);
            _tvTitleToolbar = (TextView) _toolbar.FindViewById(Resource.Id.toolbar_title);
            _tvTitleToolbar.SetTextColor(Android.Graphics.Color.White);
            
            
            // The type test is exact, so subclasses do not count, and TrueForAll is true on an
            // empty list, so no selections gives the department title. Example: [department,
            // department] gives the department title, while [department, group] fails both tests
            // and gives PAGE_TITLE.
            if(PageViewModel.SelectedItems.TrueForAll(x => x.GetType() == typeof(FilteringDepartmentViewModel)))
            {
                _tvTitleToolbar.Text = DepartmentAndGroupFilteringPageViewModel.PAGE_TITLE_DEPARTMENT;
            }
            else if (PageViewModel.SelectedItems.TrueForAll(x => x.GetType() == typeof(FilteringGroupViewModel)))
            {
                _tvTitleToolbar.Text = DepartmentAndGroupFilteringPageViewModel.PAGE_TITLE_GROUP;
            }
			else
			{
                _tvTitleToolbar.Text = DepartmentAndGroupFilteringPageViewModel.PAGE_TITLE;
            }

            // Mirrors the title into the content description so screen readers announce the same
            // text.
            _tvTitleToolbar.ContentDescription = _tvTitleToolbar.Text;
        }

        public void NavigateBack()
        {
            Finish();
        }

        public void OnBackButtonPressed()
        {
            PageViewModel.GoBack();
        }

        /// <summary>
        /// Finish only requests closing, so the handler still runs while the activity exists.
        /// </summary>
        public void NavigateBack(Action completionHandler)
        {
            Finish();
            completionHandler.Invoke();
        }

        /// <summary>
        /// The row is an index into PageViewModel.Source, the same index the adapter binds.
        /// </summary>
        public void ReloadRow(int row)
        {
            _adapter.NotifyItemChanged(row);
        }
    }

    /// <summary>
    /// Has no data of its own: the count, the row contents and the checked state all come from the
    /// activity's PageViewModel at the moment they are asked for.
    /// </summary>
    public class MultipleAulaSelectionAdapter : RecyclerView.Adapter
    {
        readonly MultipleAulaSelectionActivity _activity;

        public MultipleAulaSelectionAdapter(MultipleAulaSelectionActivity activity)
        {
            _activity = activity;
        }

        void OnItemClicked(int row)
        {
            // The row comes from the holder's last bind; the list shows the toggle only after that
            // row is rebound, for example through ReloadRow.
            _activity.PageViewModel.ToggleSelected(_activity.PageViewModel.Source[row]);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var vh = (FilteringItemViewHolder)holder;
			var item = _activity.PageViewModel.Source[position];
            // Storing the position lets the single click handler attached in OnCreateViewHolder
            // find the current row after the holder is recycled.
            vh.Row = position;
            vh.SetData(item, _activity.PageViewModel.IsSelecting(item));

        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listitem_aula_filtering, parent, false);
            var vh = new FilteringItemViewHolder(itemView);

            // The handler is attached once per holder and reads vh.Row when clicked, not when
            // created.
            itemView.Click += (sender, e) => OnItemClicked(vh.Row);

            return vh;
        }

        public override int ItemCount
        {
            get
            {
                return _activity.PageViewModel.Source.Length;
            }
        }

        public class FilteringItemViewHolder : RecyclerView.ViewHolder
        {
            readonly TextView _textView;
            readonly ImageView _imageView;
            readonly View _itemView;

            /// <summary>
            /// Runtime-wrapper constructor that leaves the view fields unset.
            /// </summary>
            public FilteringItemViewHolder(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public FilteringItemViewHolder(View itemView) : base(itemView)
            {
                _itemView = itemView;
                this._textView = itemView.FindViewById<TextView>(Resource.Id.viewTitle);
                this._imageView = itemView.FindViewById<ImageView>(Resource.Id.viewIcon);
            }
            public int Row { get; set; }

            public void SetData(IControlWithText item, bool isSelecting)
			{
                this._textView.Text = item.Text;
                // The icon and the view's Selected state both follow isSelecting, so the checkbox
                // image and any selected-state styling stay in step.
                this._imageView.SetImageResource(isSelecting ? Resource.Drawable.ic_action_item_checked : Resource.Drawable.ic_uncheckbox);
                _itemView.Selected = isSelecting;
			}
        }
    }
}
