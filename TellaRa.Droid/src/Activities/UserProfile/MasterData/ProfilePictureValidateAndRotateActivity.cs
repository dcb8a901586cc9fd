/*
 * Lets the user check, rotate and crop a chosen profile picture, then upload it for one
 * institution profile or for all of them. Arguments arrive through a static field that NewIntent
 * sets and OnCreate consumes once. A circular crop area is computed from the image view's laid-out
 * size and given both to the overlay that draws it and to the image view that crops to it. The
 * circle is recomputed after layout on each configuration change. Saving crops the image, uploads
 * it off the main thread, then closes the screen and reports the all-institutions choice through
 * the arguments' callback.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.ConstraintLayout.Widget;
using TellaRa.Droid.Activities.Common.BaseActivities;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.CustomViews.Gallery;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Utils.Document;
using TellaRa.Droid.ViewModels.Files;
using TellaRa.Droid.Views.AulaCheckbox;
using TellaRa.ViewModels;
using TellaRa.ViewModels.MasterData;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace TellaRa.Droid.Activities.UserProfile.MasterData
{
    /// <summary>
    /// The declared ConfigurationChanges keep the activity alive across rotation and resizing, so
    /// OnConfigurationChanged must redo the orientation constraints and the crop circle itself.
    /// </summary>
    [Activity(Label = "Profile picture",
        ConfigurationChanges = ConfigChanges.Keyboard |
        ConfigChanges.KeyboardHidden |
        ConfigChanges.Orientation |
        ConfigChanges.ScreenLayout |
        ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.StateHidden | SoftInput.AdjustResize, Theme = "@style/AulaDetailsPageMaterialTheme",
        Exported = false)]
    public class ProfilePictureValidateAndRotateActivity : AulaBaseAppCompatActivity
    {
        /// <summary>
        /// Filled by NewIntent and cleared by OnCreate, so the arguments travel as object
        /// references instead of Intent extras.
        /// </summary>
        private static ProfilePictureValidateAndRotateActivityArguments StaticArguments;
        private ProgressBar _progressBar;
        readonly HandlingStressClickHelper _stressClickHelper = new HandlingStressClickHelper();
        private Toolbar _toolbar;
        private ViewGroup _leftBtnToolbar, _rightBtnToolbar;
        private TextView _rightBtnToolbarText;
        private TextView _titleToolbar;
        private AulaPhotoView _aulaImageView;
        private AulaCheckbox _aulaCheckbox;
        private LinearLayout _chooseAllProfilesLayout;
        private TextView _profilePictureForAllInstitutionTv;
        private TextView _profilePictureForInstitutionTv;
        private OverlayWithTransparentCircleView _profilePictureOverlay;
        private ConstraintLayout _profilePictureSectionContainer;
        private ConstraintLayout _allInstitutionProfilesTextViewContainer;
        private ImageView _rotateRightBtn;
        private ImageView _rotateLeftBtn;
        private ProfilePictureValidateAndRotateActivityArguments _activityArguments;

        public static Intent NewIntent(Context context, ProfilePictureValidateAndRotateActivityArguments arguments)
        {
            Intent intent = new Intent(context, typeof(ProfilePictureValidateAndRotateActivity));
            StaticArguments = arguments;
            return intent;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (State(savedInstanceState) is DeviceUtils.AppState.IsDestroyed)
                return;

            SetContentView(Resource.Layout.activity_profile_picture_validate_and_rotate);

            // The static field is copied and then cleared, so each set of arguments is consumed
            // exactly once. If the activity is recreated without NewIntent being called again,
            // _activityArguments is null and the screen is closed.
            _activityArguments = StaticArguments;
            StaticArguments = null;
            if (_activityArguments == null)
            {
                Finish();
                return;
            }

            // Order matters: CreateView finds the views that the later calls use, and BindData
            // sets the checkbox state before the height listener reads it.
            CreateView();
            BindData();
            SetupNavBar();
            SetupListeners();
            UpdateChooseAllInstitutionLabelsContainerHeight();
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // Runs before the crop circle is scheduled, so the new constraints take part in the
            // layout whose sizes AddAndPositionCropCircleInOverlay then reads.
            UpdateProfilePictureConstraintsBasedOnOrientation();
            // The circle depends on the image view's Width and Height, which hold the new size
            // only after the next layout pass, so it is computed from a global layout listener
            // instead of here.
            _aulaImageView
                .ViewTreeObserver?
                .AddOnGlobalLayoutListener(
                    ViewTreeObserverUtils.AddTemporaryGlobalLayoutListener(
                        _aulaImageView,
                        AddAndPositionCropCircleInOverlay
                    )
                );
            UpdateChooseAllInstitutionLabelsContainerHeight();
        }

        private void BindData()
        {
            _aulaImageView.SetLocalData(_activityArguments.ProfileImageFile);

            // The circle is placed from a layout listener because Width and Height are still zero
            // while OnCreate runs.
            _aulaImageView
                .ViewTreeObserver
                .AddOnGlobalLayoutListener(
                    ViewTreeObserverUtils.AddTemporaryGlobalLayoutListener(
                        _aulaImageView,
                        AddAndPositionCropCircleInOverlay
                    ));

            _profilePictureForAllInstitutionTv.Text = ProfilePictureValidateAndRotatePageViewModel.CHOOSE_ALL_INSTITUTION_TEXT;
            // The checkbox starts from the page view model's IsAllInstitutionChosen;
            // OnSelectAllClick writes later changes back to it.
            _aulaCheckbox.IsSelected                = _activityArguments.ProfilePictureValidateAndRotateVm.IsAllInstitutionChosen;
            Utils.Utils.SetVisibility(_chooseAllProfilesLayout, _activityArguments.ProfilePictureValidateAndRotateVm.ShowChooseAllInstitutionContainer);

            _profilePictureForInstitutionTv.Text = _activityArguments.ProfilePictureValidateAndRotateVm.ProfilePictureForInstitutionText;
            _rotateRightBtn.ContentDescription = ProfilePictureValidateAndRotatePageViewModel.ACCESS_ROTATE_MEDIA_RIGHT;
            _rotateLeftBtn.ContentDescription  = ProfilePictureValidateAndRotatePageViewModel.ACCESS_ROTATE_MEDIA_LEFT;
            // Both rotate buttons share one visibility taken from CanRotate; Gone means that
            // hidden buttons take no space.
            _rotateLeftBtn.Visibility = _rotateRightBtn.Visibility = (_activityArguments.ProfilePictureValidateAndRotateVm.CanRotate) ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// After the next layout, this pins the container's measured height into its layout params.
        /// It then shows the single-institution label only when the choose-all section is shown and
        /// the checkbox is not selected. It is called from OnCreate and again after each
        /// configuration change, so the pinned height follows the new layout.
        /// </summary>
        private void UpdateChooseAllInstitutionLabelsContainerHeight()
        {
            _allInstitutionProfilesTextViewContainer.ViewTreeObserver.AddOnGlobalLayoutListener(
                ViewTreeObserverUtils.AddTemporaryGlobalLayoutListener(
                    _allInstitutionProfilesTextViewContainer,
                    () =>
                        {
                            var newLayoutParams = _allInstitutionProfilesTextViewContainer.LayoutParameters;
                            // Layout params can be null, for example before the view has a parent;
                            // in that case nothing is changed.
                            if (newLayoutParams == null) return;

                            newLayoutParams.Height                                      = _allInstitutionProfilesTextViewContainer.Height;
                            _allInstitutionProfilesTextViewContainer.LayoutParameters = newLayoutParams;
                            
                            Utils.Utils.SetVisibility(_profilePictureForInstitutionTv, _activityArguments.ProfilePictureValidateAndRotateVm.ShowChooseAllInstitutionContainer && !_aulaCheckbox.IsSelected);
                        }
                )
            );
        }

        private void AddAndPositionCropCircleInOverlay()
        {
            // The radius is half the shorter side. Example: a 1080 by 800 view gives radius 400
            // and centre (400, 400); X then moves by 540 minus 400, to 540. The crop rect is 140,
            // 0, 940, 800, a circle touching the top and bottom and centred horizontally.
            float circleRadius = MathF.Min(_aulaImageView.Width / 2.0f, _aulaImageView.Height / 2.0f);
            PointF circleCenter = new PointF(circleRadius, circleRadius);
            // Moves the centre from the left edge to the horizontal middle. Y stays equal to the
            // radius, so in a view taller than it is wide the circle sits at the top.
            circleCenter.X += _aulaImageView.Width / 2.0f - circleRadius;
            // The overlay and CropCircleRect receive the same circle, so the clear area drawn on
            // screen matches the rectangle given to the image view.
            _profilePictureOverlay.SetTransparentCircleData(circleCenter, circleRadius, 2);
            _aulaImageView.CropCircleRect = new RectF(circleCenter.X - circleRadius, circleCenter.Y - circleRadius, 
                                                                  circleCenter.X + circleRadius, circleCenter.Y + circleRadius);
        }

        private void SetupListeners()
        {
            _aulaCheckbox.OnSelectedChanged += OnSelectAllClick;
            // Each rotate button updates both the file's rotation model and the displayed image;
            // see RotateLeftClicked and RotateRightClicked.
            _rotateRightBtn.Click += (s, e) => RotateRightClicked();
            _rotateLeftBtn.Click += (s, e) => RotateLeftClicked();
            // Save taps run UploadPicture through _stressClickHelper rather than calling it
            // directly.
            _rightBtnToolbar.Click += (s, e) => _stressClickHelper.Run(UploadPicture);
        }

        private void OnSelectAllClick(bool isSelected)
        {
            // Writes the choice back to the page view model; UploadPicture later passes it to
            // ChangePicture and to OnProfileImageSent.
            _activityArguments.ProfilePictureValidateAndRotateVm.IsAllInstitutionChosen = isSelected;
            Utils.Utils.SetVisibility(_profilePictureForInstitutionTv, !isSelected);
            // Requests a new layout of the container after the label's visibility changed.
            _allInstitutionProfilesTextViewContainer.RequestLayout();
        }

        private void CreateView()
        {
            _progressBar = FindViewById<ProgressBar>(Resource.Id.generic_progressbar);
            _toolbar = FindViewById<Toolbar>(Resource.Id.main_tb);
            _leftBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.left_btn_tb);
            _rightBtnToolbar = _toolbar.FindViewById<ViewGroup>(Resource.Id.right_btn_tb);
            _rightBtnToolbarText = _toolbar.FindViewById<TextView>(Resource.Id.top_toolbar_right_btn_tb_text);
            _titleToolbar = _toolbar.FindViewById<TextView>(Resource.Id.top_toolbar_main_text_title);
            _profilePictureSectionContainer = FindViewById<ConstraintLayout>(Resource.Id.profile_picture_section_container);
            _rotateRightBtn = FindViewById<ImageView>(Resource.Id.rotateRightButton);
            _rotateLeftBtn = FindViewById<ImageView>(Resource.Id.rotateLeftButton);
            _aulaImageView = FindViewById<AulaPhotoView>(Resource.Id.aulaImageView);
            _aulaCheckbox = FindViewById<AulaCheckbox>(Resource.Id.profile_picture_all_institutions_aula_checkbox);
            _chooseAllProfilesLayout = FindViewById<LinearLayout>(Resource.Id.profile_picture_all_institutions_container);
            _allInstitutionProfilesTextViewContainer = FindViewById<ConstraintLayout>(Resource.Id.all_institution_profile_text_view_container);
            _profilePictureForInstitutionTv = FindViewById<TextView>(Resource.Id.profile_picture_institution_title);
            _profilePictureForAllInstitutionTv = FindViewById<TextView>(Resource.Id.profile_picture_all_institutions_title);
            _profilePictureOverlay = FindViewById<OverlayWithTransparentCircleView>(Resource.Id.profile_picture_overlay);
            _aulaCheckbox.MakeBoldText(true);
            SetupImageView();
        }

        private void SetupImageView()
        {
            _aulaImageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            // Applied here at creation because OnConfigurationChanged runs only on later changes.
            UpdateProfilePictureConstraintsBasedOnOrientation();
        }

        private void UpdateProfilePictureConstraintsBasedOnOrientation()
        {
            ConstraintSet constraintSet = new();
            // Clone copies the container's current constraints, so ApplyTo changes only the
            // image's bottom constraint.
            constraintSet.Clone(_profilePictureSectionContainer);

            // In landscape the image's bottom is tied to the parent's bottom, bounding its height
            // by the container. In portrait that constraint is removed, and the size comes from
            // the image's remaining constraints.
            if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
                constraintSet.Connect(_aulaImageView.Id, (int)ConstraintSet.Bottom, (int)ConstraintSet.ParentId, (int)ConstraintSet.Bottom);
            else
                constraintSet.Clear(_aulaImageView.Id, (int)ConstraintSet.Bottom);

            constraintSet.ApplyTo(_profilePictureSectionContainer);
        }

        private void SetupNavBar()
        {
            _toolbar.SetBackgroundColor(Resources.GetColor(Resource.Color.aula_white, Theme));
            // Invisible rather than Gone keeps the left slot's space, so the toolbar keeps its
            // spacing.
            _leftBtnToolbar.Visibility = ViewStates.Invisible;
            _rightBtnToolbarText.SetTextColor(Resources.GetColor(Resource.Color.aula_black, Theme));
            _titleToolbar.SetTextColor(Resources.GetColor(Resource.Color.aula_black, Theme));
            _titleToolbar.Text = ProfilePictureValidateAndRotatePageViewModel.TITLE;
            _rightBtnToolbarText.Text = MasterDataViewModel.TEXT_PROFILE_PICTURE_SAVE;
        }

        /// <summary>
        /// Runs as a click action, so it is async void. The finally block hides the progress bar on
        /// every exit, including the early return when GetCroppedImage yields null and an
        /// unsuccessful ChangePicture.
        /// </summary>
        private async void UploadPicture()
        {
            try
            {
                StartLoading();

                var bitmap = _aulaImageView.GetCroppedImage();
                if(bitmap == null)
                    return;  

                AndroidUploadProfilePictureModel uploadImage =
                    new AndroidUploadProfilePictureModel(this, _activityArguments.ProfileImageFile, bitmap);

                // The upload runs on a thread-pool thread. The screen is closed and the callback
                // invoked, back on the main thread, only when ChangePicture returns true; a false
                // result leaves the screen open.
                await Task.Run(async () =>
                                   {
                                       if (await _activityArguments.MasterDataVM.MasterData.ChangePicture(uploadImage,
                                               _activityArguments.InstitutionProfile.InstitutionProfileId, _activityArguments.ProfilePictureValidateAndRotateVm.IsAllInstitutionChosen))
                                           ThreadingUtils.ExecuteOnMainThread(() =>
                                                                                  {
                                                                                      // Finish is called before the callback, which
                                                                                      // receives the all-institutions choice.
                                                                                      GoBack(this, null);
                                                                                      _activityArguments.OnProfileImageSent?.Invoke(_activityArguments
                                                                                          .ProfilePictureValidateAndRotateVm.IsAllInstitutionChosen);
                                                                                  });
                                   });
            }
            finally
            {
                StopLoading();
            }
        }

        private void StopLoading()
        {
            // Posted through MAUI's MainThread, so StartLoading and StopLoading work from any
            // thread; the change appears when the main thread runs the queued action.
            Microsoft.Maui.ApplicationModel
                .MainThread
                .BeginInvokeOnMainThread(() =>
                                         {
                                             Utils.Utils.SetVisibility(_progressBar, false);
                                         });
        }

        private void StartLoading()
        {
            Microsoft.Maui.ApplicationModel
                .MainThread
                .BeginInvokeOnMainThread(() =>
                                         {
                                             Utils.Utils.SetVisibility(_progressBar, true);
                                         });
        }

        private void GoBack(object? sender, EventArgs? eventArgs)
        {
            Finish();
        }

        private void RotateLeftClicked()
        {
            // The turn is recorded on the file model that is later passed to the upload model,
            // while HandleRotation turns the displayed image by the same 90 degrees (negative for
            // left).
            _activityArguments.ProfileImageFile.ImageRotationModel.RotateLeft();
            HandleRotation(-90);
        }

        private void RotateRightClicked()
        {
            _activityArguments.ProfileImageFile.ImageRotationModel.RotateRight();
            HandleRotation(90);
        }

        private void HandleRotation(int degree)
        {
            _aulaImageView.SetRotationBy(degree);
        }


        /// <summary>
        /// Passed through the static field rather than the Intent, so it can carry live view models
        /// and a callback.
        /// </summary>
        public class ProfilePictureValidateAndRotateActivityArguments
        {
            public ProfilePictureValidateAndRotatePageViewModel ProfilePictureValidateAndRotateVm;
            public MasterDataViewModel MasterDataVM;

            /// <summary>
            /// Null when the page view model's image is not an AndroidMediaFileModel, because the
            /// cast uses as.
            /// </summary>
            public AndroidMediaFileModel ProfileImageFile => ProfilePictureValidateAndRotateVm.ProfileImageViewModel as AndroidMediaFileModel;
            public InstitutionProfileMasterDataViewModel InstitutionProfile => ProfilePictureValidateAndRotateVm.InstitutionProfile; 
            /// <summary>
            /// Invoked after a successful upload with the all-institutions choice; the
            /// null-conditional call lets it be left unset.
            /// </summary>
            public Action<bool> OnProfileImageSent { get; set; }

            public ProfilePictureValidateAndRotateActivityArguments(MasterDataViewModel masterdataViewModel, ProfilePictureValidateAndRotatePageViewModel profilePictureValidateAndRotatePageVM)
            {
                MasterDataVM = masterdataViewModel;
                ProfilePictureValidateAndRotateVm = profilePictureValidateAndRotatePageVM;
            } 
        }
    }
}
