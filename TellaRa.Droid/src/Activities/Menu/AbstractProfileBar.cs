/*
 * Builds and drives the top profile bar of an activity: the search button, the user's own profile
 * picture, and the filter controls for the institutions or children the user can filter by.
 * InitToolbar looks up the views, then picks one of two layouts on the main thread. Two or fewer
 * entities get the two fixed filter slots set up by InitEntities. More entities get the expandable
 * grid from InitManyRelations. Selection changes go through the shared ProfileBarViewModel on
 * MainActivity. NotifySelectedRelationsChanged then recounts the selection, stores it on
 * AulaMainPageViewModel and broadcasts it through the filter messaging centers. OnDestroy removes
 * the profile-image subscription that InitToolbar registered.
 */
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Graphics.Drawable;
using System.Linq;
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using System.Threading.Tasks;
using Android.Widget;
using TellaRa.Models.Institutions;
using TellaRa.Models.ProfileModels;
using TellaRa.Utils;
using TellaRa.Utils.MessagingCenter;
using TellaRa.ViewModels.AulaMainPage;
using TellaRa.ViewModels.FilteringProfiles;
using Android.Views;
using TellaRa.Services.Singleton;
using TellaRa.Utils.Styles;
using TellaRa.ViewModels;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Activities.Search;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.Activities.UserProfile;
using TellaRa.Droid.Utils.Styles.StyleSet;
using Android.Content;

namespace TellaRa.Droid.Activities.Menu
{
    public abstract class AbstractProfileBar : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// The search and profile click handlers launch their activities through this helper's Run
        /// instead of calling StartActivity directly.
        /// </summary>
        private readonly HandlingStressClickHelper _stressClickHelper = new();
        protected LinearLayout _profilebar;
        private AulaImageAbbreviation _entityOneFiltering;
        private AulaImageAbbreviation _entityTwoFiltering;
        private RelativeLayout _entityOneFilteringView;
        private RelativeLayout _entityTwoFilteringView;
        private ImageView _entityOneCheckView;
        private ImageView _entityTwoCHeckView;
        private ImageView _manyRelationsBtn;
        private RelativeLayout _manyRelationsView;
        private RelativeLayout _manyRelationsCircle;
        private TextView _manyRelationsNumber;
        protected ImageButton _searchBtn;
        private AulaImageAbbreviation _settingsBtn;
        private HorizontalScrollView _gridScrollView;
        private LinearLayout _gridContainer;
        private RecyclerView _recyclerView;

        /// <summary>
        /// Width of one grid item in density-independent units; InitManyRelations multiplies it by
        /// the screen density to get pixels.
        /// </summary>
        private const int ItemWidth = 80;
        
        /// <summary>
        /// Read again on every access, so employees filter by institutions and every other profile
        /// filters by children, according to the current profile.
        /// </summary>
        public static bool FilterOnInst => ProfileManager.Instance.IsEmployee();
        
        /// <summary>
        /// Selects which of each pair of colors, drawables and initial color types SetColors,
        /// SetupProfilePicture and GetAdjustedColorPalette use.
        /// </summary>
        protected bool IsLightMode { get; set; }

        /// <summary>
        /// Call after the content view holding aula_profilebar is set, because every lookup starts
        /// from that layout.
        /// </summary>
        protected void InitToolbar()
        {
            // View lookups and handler wiring run on a pool thread, while anything that changes
            // how the views look is posted to the main thread further down.
            Task.Run(() =>
            {
                _profilebar = FindViewById<LinearLayout>(Resource.Id.aula_profilebar);
                _entityOneFiltering = _profilebar?.FindViewById<AulaImageAbbreviation>(Resource.Id.profilebar_entity_one_filtering);
                _entityTwoFiltering = _profilebar?.FindViewById<AulaImageAbbreviation>(Resource.Id.profilebar_entity_two_filtering);
                _entityOneFilteringView = _profilebar?.FindViewById<RelativeLayout>(Resource.Id.profilebar_entity_one_filtering_view);
                _entityTwoFilteringView = _profilebar?.FindViewById<RelativeLayout>(Resource.Id.profilebar_entity_two_filtering_view);
                _entityOneCheckView = _profilebar?.FindViewById<ImageView>(Resource.Id.profilebar_one_checked);
                _entityTwoCHeckView = _profilebar?.FindViewById<ImageView>(Resource.Id.profilebar_two_checked);
                _manyRelationsBtn = _profilebar?.FindViewById<ImageView>(Resource.Id.profilebar_many_relations);
                _manyRelationsView = _profilebar?.FindViewById<RelativeLayout>(Resource.Id.profilebar_many_relations_view);
                _manyRelationsCircle = _profilebar?.FindViewById<RelativeLayout>(Resource.Id.profilebar_many_relations_circle);
                _manyRelationsNumber = _profilebar?.FindViewById<TextView>(Resource.Id.profilebar_many_relations_number);
                _searchBtn = _profilebar?.FindViewById<ImageButton>(Resource.Id.profilebar_searching);
                _settingsBtn = _profilebar?.FindViewById<AulaImageAbbreviation>(Resource.Id.profilebar_settings);

                // The two filter avatars keep their own backgrounds, which SetColors later tints.
                _entityOneFiltering.IgnoreDefaultBackgroundDrawable = true;
                _entityTwoFiltering.IgnoreDefaultBackgroundDrawable = true;

                ThreadingUtils.ExecuteOnMainThread(() =>
                {
                    _settingsBtn.ContentDescription = AulaMainPageViewModel.AccessGoToProfileGroupButtonLabel;
                    _searchBtn.SetImageResource(AulaStyleSetManager.ResponsibleSet.GetTopBarSearchIcon());
                    _searchBtn.ContentDescription = AulaMainPageViewModel.AccessGlobalSearchButtonLabel;
                    _manyRelationsNumber.ImportantForAccessibility = ImportantForAccessibility.No;
                    // This choice sets the layout for the whole bar: for example three
                    // institutions for an employee go to InitManyRelations, while two children for
                    // a guardian go to InitEntities.
                    if ((FilterOnInst ? MainActivity.ViewModel.ProfileBarViewModel.Institutions.Cast<IFilteringProfileEntity>().ToList() : MainActivity.ViewModel.ProfileBarViewModel.Children.Cast<IFilteringProfileEntity>().ToList()).Count <= 2)
                    {
                        InitEntities();
                    }
                    else
                    {
                        InitManyRelations();
                    }
                    // Runs after the layout branch, so the check views and the relations number
                    // are already set up when they are colored.
                    SetColors();
                });

                // Each handler is removed before it is added, so calling InitToolbar again leaves
                // one handler per button instead of stacking duplicates.
                _searchBtn.Click -= OnSearchBtnOnClick;
                _searchBtn.Click += OnSearchBtnOnClick;
                _settingsBtn.Click -= OnSettingsBtnOnClick;
                _settingsBtn.Click += OnSettingsBtnOnClick;

                // A later profile-image change redraws only the profile picture, through
                // OnProfilePictureChanged.
                ProfileBarMessagingCenter.SubscribeProfileImageChanged(this, OnProfilePictureChanged);
            });
        }

        private void OnProfilePictureChanged(object obj)
        {
            SetupProfilePicture();
        }

        private void OnSearchBtnOnClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() => StartActivity(GlobalSearchActivity.newIntent(this)));
        }

        /// <summary>
        /// The profile picture leads to the user's own profile page.
        /// </summary>
        private void OnSettingsBtnOnClick(object sender, EventArgs e)
        {
            _stressClickHelper.Run(() => StartActivity(ProfilePageActivity.NewIntent(this)));
        }

        /// <summary>
        /// Light mode swaps each color pair. The search icon tint uses the opposite pair from the
        /// relations number and check marks. The search tint is skipped entirely when early-student
        /// styling applies.
        /// </summary>
        private void SetColors()
        {
            if (!AulaProfileTypeHelpers.ShouldApplyStylingForEarlyStudent)
            {
                _searchBtn.ImageTintList = ColorStateList.ValueOf(new Color(ContextCompat.GetColor(this, IsLightMode ? Resource.Color.menu_not_selected_color_light : Resource.Color.menu_not_selected_color)));
            }

            _manyRelationsNumber.SetTextColor(ColorStateList.ValueOf(new Color(ContextCompat.GetColor(this, IsLightMode ? Resource.Color.menu_not_selected_color : Resource.Color.menu_not_selected_color_light))));
            _manyRelationsNumber.SetBackgroundResource(IsLightMode ? Resource.Drawable.number_relations_grey_bg : Resource.Drawable.number_relations_yellow_bg);
            _entityOneCheckView.SetBackgroundResource(IsLightMode ? Resource.Drawable.number_relations_grey_bg : Resource.Drawable.number_relations_yellow_bg);
            _entityTwoCHeckView.SetBackgroundResource(IsLightMode ? Resource.Drawable.number_relations_grey_bg : Resource.Drawable.number_relations_yellow_bg);
            _entityOneCheckView.ImageTintList = ColorStateList.ValueOf(new Color(ContextCompat.GetColor(this, IsLightMode ? Resource.Color.menu_not_selected_color : Resource.Color.menu_not_selected_color_light)));
            _entityTwoCHeckView.ImageTintList = ColorStateList.ValueOf(new Color(ContextCompat.GetColor(this, IsLightMode ? Resource.Color.menu_not_selected_color : Resource.Color.menu_not_selected_color_light)));
            SetupProfilePicture();

            _manyRelationsBtn.SetImageResource(Resource.Drawable.filter_manager_image_icon);
            _manyRelationsBtn.ImageTintList = ColorStateList.ValueOf(new Color(ContextCompat.GetColor(this, !IsLightMode ? Resource.Color.menu_not_selected_color : Resource.Color.menu_not_selected_color_light)));

            // Each background drawable is wrapped with DrawableCompat before tinting, so the tint
            // also applies on older platform versions.
            DrawableCompat.SetTint(DrawableCompat.Wrap(_manyRelationsCircle.Background), ContextCompat.GetColor(this, !IsLightMode ? Resource.Color.menu_not_selected_color : Resource.Color.menu_not_selected_color_light));
            DrawableCompat.SetTint(DrawableCompat.Wrap(_entityOneFiltering.Background), ContextCompat.GetColor(this,!IsLightMode ? Resource.Color.menu_not_selected_color : Resource.Color.menu_not_selected_color_light));
            DrawableCompat.SetTint(DrawableCompat.Wrap(_entityTwoFiltering.Background), ContextCompat.GetColor(this, !IsLightMode ? Resource.Color.menu_not_selected_color : Resource.Color.menu_not_selected_color_light));
        }

        /// <summary>
        /// Can be called from any thread, such as the messaging center callback, because the work
        /// is posted to the main thread. A missing Profile passes a null institution profile into
        /// ImageViewModel.
        /// </summary>
        private void SetupProfilePicture()
        {
            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                var imageViewModel = new ImageViewModel(ProfileManager.Instance.Profile?.InstitutionProfile)
                {
                    InitialColorType = IsLightMode ? ImageViewModel.InitialColorTypeEnum.DarkOnWhite : ImageViewModel.InitialColorTypeEnum.DarkBaseBackground,
                    EnableScanningStatusOverlay = false
                };
                _settingsBtn.SetProfileImageOrInitials(imageViewModel, true);
            });
        }

        /// <summary>
        /// Screen readers skip the inner avatar and check-mark views and read only the outer
        /// container. That container's description is rewritten with the selection state in
        /// SetFirstCheckView and SetSecondCheckView.
        /// </summary>
        private void InitEntities()
        {
            _entityOneFiltering.ImportantForAccessibility = ImportantForAccessibility.No;
            _entityTwoFiltering.ImportantForAccessibility = ImportantForAccessibility.No;
           
            _entityOneCheckView.ImportantForAccessibility = ImportantForAccessibility.No;
            _entityTwoCHeckView.ImportantForAccessibility = ImportantForAccessibility.No;

            _entityOneFilteringView.ImportantForAccessibility = ImportantForAccessibility.Yes;
            _entityTwoFilteringView.ImportantForAccessibility = ImportantForAccessibility.Yes;

            var entities = FilterOnInst ? MainActivity.ViewModel.ProfileBarViewModel.Institutions.Cast<IFilteringProfileEntity>().ToList() : MainActivity.ViewModel.ProfileBarViewModel.Children.Cast<IFilteringProfileEntity>().ToList();
            // Only exactly two entities make the slots visible and clickable. With zero or one,
            // both containers keep their layout visibility, although UpdateEntitiesCheckmark below
            // may still update the first slot's state in institution mode.
            if (entities.Count == 2)
            {
                _entityOneFilteringView.Visibility = ViewStates.Visible;
                _entityOneFilteringView.Click -= OnEntityOneFilteringViewOnClick;
                _entityOneFilteringView.Click += OnEntityOneFilteringViewOnClick;
                _entityOneFiltering.SetProfileImageOrInitials(GetAdjustedColorPalette(entities[0]));
                _entityOneFilteringView.ContentDescription = entities[0].GetAccessGlobalFilterLabel(true);

                _entityTwoFilteringView.Visibility = ViewStates.Visible;
                _entityTwoFilteringView.Click -= OnEntityTwoFilteringViewOnClick;
                _entityTwoFilteringView.Click += OnEntityTwoFilteringViewOnClick;
                _entityTwoFiltering.SetProfileImageOrInitials(GetAdjustedColorPalette(entities[1]));
                _entityTwoFilteringView.ContentDescription = entities[1].GetAccessGlobalFilterLabel(true);
            }

            UpdateEntitiesCheckmark(null);
        }

        private void OnEntityTwoFilteringViewOnClick(object sender, EventArgs args)
        {
            SelectEntity(1);
        }

        private void OnEntityOneFilteringViewOnClick(object sender, EventArgs args)
        {
            SelectEntity(0);
        }

        /// <summary>
        /// Institutions and child models get a fresh ImageViewModel whose initial color depends on
        /// light mode. A child model uses its first child, so its Children must not be empty,
        /// because First throws on an empty sequence. Any other entity type keeps its own
        /// ImageViewModel.
        /// </summary>
        private ImageViewModel GetAdjustedColorPalette(IFilteringProfileEntity entity)
        {
            return entity switch
            {
                Institution institution => new ImageViewModel(institution)
                {
                    InitialColorType = IsLightMode ? ImageViewModel.InitialColorTypeEnum.MediumBaseBackground : ImageViewModel.InitialColorTypeEnum.DarkOnWhite
                },
                ChildFilteringModel childFilteringModel => new ImageViewModel(childFilteringModel.Children.First())
                {
                    InitialColorType = IsLightMode ? ImageViewModel.InitialColorTypeEnum.MediumBaseBackground : ImageViewModel.InitialColorTypeEnum.DarkOnWhite
                },
                _ => entity.ImageViewModel
            };
        }

        /// <summary>
        /// The index is the slot position, 0 or 1, in whichever list FilterOnInst selects. The
        /// check marks and counts are refreshed only when CheckEntity returns true.
        /// </summary>
        private void SelectEntity(int index)
        {
            IFilteringProfileEntity changedEntity = FilterOnInst
                ? MainActivity.ViewModel.ProfileBarViewModel.Institutions[index]
                : MainActivity.ViewModel.ProfileBarViewModel.Children[index];
            if (MainActivity.ViewModel.ProfileBarViewModel.CheckEntity(changedEntity))
            {
                UpdateEntitiesCheckmark(null);
                NotifySelectedRelationsChanged();
            }
        }

        /// <summary>
        /// Guardians count the selected children, keyed on ProfileId through DistinctByCustom.
        /// Everyone else counts the selected institutions. The number is shown, stored on
        /// AulaMainPageViewModel and sent to both filter messaging centers, so listeners read the
        /// updated value.
        /// </summary>
        public void NotifySelectedRelationsChanged()
        {
            var numberOfRelations = ProfileManager.Instance.IsGuardian()
                ? MainActivity.ViewModel.ProfileBarViewModel.Children.DistinctByCustom(child => child.ProfileId).Count(c => c.Selected)
                : MainActivity.ViewModel.ProfileBarViewModel.Institutions.Count(i => i.Selected);

            _manyRelationsNumber.Text = numberOfRelations.ToString();
            AulaMainPageViewModel.RelationsNumber = numberOfRelations;
            AddExpandedAccessibilityLabel();
            FilterProfileBarMessagingCenter.NotifyFilterProfileChanged(this);
            FilterProfileBarForNotificationHandlerMessagingCenter.NotifyFilterProfileChanged(this);
        }

        /// <summary>
        /// Toggles the grid by setting the opposite of its current visibility, then updates the
        /// button's spoken state to match.
        /// </summary>
        private void ManyRelationsBtnClicked()
        {
            var shouldExpand = _gridScrollView.IsVisible();
            _gridScrollView.SetVisibility(!shouldExpand);
            AddExpandedAccessibilityLabel();
        }

        /// <summary>
        /// Before InitManyRelations has found the grid, or in the two-slot layout, the button gets
        /// the plain label. Otherwise the label is prefixed with an expanded or can-be-expanded
        /// phrase matching the grid's visibility.
        /// </summary>
        private void AddExpandedAccessibilityLabel()
        {
            var label = AulaMainPageViewModel.AccessGlobalFilteringMoreEntities;

            if (_gridScrollView == null)
            {
                _manyRelationsBtn.ContentDescription = label;
                return;
            }

            var prefix = (_gridScrollView?.IsVisible() ?? false) ? I18NPortable.Extensions.Translate("ACCESS_IS_EXPANDED") : I18NPortable.Extensions.Translate("ACCESS_CAN_BE_EXPANDED");

            _manyRelationsBtn.ContentDescription = $"{prefix}, {label}";
        }

        /// <summary>
        /// Unlike NotifySelectedRelationsChanged, this first count draws on the combined Entities
        /// list. It adds the selected institutions to the selected children taken from every child
        /// model, keyed on ProfileId.
        /// </summary>
        private void InitManyRelations()
        {
            _manyRelationsView.Visibility = ViewStates.Visible;

            var entityList = MainActivity.ViewModel.ProfileBarViewModel.Entities;
            var selectedChildrenCount = entityList.OfType<ChildFilteringModel>().SelectMany(childEntity => childEntity.Children).DistinctByCustom(child => child.ProfileId).Count(child => child.Selected);
            var selectedInstitutionCount = entityList.OfType<Institution>().Count(institution => institution.Selected);
            var numberOfRelations = selectedChildrenCount + selectedInstitutionCount;
            _manyRelationsNumber.Text = numberOfRelations.ToString();
            AulaMainPageViewModel.RelationsNumber = numberOfRelations;

            _gridScrollView = _profilebar.FindViewById<HorizontalScrollView>(Resource.Id.profilebar_many_relations_grid_view);
            _gridContainer = _profilebar.FindViewById<LinearLayout>(Resource.Id.profilebar_many_relations_grid_container);
            _recyclerView = _profilebar.FindViewById<RecyclerView>(Resource.Id.profilebar_many_relations_recycler_view);

            // The recycler and its container are hidden from screen readers at this level.
            _recyclerView.ImportantForAccessibility = ImportantForAccessibility.No;
            _gridContainer.ImportantForAccessibility = ImportantForAccessibility.No;

            DisplayMetrics metrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(metrics);

            float density = metrics.Density;

            int itemCount = entityList.Count;
            // Both widths are converted to pixels and truncated. For example, 5 entities at
            // density 2.0 give a 800-pixel recycler and 160-pixel items. At density 2.625, 3
            // entities give 630 pixels and items of 210.
            int recyclerWidthPx = (int)(ItemWidth * itemCount * density);
            int itemWidthPx = (int)(ItemWidth * density);

            // The recycler gets the full width of all items, so scrolling comes from the
            // surrounding horizontal scroll view and not from the recycler itself.
            var layoutParams = new LinearLayout.LayoutParams(recyclerWidthPx, ViewGroup.LayoutParams.MatchParent);

            _recyclerView.LayoutParameters = layoutParams;
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));

            // The adapter receives the filter mode and the pixel item width computed above.
            var adapter = new ProfileGridAdapter(this, FilterOnInst, itemWidthPx);
            _recyclerView.SetAdapter(adapter);

            // Sets the initial collapsed or expanded label before the toggle handler is attached,
            // again removed and re-added to avoid duplicates.
            AddExpandedAccessibilityLabel();
            _manyRelationsBtn.Click -= OnManyRelationsBtnOnClick;
            _manyRelationsBtn.Click += OnManyRelationsBtnOnClick;
        }

        private void OnManyRelationsBtnOnClick(object sender, EventArgs args)
        {
            ManyRelationsBtnClicked();
        }


        /// <summary>
        /// A null index refreshes every slot that applies, while 0 or 1 refreshes only that slot.
        /// Because &amp;&amp; binds tighter than ||, in institution mode a null index with one
        /// institution updates only the first slot. In child mode a null index updates both slots
        /// only when there are at least two children.
        /// </summary>
        private void UpdateEntitiesCheckmark(int? index)
        {
            var entities = FilterOnInst ? MainActivity.ViewModel.ProfileBarViewModel.Institutions.Cast<IFilteringProfileEntity>().ToList() : MainActivity.ViewModel.ProfileBarViewModel.Children.Cast<IFilteringProfileEntity>().ToList();
            if (FilterOnInst)
            {
                if (index == null && entities.Count > 0 || index == 0)
                {
                    SetFirstCheckView(entities[0]);
                }

                if (index == null && entities.Count > 1 || index == 1)
                {
                    SetSecondCheckView(entities[1]);
                }
            }
            else
            {
                if (index == null && entities.Count > 1 || index == 0)
                {
                    SetFirstCheckView(entities[0]);
                }

                if (index == null && entities.Count > 1 || index == 1)
                {
                    SetSecondCheckView(entities[1]);
                }
            }
        }

        /// <summary>
        /// A selected entity shows its check mark at full opacity. An unselected one hides the
        /// check mark and dims the avatar to 0.76. The container's description gets the selection
        /// state appended for screen readers.
        /// </summary>
        private void SetFirstCheckView(IFilteringProfileEntity entity)
        {
            _entityOneCheckView.SetVisibility(entity.Selected);
            _entityOneFiltering.Alpha = entity.Selected ? 1f : 0.76f;
            _entityOneFilteringView.ContentDescription = StringUtils.AddSelectedAccessibilityLabel(entity.GetAccessGlobalFilterLabel(true), entity.Selected);
        }

        /// <summary>
        /// Mirrors SetFirstCheckView for the second slot, using _entityTwoCHeckView and the second
        /// avatar.
        /// </summary>
        private void SetSecondCheckView(IFilteringProfileEntity entity)
        {
            _entityTwoCHeckView.SetVisibility(entity.Selected);
            _entityTwoFiltering.Alpha = entity.Selected ? 1f : 0.76f;
            _entityTwoFilteringView.ContentDescription = StringUtils.AddSelectedAccessibilityLabel(entity.GetAccessGlobalFilterLabel(true), entity.Selected);
        }

        /// <summary>
        /// Removes the profile-image subscription keyed on this activity before base teardown, so
        /// later image changes do not call SetupProfilePicture on a destroyed activity.
        /// </summary>
        protected override void OnDestroy()
        {
            ProfileBarMessagingCenter.UnsubscribeProfileImageChanged(this);
            base.OnDestroy();
        }
    }
}
