/*
 * Wraps a Material TabLayout with previous and next buttons and an accessibility wrapper.
 * Selecting a tab, by touch or with the buttons, refreshes which arrows show and rebuilds the
 * spoken labels. Screen readers hear one wrapper describing the current tab instead of the
 * individual tabs. SetupWithViewPager links the tabs to a ViewPager and adds transparent 2 dp
 * spacers between them.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Utils;
using Google.Android.Material.Tabs;
using I18NPortable;

namespace TellaRa.Droid.CustomViews.CustomViewPager
{
    public class AulaTabLayout : LinearLayout
    {
        TabLayout _tabLayout;
        /// <summary>
        /// Stands in for the tab strip for screen readers, since the strip's own descendants are
        /// hidden.
        /// </summary>
        FrameLayout _tabLayoutAccessibleWrapper;
        FrameLayout _previousButton;
        FrameLayout _nextButton;

        public AulaTabLayout(Context context) : base(context)
        {
            InitView();
        }

        public AulaTabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            InitView();
        }

        public AulaTabLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
            InitView();
        }

        public AulaTabLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context,
            attrs, defStyleAttr, defStyleRes)
        {
            InitView();
        }

        void InitView()
        {
            var view = (LinearLayout)((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(
                Resource.Layout.AulaTabsLayout, this, true);
            _tabLayout = view.FindViewById<TabLayout>(Resource.Id.AulaTabsLayout_tabs);
            _nextButton = view.FindViewById<FrameLayout>(Resource.Id.AulaTabsLayout_nextButton);
            _previousButton = view.FindViewById<FrameLayout>(Resource.Id.AulaTabsLayout_previousButton);
            _tabLayoutAccessibleWrapper =
                view.FindViewById<FrameLayout>(Resource.Id.AulaTabsLayout_tabAccessibleWrapper);

            SetupAccessibility();
            SetupListeners();
        }

        void SetupListeners()
        {
            _tabLayout.TabSelected += OnTabChanged;
            _previousButton.Click += PreviousBtnClicked;
            _nextButton.Click += NextBtnClicked;
        }

        void PreviousBtnClicked(object sender, EventArgs e)
        {
            // Steps one tab to the left and does nothing on the first tab.
            if (SelectedTabPosition > 0)
                _tabLayout.GetTabAt(SelectedTabPosition - 1)?.Select();
        }

        void NextBtnClicked(object sender, EventArgs e)
        {
            // The check passes for any position below TabCount + 1, so on the last tab GetTabAt
            // gets an index past the end and returns null, and the null-conditional skips Select.
            // Example: with 3 tabs on position 2, 1 < 3 passes, GetTabAt(3) is null and nothing
            // changes.
            if (SelectedTabPosition - 1 < TabCount)
                _tabLayout.GetTabAt(SelectedTabPosition + 1)?.Select();
        }

        /// <summary>
        /// Runs at init and after each tab change. The arrows are labelled with the neighbouring
        /// tabs' descriptions through translated format strings, and the wrapper takes the selected
        /// tab's description in lower case.
        /// </summary>
        void SetupAccessibility()
        {
            if (TabCount > 0)
            {
                var tabIndexBeforeSelectedIndex = SelectedTabPosition - 1;
                var tabIndexAfterSelectedIndex = SelectedTabPosition + 1;
                // An arrow keeps its previous label when there is no neighbour on that side; on
                // the last tab, for example, the next label is not rewritten.
                if (tabIndexAfterSelectedIndex < TabCount)
                {
                    var tabAfterSelected = _tabLayout.GetTabAt(tabIndexAfterSelectedIndex);
                    _nextButton.ContentDescription =
                        string.Format("ACCESS_ACTION_BAR_RIGHT_BTN".Translate(),
                            tabAfterSelected.ContentDescription);
                }

                if (tabIndexBeforeSelectedIndex >= 0)
                {
                    var tabBeforeSelected = _tabLayout.GetTabAt(tabIndexBeforeSelectedIndex);
                    _previousButton.ContentDescription =
                        string.Format("ACCESS_ACTION_BAR_LEFT_BTN".Translate(),
                            tabBeforeSelected.ContentDescription);
                }

                // The tabs are hidden from accessibility and the wrapper takes their place, marked
                // as selected.
                _tabLayout.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
                _tabLayoutAccessibleWrapper.ImportantForAccessibility = ImportantForAccessibility.Yes;
                _tabLayoutAccessibleWrapper.ContentDescription =
                    _tabLayout.GetTabAt(SelectedTabPosition).ContentDescription.ToLower();
                _tabLayoutAccessibleWrapper.Selected = true;
            }
        }

        public void AddTabDivider()
        {
            // Child 0 of a TabLayout is its internal strip of tab views.
            var tabs = (LinearLayout)_tabLayout.GetChildAt(0);

            if (tabs != null)
            {
                tabs.ShowDividers = ShowDividers.Middle;
                // A transparent divider 2 dp wide, shown only between tabs, adds a gap without
                // drawing a line. Its height comes from tabs.Height, which is 0 before the first
                // layout.
                var drawable = new GradientDrawable();
                drawable.SetColor(Color.Transparent);
                drawable.SetSize(MeasureUnitUtils.ConvertDpToPixels(2), tabs.Height);
                tabs.DividerDrawable = drawable;
            }
        }

        public void SetupWithViewPager(AndroidX.ViewPager.Widget.ViewPager overviewPager)
        {
            // The tabs come from the pager's adapter, and the spacer is added after linking.
            _tabLayout.SetupWithViewPager(overviewPager);
            AddTabDivider();
        }

        void OnTabChanged(object s, object e)
        {
            SetButtonVisibility();
            SetupAccessibility();
        }

        /// <summary>
        /// Previous hides on the first tab and next hides on the last, so with one tab both hide.
        /// This runs only on tab changes, so the arrows keep their layout defaults until the first
        /// selection.
        /// </summary>
        void SetButtonVisibility()
        {
            var isFirstSelected = SelectedTabPosition == 0;
            var isLastSelected = SelectedTabPosition == _tabLayout.TabCount - 1;

            _previousButton.Visibility = isFirstSelected ? ViewStates.Gone : ViewStates.Visible;
            _nextButton.Visibility = isLastSelected ? ViewStates.Gone : ViewStates.Visible;
        }

        public int TabMode
        {
            // Passes straight through to the inner TabLayout, using its mode constants.
            get => _tabLayout.TabMode;
            set => _tabLayout.TabMode = value;
        }

        public int SelectedTabPosition => _tabLayout.SelectedTabPosition;

        public int TabCount => _tabLayout.TabCount;
        internal TabLayout.Tab GetTabAt(int i) => _tabLayout.GetTabAt(i);
    }
}
