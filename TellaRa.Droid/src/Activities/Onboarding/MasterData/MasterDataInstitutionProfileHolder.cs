/*
 * Builds and drives the Android view for one institution profile's master data: name, address,
 * picture, birthday, contact fields, custody and relation rows. GetView inflates the layout and
 * runs the constructor. The constructor stores the flags, finds every child view in BindView,
 * applies labels and autofill settings in InitStaticValues, and wires the picture section and
 * media picker in SetupProfileLayout. GetView then calls BindViewModelToViews to copy data from
 * the view model into the views. Contact fields write their text back into the shared view model
 * and register with its ControlValidationManager, and user actions leave through the public
 * callback properties.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.CustomViews.Attachment;
using TellaRa.Droid.Utils;
using TellaRa.Droid.ViewModels;
using TellaRa.Droid.Views.AulaImageAbbreviation;
using TellaRa.Enums;
using Java.Lang;
using TellaRa.Plugins.ControlValidationManager;
using TellaRa.ViewModels;
using TellaRa.ViewModels.MasterData;
using Microsoft.Maui.ApplicationModel;
using InstitutionProfileMasterDataViewModel = TellaRa.ViewModels.MasterData.InstitutionProfileMasterDataViewModel;
using TellaRa.Utils;
using MasterDataViewModel = TellaRa.ViewModels.MasterData.MasterDataViewModel;

namespace TellaRa.Droid.Activities.Onboarding.MasterData
{
    /// <summary>
    /// Keeps references to the inflated views and the profile view model, so callers can reach
    /// individual views and set callbacks after GetView returns.
    /// </summary>
    public class MasterDataInstitutionProfileHolder : Java.Lang.Object
    {
        /// <summary>
        /// Order matters here. BindView must run first because InitStaticValues and
        /// SetupProfileLayout dereference the views it finds. InitStaticValues also hides the
        /// picture buttons before SetupProfileLayout may show them again. No data is bound here;
        /// GetView calls BindViewModelToViews afterwards.
        /// </summary>
        public MasterDataInstitutionProfileHolder(View view, bool isChild, InstitutionProfileMasterDataViewModel institutionProfile,
            AulaFilePickerEnum profilePictureMediaPicker, bool isOnboarding = false, bool isProfile = false,
            bool isEditMode = false, InstitutionProfileMasterDataViewModel searchedContact = null)
        {
            View = view;
            _isChild = isChild;
            _isProfile = isProfile;
            _institutionProfile = institutionProfile;
            // Edit mode is stored on the view model, not on the holder, so _canEditData,
            // SetFieldsToUneditable, OnContactFieldClicked and HideFieldInReadOnlyIfNotFilled all
            // read it back from there.
            _institutionProfile.IsEditMode = isEditMode;
            _isEmployee = institutionProfile.IsEmployee;
            _searchedContact = searchedContact;
            _isOnboarding = isOnboarding;

            BindView(view);
            InitStaticValues();

            SetupProfileLayout(view, profilePictureMediaPicker);
        }

        /// <summary>
        /// Shows the change and delete picture controls only on a profile screen whose view model
        /// allows editing the picture. The media picker is created and both change buttons are
        /// wired in every case, so the onboarding button works even when the profile section is
        /// hidden.
        /// </summary>
        private void SetupProfileLayout(
            View view,
            AulaFilePickerEnum profilePictureMediaPicker)
        {
            if (_isProfile && _institutionProfile.AllowToShowEditProfilePicture)
            {

                ProfilePictureSectionContainerView.Visibility = ViewStates.Visible;
                ChangeProfilePictureButton.SetVisibility(_institutionProfile.AllowToShowEditProfilePicture);
                ChangeProfilePictureIcon.SetVisibility(_institutionProfile.AllowToShowEditProfilePicture);
                OnboardingProfilePicture?.SetVisibility(_institutionProfile.AllowToShowEditProfilePicture);
                // Greys the change text when the current user may not edit the picture. The button
                // stays visible and still has its click handler; only its color differs.
                ChangeProfilePictureButton.SetTextColor(ColorUtils.GetColor(view.Context, _institutionProfile?.CurrentUserCanEditProfilePicture == false ? Resource.Color.grey_profile : Resource.Color.secondaryColor ));
                // The delete button and the delete icon both follow
                // CurrentUserCanDeleteProfilePicture. A user who may see the section but not
                // delete sees only the change controls.
                DeleteProfilePictureButton.Visibility = DeleteProfilePictureIcon.Visibility = _institutionProfile.CurrentUserCanDeleteProfilePicture ? ViewStates.Visible : ViewStates.Gone;
                DeleteProfilePictureButton.Click += OnDeleteProfilePictureButtonClicked;
                DeleteProfilePictureButton.Text = MasterDataViewModel.TEXT_DELETE_PICTURE;
            }
            else
            {
                ProfilePictureSectionContainerView.Visibility = ViewStates.Gone;
            }

            // The picker is anchored to the onboarding button during onboarding and to the profile
            // button otherwise. When picking completes, the picker calls OnFinishedPickingFiles,
            // which passes the files on to OnUpdateProfilePicture.
            _androidMediaPickerPlugin = new AndroidMediaPickerPlugin(profilePictureMediaPicker, View.Context, false);
            _androidMediaPickerPlugin.OnFinishedPickingFiles += OnFinishedPickingFiles;
            _androidMediaPickerPlugin.SetCallerView(_isOnboarding ? OnboardingChangePictureButton : ChangeProfilePictureButton);
            ChangeProfilePictureButton.Click += OnChangeProfilePictureButtonClicked;
            ChangeProfilePictureButton.Text = MasterDataViewModel.TEXT_CHANGE_PICTURE;
            OnboardingChangePictureButton.Click += OnChangeProfilePictureButtonClicked;
            // MasterDataViewModel chooses the onboarding button text from the current picture URL.
            // That URL is null when there is no image view model or URL provider. The lower-cased
            // text also serves as the button's accessibility description, or an empty string if
            // the text is null.
            OnboardingChangePictureButton.Text = MasterDataViewModel.GetChangeButtonText(_institutionProfile?.GetImageViewModel(false)?.UrlProvider?.Url);
            OnboardingChangePictureButton.ContentDescription = OnboardingChangePictureButton.Text?.ToLower() ?? string.Empty;
        }

        /// <summary>
        /// Sets labels, accessibility descriptions, input types and icons that do not depend on the
        /// profile's data. The AulaEmail field is configured here only when the holder is for a
        /// profile screen.
        /// </summary>
        private void InitStaticValues()
        {
            SetAutofill(EmailValidationField, InputTypes.TextVariationEmailAddress, new[] { "emailAddress", "email-validation" }, _isChild);
            EmailValidationField.SetImage(Resource.Drawable.ic_email);

            MobilePhoneValidationField.LabelText = MasterDataViewModel.TEXT_MOBILE_PHONE_LABEL;
            MobilePhoneValidationField.Label.ContentDescription = MasterDataViewModel.TEXT_MOBILE_PHONE_WATERMARK;
            HomePhoneValidationField.LabelText = MasterDataViewModel.TEXT_HOME_PHONE_LABEL;
            HomePhoneValidationField.Label.ContentDescription = MasterDataViewModel.TEXT_HOME_PHONE_WATERMARK;
            WorkPhoneValidationField.LabelText = MasterDataViewModel.TEXT_WORK_PHONE_LABEL;
            WorkPhoneValidationField.Label.ContentDescription = MasterDataViewModel.TEXT_WORK_PHONE_WATERMARK;
            EmailValidationField.LabelText = MasterDataViewModel.TEXT_EMAIL_LABEL;
            EmailValidationField.Label.ContentDescription = MasterDataViewModel.TEXT_EXTERNAL_MAIL_WATERMARK;

            // The description field accepts multiple lines, unlike the phone and email fields set
            // up above.
            DescriptionValidationField.EnableMultipleLines();
            DescriptionValidationField.LabelText = MasterDataViewModel.TEXT_DESCRIPTION_LABEL;
            DescriptionValidationField.Label.ContentDescription = MasterDataViewModel.TEXT_BOARDMEMBER_DESCRIPTION_WATERMARK;

            if (_isProfile)
            {
                SetAutofill(AulaEmail, InputTypes.TextVariationEmailAddress, new[] { "emailAddress", "email" }, _isChild);
                AulaEmail.SetImage(Resource.Drawable.ic_email);
            }

            SetAutofill(EmailValidationField, InputTypes.TextVariationEmailAddress, new[] { "emailAddress", "email-validation" }, _isChild);
            EmailValidationField.SetImage(Resource.Drawable.ic_email);

            // Starts every picture change and delete control hidden. SetupProfileLayout runs next
            // and shows them again only when the profile screen allows it.
            ChangeProfilePictureButton.Visibility = ViewStates.Gone;
            DeleteProfilePictureButton.Visibility = ViewStates.Gone;
            ChangeProfilePictureIcon.Visibility = ViewStates.Gone;
            DeleteProfilePictureIcon.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Finds each child view by id in the inflated layout and assigns it to its property. It
        /// also sets the visibility of the name layouts and the autofill settings, so
        /// _isOnboarding, _isChild and _institutionProfile must be set before it runs.
        /// </summary>
        private void BindView(View view)
        {
            OnboardingNameLayout = view.FindViewById<LinearLayout>(Resource.Id.profileNameLayout);
            NameLayout = view.FindViewById<LinearLayout>(Resource.Id.InstitutionNameLayoutContainer);
            // Only one of the two name layouts is shown: the onboarding one during onboarding, the
            // institution one otherwise.
            OnboardingNameLayout?.SetVisibility(_isOnboarding);
            NameLayout?.SetVisibility(!_isOnboarding);

            OnboardingProfilePicture = view.FindViewById<AulaImageAbbreviation>(Resource.Id.onboardingProfilePicture);
            OnboardingChangePictureButton = view.FindViewById<Button>(Resource.Id.onboardingChangePicture);
            OnboardingChangePictureButton?.SetVisibility(_institutionProfile.AllowToShowEditProfilePicture);
            OnboardingChangePictureButton.SetTextColor(ColorUtils.GetColor(view.Context, Resource.Color.org_primary));
            OnboardingNameLabel = view.FindViewById<TextView>(Resource.Id.onboardingNameTextView);
            OnboardingStreetLabel = view.FindViewById<TextView>(Resource.Id.onboardingStreetTextView);
            OnboardingPostalLabel = view.FindViewById<TextView>(Resource.Id.onboardingPostalTextView);

            InstitutionNameTextView = view.FindViewById<TextView>(Resource.Id.InstitutionNameTextViewValue);
            ProfilePicImageView = view.FindViewById<AulaImageAbbreviation>(Resource.Id.employeeProfilePicimageView);
            NameTextView = view.FindViewById<TextView>(Resource.Id.nameTextView);
            AddressTextView = view.FindViewById<TextView>(Resource.Id.addressTextView);
            PostalCodeTextView = view.FindViewById<TextView>(Resource.Id.postalCodeTextView);
            BirthDayTextView = view.FindViewById<TextView>(Resource.Id.birthday_content_textView);
            _hasCustodyStaticTextView = view.FindViewById<TextView>(Resource.Id.text_has_custody);
            _hasCustodyTextView = view.FindViewById<TextView>(Resource.Id.has_custody_content_textView);
            _relationStaticTextView = view.FindViewById<TextView>(Resource.Id.text_relation);
            _relationTextView = view.FindViewById<TextView>(Resource.Id.relation_content_textView);
            LoadingLayout = view.FindViewById<ViewGroup>(Resource.Id.loading_state_container);
            ProfileDataLayout = view.FindViewById<LinearLayout>(Resource.Id.profile_data);

            ProfilePictureSectionContainerView = view.FindViewById<LinearLayout>(Resource.Id.profile_picture_change_section_container);
            ChangeProfilePictureButton = view.FindViewById<TextView>(Resource.Id.change_picture_button);
            DeleteProfilePictureButton = view.FindViewById<TextView>(Resource.Id.delete_picture_button);
            ChangeProfilePictureIcon = view.FindViewById<ImageView>(Resource.Id.change_picture_icon);
            DeleteProfilePictureIcon = view.FindViewById<ImageView>(Resource.Id.delete_picture_icon);

            MobilePhoneValidationField = view.FindViewById<Views.AulaValidationField.AulaMasterDataValidationField>(Resource.Id.mobilePhone);
            // By default only the mobile number is offered to autofill, while home and work
            // numbers are excluded. For a child, SetAutofill excludes all three.
            SetAutofill(MobilePhoneValidationField, InputTypes.ClassPhone, new[] { "phone", "mobile" }, _isChild, ImportantForAutofill.Yes);
            HomePhoneValidationField = view.FindViewById<Views.AulaValidationField.AulaMasterDataValidationField>(Resource.Id.homePhone);
            SetAutofill(HomePhoneValidationField, InputTypes.ClassPhone, new[] { "phone", "home" }, _isChild, ImportantForAutofill.NoExcludeDescendants);
            WorkPhoneValidationField = view.FindViewById<Views.AulaValidationField.AulaMasterDataValidationField>(Resource.Id.workPhone);
            SetAutofill(WorkPhoneValidationField, InputTypes.ClassPhone, new[] { "phone", "work" }, _isChild, ImportantForAutofill.NoExcludeDescendants);

            DescriptionValidationField = view.FindViewById<Views.AulaValidationField.AulaMasterDataValidationField>(Resource.Id.institutionProfileDescription);
            EmailValidationField = view.FindViewById<Views.AulaValidationField.AulaMasterDataValidationField>(Resource.Id.email);
            SetAutofill(EmailValidationField, InputTypes.TextVariationEmailAddress, new[] { "emailAddress", "email-validation" }, _isChild);

            AdressLayout = view.FindViewById<LinearLayout>(Resource.Id.addressLayout);
            PrivatePhoneLayout = view.FindViewById<LinearLayout>(Resource.Id.contactSection);

            AulaEmail = view.FindViewById<Views.AulaValidationField.AulaMasterDataValidationField>(Resource.Id.aulaEmail);
            SetAutofill(AulaEmail, InputTypes.TextVariationEmailAddress, new[] { "emailAddress", "email" }, _isChild);
        }

        public TextView OnboardingPostalLabel { get; set; }

        public TextView OnboardingStreetLabel { get; set; }

        public TextView OnboardingNameLabel { get; set; }

        public Button OnboardingChangePictureButton { get; set; }

        public AulaImageAbbreviation OnboardingProfilePicture { get; set; }

        public LinearLayout NameLayout { get; set; }

        public LinearLayout OnboardingNameLayout { get; set; }

        /// <summary>
        /// Sets the input type on every SDK version. Autofill hints and importance are set only on
        /// API level 26 and later, where the Android autofill framework exists. For a child the
        /// isImportant argument is ignored and the field and its descendants are excluded. For
        /// example, a child's mobile phone field gets NoExcludeDescendants instead of Yes.
        /// </summary>
        private void SetAutofill(Views.AulaValidationField.AulaMasterDataValidationField view,InputTypes inputType, string[] autofillHint, bool isChild = false, ImportantForAutofill isImportant = ImportantForAutofill.Yes)
        {
            view.InputType = inputType;
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                view.SetAutofillHints(autofillHint);
                view.ImportantForAutofill = isChild ? ImportantForAutofill.NoExcludeDescendants : isImportant;
            }
        }

        /// <summary>
        /// Hands the profile view model to the OnDeleteProfilePicture subscriber; nothing happens
        /// when no callback is set.
        /// </summary>
        private void OnDeleteProfilePictureButtonClicked(object sender, EventArgs ev)
        {
            OnDeleteProfilePicture?.Invoke(_institutionProfile);
        }

        /// <summary>
        /// The handler is async void because it is an event handler. When communication is blocked,
        /// only the dialog is shown and the picker stays closed.
        /// </summary>
        private async void OnChangeProfilePictureButtonClicked(object sender, EventArgs e)
        {
            if (_institutionProfile.HasBlockedCommunication)
            {
                await _institutionProfile.ShowDialogUserHasBlockedCommunication();
                return;
            }
            _androidMediaPickerPlugin.Show();
        }

        /// <summary>
        /// Forwards the picked files together with this holder's profile; the picker type argument
        /// is not used.
        /// </summary>
        private void OnFinishedPickingFiles(IMetaDataFileViewModel[] files, AulaFilePickerEnum types)
        {
            OnUpdateProfilePicture?.Invoke(_institutionProfile, files);
        }

        /// <summary>
        /// GetView calls this after the constructor. Handlers are attached with +=, so each call
        /// adds another set of subscriptions.
        /// </summary>
        private void BindViewModelToViews()
        {
            InstitutionNameTextView.Text = _institutionProfile.InstitutionName;
            InstitutionNameTextView.ContentDescription = _institutionProfile.InstitutionName;

            // The profile images are set on the main thread through a posted action, so they may
            // appear after the text fields have been filled.
            SetOnboardingProfileImage(_institutionProfile);

            NameTextView.Text = _institutionProfile.DisplayNameText;
            OnboardingNameLabel.Text = _institutionProfile.DisplayNameText;

            AddressTextView.Text = _institutionProfile.StreetName;
            PostalCodeTextView.Text = _institutionProfile.PostalCodeString;
            // The address and postal lines are hidden when empty, so a profile without an address
            // shows no blank rows.
            AddressTextView.SetVisibility(!_institutionProfile.StreetName.IsNullOrEmpty());
            PostalCodeTextView.SetVisibility(!_institutionProfile.PostalCodeString.IsNullOrEmpty());

            OnboardingStreetLabel.Text = _institutionProfile.StreetName;
            OnboardingPostalLabel.Text = _institutionProfile.PostalCodeString;

            // The onboarding labels additionally require a value that is not only whitespace. A
            // street name of a single space therefore hides the onboarding street label.
            OnboardingStreetLabel.SetVisibility(!_institutionProfile.StreetName.IsNullOrEmpty() && !string.IsNullOrWhiteSpace(_institutionProfile.StreetName));
            OnboardingPostalLabel.SetVisibility(!_institutionProfile.PostalCodeString.IsNullOrEmpty() && !string.IsNullOrWhiteSpace(_institutionProfile.PostalCodeString));

            // A long press on the address area reports FullAddressString and the layout as sender.
            // The address is read when the press happens, not when the handler is attached.
            AdressLayout.LongClick += delegate (object obj, View.LongClickEventArgs args)
            {
                OnAddressClicked?.Invoke(_institutionProfile.FullAddressString, obj);
            };

            BirthDayTextView.Text = _institutionProfile.Birthday;
            BirthDayTextView.SetVisibility(_institutionProfile.ShowBirthday);

            // Without permission to view contact information, the data block and the custody and
            // relation rows are hidden. On a profile screen, CreateViewAdditionsForProfile runs
            // later and can set the custody and relation rows visible again.
            if (_institutionProfile.CurrentUserCanViewContactInformation)
            {
                ProfileDataLayout.SetVisibility(true);
            }
            else
            {
                ProfileDataLayout.SetVisibility(false);
                _hasCustodyStaticTextView.SetVisibility(false);
                _hasCustodyTextView.SetVisibility(false);
                _relationStaticTextView.SetVisibility(false);
                _relationTextView.SetVisibility(false);
            }


            // Each contact field below follows the same pattern. It takes its initial text from
            // the view model and gets a watermark hint. A focus-loss handler and a TextToModel
            // handler both write the text back, and a validation subscription is keyed by the
            // property name. It also gets the read-mode click handler and takes its visibility
            // from the matching Show flag.
            EmailValidationField.Text = _institutionProfile.ExternalEmail;
            EmailValidationField.Hint = MasterDataViewModel.TEXT_EXTERNAL_MAIL_WATERMARK;
            EmailValidationField.EditTextFocusChange = MailFocusChange;
            EmailValidationField.TextToModel += () =>
            {
                _institutionProfile.ExternalEmail = EmailValidationField.Text;
            };
            // nameof yields the plain property name, here "ExternalEmail", which is the key this
            // field is subscribed under.
            _institutionProfile.ControlValidationManager.SubscribeValidation(EmailValidationField, nameof(_institutionProfile.ExternalEmail));
            EmailValidationField.Click += OnContactFieldClicked;
            EmailValidationField.SetVisibility(_institutionProfile.ShowExternalEmail);

            MobilePhoneValidationField.Text = _institutionProfile.MobilePhoneNumber;
            MobilePhoneValidationField.Hint = MasterDataViewModel.TEXT_MOBILE_PHONE_WATERMARK;
            MobilePhoneValidationField.EditTextFocusChange = MobilePhoneFocusChange;
            MobilePhoneValidationField.TextToModel += () =>
            {
                _institutionProfile.MobilePhoneNumber = MobilePhoneValidationField.Text;
            };
            _institutionProfile.ControlValidationManager.SubscribeValidation(MobilePhoneValidationField, nameof(_institutionProfile.MobilePhoneNumber));
            MobilePhoneValidationField.Click += OnContactFieldClicked;
            MobilePhoneValidationField.SetVisibility(_institutionProfile.ShowMobilePhoneNumber);

            HomePhoneValidationField.Text = _institutionProfile.HomePhoneNumber;
            HomePhoneValidationField.Hint = MasterDataViewModel.TEXT_HOME_PHONE_WATERMARK;
            HomePhoneValidationField.EditTextFocusChange = HomePhoneFocusChange;
            HomePhoneValidationField.TextToModel += () =>
            {
                _institutionProfile.HomePhoneNumber = HomePhoneValidationField.Text;
            };
            _institutionProfile.ControlValidationManager.SubscribeValidation(HomePhoneValidationField, nameof(_institutionProfile.HomePhoneNumber));
            HomePhoneValidationField.Click += OnContactFieldClicked;
            HomePhoneValidationField.SetVisibility(_institutionProfile.ShowHomePhoneNumber);

            WorkPhoneValidationField.Text = _institutionProfile.WorkPhoneNumber;
            WorkPhoneValidationField.Hint = MasterDataViewModel.TEXT_WORK_PHONE_WATERMARK;
            WorkPhoneValidationField.EditTextFocusChange = WorkPhoneFocusChange;
            WorkPhoneValidationField.TextToModel += () =>
            {
                _institutionProfile.WorkPhoneNumber = WorkPhoneValidationField.Text;
            };
            _institutionProfile.ControlValidationManager.SubscribeValidation(WorkPhoneValidationField, nameof(_institutionProfile.WorkPhoneNumber));
            WorkPhoneValidationField.Click += OnContactFieldClicked;
            WorkPhoneValidationField.SetVisibility(_institutionProfile.ShowWorkPhoneNumber);

            // The profile-only extras are applied only on the profile screen: internal email,
            // description, editability, custody and relation.
            if (_isProfile)
            {
                CreateViewAdditionsForProfile();
            }

            // Empty read-only fields are pruned only outside onboarding.
            if (!_isOnboarding)
            {
                HideFieldInReadOnlyIfNotFilled();
            }
        }

        /// <summary>
        /// Order matters here. The default edit-text backgrounds are applied first, so
        /// SetFieldsToUneditable can replace them with grey when in edit mode.
        /// </summary>
        private void CreateViewAdditionsForProfile()
        {
            // AulaEmail is only ever made visible here. When ShowInternalEmail is false, its
            // visibility stays as the layout defines it.
            if (_institutionProfile.ShowInternalEmail)
            {
                AulaEmail.Visibility = ViewStates.Visible;
                AulaEmail.Text = _institutionProfile.AulaEmail;
                AulaEmail.Hint = MasterDataViewModel.TEXT_AULA_MAIL;
            }

            // The description field drops its icon and saves its text on focus loss through
            // DecriptionFocusChange. Unlike the contact fields, it gets no TextToModel handler or
            // validation subscription here.
            if (_institutionProfile.ShouldShowProfileDescription)
            {
                DescriptionValidationField.Icon.Visibility = ViewStates.Gone;
                DescriptionValidationField.Visibility = ViewStates.Visible;
                DescriptionValidationField.Hint = MasterDataViewModel.TEXT_BOARDMEMBER_DESCRIPTION_WATERMARK;
                DescriptionValidationField.EditTextFocusChange = DecriptionFocusChange;
                DescriptionValidationField.Text = _institutionProfile.InstitutionProfileDescriptions;
            }

            EmailValidationField.ChangeEditTextBackground(colorId: Resource.Drawable.master_data_edit_text_background);
            HomePhoneValidationField.ChangeEditTextBackground(colorId: Resource.Drawable.master_data_edit_text_background);
            WorkPhoneValidationField.ChangeEditTextBackground(colorId: Resource.Drawable.master_data_edit_text_background);
            MobilePhoneValidationField.ChangeEditTextBackground(colorId: Resource.Drawable.master_data_edit_text_background);

            if (!_canEditData)
            {
                SetFieldsToUneditable();
            }
            else
            {
                SetFieldsToEditable();
            }

            // Description editability is decided apart from the contact fields: it needs edit mode
            // and CurrentUserCanEditProfileDescription. So the description can be editable while
            // phones and email are locked, or the reverse. A null view model makes the pattern
            // false.
            DescriptionValidationField.EditMode(_institutionProfile is {IsEditMode: true, CurrentUserCanEditProfileDescription: true});

            // The custody rows appear when staff or private viewers may see custody and a value is
            // known, and true or false maps to the yes or no text. A null HasCustody leaves both
            // rows as they were.
            if (_institutionProfile.StaffCanSeeCustody || _institutionProfile.PrivateCanSeeCustody)
            {
                if (_institutionProfile.HasCustody.HasValue)
                {
                    _hasCustodyStaticTextView.Visibility = ViewStates.Visible;
                    _hasCustodyTextView.Visibility = ViewStates.Visible;
                    _hasCustodyStaticTextView.Text = MasterDataViewModel.TEXT_HAS_CUSTODY;
                    _hasCustodyTextView.Text = _institutionProfile.HasCustody.Value ? MasterDataViewModel.TEXT_ANSWER_YES : MasterDataViewModel.TEXT_ANSWER_NO;
                }
            }

            if (_institutionProfile.CanSeeRelation)
            {
                // The relation row is shown unless the searched contact is a guardian. With no
                // searched contact, null != true holds, so the row is shown.
                if (_searchedContact?.IsGuardian != true)
                {
                    _relationStaticTextView.Visibility = ViewStates.Visible;
                    _relationTextView.Visibility = ViewStates.Visible;
                    _relationStaticTextView.Text = MasterDataViewModel.TEXT_RELATION;
                    _relationTextView.Text = _institutionProfile.relation;
                }
            }
        }

        /// <summary>
        /// Locks the four contact fields and greys the institution name. The grey edit-text
        /// background is applied only in edit mode. In read mode the fields keep the default
        /// background that CreateViewAdditionsForProfile set.
        /// </summary>
        private void SetFieldsToUneditable()
        {
            if (_institutionProfile.IsEditMode)
            {
                EmailValidationField.ChangeEditTextBackground(colorId: Resource.Color.greyProfileOnboarding);
                HomePhoneValidationField.ChangeEditTextBackground(colorId: Resource.Color.greyProfileOnboarding);
                WorkPhoneValidationField.ChangeEditTextBackground(colorId: Resource.Color.greyProfileOnboarding);
                MobilePhoneValidationField.ChangeEditTextBackground(colorId: Resource.Color.greyProfileOnboarding);
            }

            MobilePhoneValidationField.EditMode(false);
            HomePhoneValidationField.EditMode(false);
            WorkPhoneValidationField.EditMode(false);
            EmailValidationField.EditMode(false);
            InstitutionNameTextView.SetBackgroundColor(View.Resources.GetColor(Resource.Color.greyBackground, View.Context.Theme));
            InstitutionNameTextView.SetTextColor(View.Resources.GetColor(Resource.Color.grey, View.Context.Theme));
        }

        /// <summary>
        /// Counterpart of SetFieldsToUneditable. It leaves the edit-text backgrounds as
        /// CreateViewAdditionsForProfile set them and restores the normal institution name colors.
        /// </summary>
        private void SetFieldsToEditable()
        {

            MobilePhoneValidationField.EditMode(true);
            HomePhoneValidationField.EditMode(true);
            WorkPhoneValidationField.EditMode(true);
            EmailValidationField.EditMode(true);
            InstitutionNameTextView.SetBackgroundColor(View.Resources.GetColor(Resource.Color.grey, View.Context.Theme));
            InstitutionNameTextView.SetTextColor(View.Resources.GetColor(Resource.Color.org_primary, View.Context.Theme));
        }

        /// <summary>
        /// True only when the profile is in edit mode and the user may edit contact information; a
        /// null view model makes the pattern false. For example, IsEditMode true with
        /// CurrentUserCanEditContactInformation false gives false, so the fields are locked and
        /// shown grey.
        /// </summary>
        private bool _canEditData => _institutionProfile is { CurrentUserCanEditContactInformation: true, IsEditMode: true };

        /// <summary>
        /// Acts only in read mode, where tapping a contact field reports its text, the field itself
        /// and a contact type to OnContactInfoClicked. In edit mode the tap is ignored here.
        /// </summary>
        private void OnContactFieldClicked(object sender, EventArgs e)
        {
            if (_institutionProfile.IsEditMode)
            {
                return;
            }

            if (sender is Views.AulaValidationField.AulaMasterDataValidationField field)
            {
                var contactInfoType = ContactInfoTypeEnum.Other;
                // The mobile and email fields map to their own types. Any other field reaching
                // this point, which covers the home and work phone fields, maps to HomeNumber.
                if (field == MobilePhoneValidationField)
                {
                    contactInfoType = ContactInfoTypeEnum.MobileNumber;
                }
                else if (field == EmailValidationField)
                {
                    contactInfoType = ContactInfoTypeEnum.Email;
                }
                else
                {
                    contactInfoType = ContactInfoTypeEnum.HomeNumber;
                }

                OnContactInfoClicked?.Invoke(field.Text, field, contactInfoType);
            }
        }

        /// <summary>
        /// The work is posted to the main thread, so this can be called from code running
        /// elsewhere. Two image view models are used: the regular one for ProfilePicImageView and
        /// the onboarding variant for OnboardingProfilePicture, which may be absent from the
        /// layout.
        /// </summary>
        public void SetOnboardingProfileImage(InstitutionProfileMasterDataViewModel viewModel)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                var imageViewModel = viewModel.GetImageViewModel();
                var onboardingImageViewModel = viewModel.GetImageViewModel(isForOnboarding: true);

                // useNullThumbnailPicture is true only outside onboarding; the onboarding picture
                // never uses it.
                ProfilePicImageView.SetProfileImageOrInitials(imageViewModel, useNullThumbnailPicture: !_isOnboarding);
                OnboardingProfilePicture?.SetProfileImageOrInitials(onboardingImageViewModel, useNullThumbnailPicture: false);
            });
        }

        /// <summary>
        /// In the focus-change handlers the sender must be an EditText. Its text is written to the
        /// view model only when focus leaves, not while the user is typing.
        /// </summary>
        private void MobilePhoneFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!((EditText)sender).HasFocus)
            {
                _institutionProfile.MobilePhoneNumber = ((EditText)sender).Text;
            }
        }

        private void WorkPhoneFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!((EditText)sender).HasFocus)
            {
                _institutionProfile.WorkPhoneNumber = ((EditText)sender).Text;
            }
        }

        private void HomePhoneFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!((EditText)sender).HasFocus)
            {
                _institutionProfile.HomePhoneNumber = ((EditText)sender).Text;
            }
        }

        private void MailFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!((EditText)sender).HasFocus)
            {
                _institutionProfile.ExternalEmail = ((EditText)sender).Text;
            }
        }

        /// <summary>
        /// Applies the same focus-loss rule to the profile description text.
        /// </summary>
        private void DecriptionFocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!((EditText)sender).HasFocus)
            {
                _institutionProfile.InstitutionProfileDescriptions = ((EditText)sender).Text;
            }
        }

        /// <summary>
        /// Hides fields whose text is null or empty, but only in read mode; in edit mode empty
        /// fields stay visible.
        /// </summary>
        private void HideFieldInReadOnlyIfNotFilled(params Views.AulaValidationField.AulaMasterDataValidationField[] fields)
        {
            if (!_institutionProfile.IsEditMode)
            {
                fields.Where(field => string.IsNullOrEmpty(field.Text)).ForEach(field => field.Visibility = ViewStates.Gone);
            }
        }

        /// <summary>
        /// Only AulaEmail is pruned here; the contact fields take their visibility from their Show
        /// flags instead.
        /// </summary>
        private void HideFieldInReadOnlyIfNotFilled()
        {
            HideFieldInReadOnlyIfNotFilled(AulaEmail);
        }

        #region Factory

        /// <summary>
        /// Inflates the layout without attaching it to parentView, so the caller must add
        /// holder.View to a parent itself. It then builds the holder and binds the data. With the
        /// defaults you get a read-only, non-onboarding, non-profile view with a single-image
        /// picker.
        /// </summary>
        public static MasterDataInstitutionProfileHolder GetView(
            InstitutionProfileMasterDataViewModel instProfile,
            ViewGroup parentView,
            bool isChild,
            bool isProfile = false,
            bool isEditMode = false,
            bool isOnboarding = false,
            AulaFilePickerEnum profilePictureMediaPicker = AulaFilePickerEnum.SingleImage,
            InstitutionProfileMasterDataViewModel searchedContact = null)
        {

            var view = LayoutInflater.From(parentView.Context)?.Inflate(Resource.Layout.masterdata_institution_profile_view, parentView, false);
            var viewHolder = new MasterDataInstitutionProfileHolder(view, isChild, instProfile, profilePictureMediaPicker, isOnboarding, isProfile, isEditMode, searchedContact);
            viewHolder.BindViewModelToViews();

            return viewHolder;
        }
        #endregion

        /// <summary>
        /// BindView fills these view properties. Android returns null for an id missing from the
        /// layout, and some views, such as OnboardingProfilePicture and the name layouts, are
        /// accessed null-conditionally.
        /// </summary>
        public LinearLayout ProfilePictureSectionContainerView { get; private set; }
        public TextView InstitutionNameTextView { get; set; }
        public AulaImageAbbreviation ProfilePicImageView { get; set; }
        public TextView NameTextView { get; set; }
        public TextView AddressTextView { get; set; }
        public TextView PostalCodeTextView { get; set; }
        public TextView BirthDayTextView { get; set; }
        public TextView ChangeProfilePictureButton { get; set; }
        public TextView DeleteProfilePictureButton { get; set; }
        public ImageView ChangeProfilePictureIcon { get; set; }
        public ImageView DeleteProfilePictureIcon { get; set; }
        public ViewGroup LoadingLayout { get; set; }
        public Views.AulaValidationField.AulaMasterDataValidationField MobilePhoneValidationField { get; set; }
        public Views.AulaValidationField.AulaMasterDataValidationField HomePhoneValidationField { get; set; }
        public Views.AulaValidationField.AulaMasterDataValidationField WorkPhoneValidationField { get; set; }
        public Views.AulaValidationField.AulaMasterDataValidationField EmailValidationField { get; set; }
        public Views.AulaValidationField.AulaMasterDataValidationField DescriptionValidationField { get; set; }
        public Views.AulaValidationField.AulaMasterDataValidationField AulaEmail { get; set; }
        public LinearLayout AdressLayout { get; set; }
        public LinearLayout PrivatePhoneLayout { get; set; }

        /// <summary>
        /// Callbacks raised when a picture is picked or deleted, when a contact field is tapped in
        /// read mode, and when the address is long-pressed. They are invoked null-conditionally, so
        /// leaving them unset is allowed.
        /// </summary>
        public Action<InstitutionProfileMasterDataViewModel, IMetaDataFileViewModel[]> OnUpdateProfilePicture { get; set; }
        public Action<InstitutionProfileMasterDataViewModel> OnDeleteProfilePicture { get; set; }
        public LinearLayout ProfileDataLayout { get; set; }
        public Action<string, object, ContactInfoTypeEnum> OnContactInfoClicked;
        public Action<string, object> OnAddressClicked;

        /// <summary>
        /// Root of the inflated layout. Its Context and Resources supply colors, themes and the
        /// media picker's context.
        /// </summary>
        public readonly View View;

        private readonly bool _isChild;
        private readonly bool _isProfile;
        private readonly bool _isOnboarding;
        private readonly InstitutionProfileMasterDataViewModel _searchedContact;
        private readonly bool _isEmployee;
        private readonly InstitutionProfileMasterDataViewModel _institutionProfile;
        /// <summary>
        /// Created in SetupProfileLayout and opened by OnChangeProfilePictureButtonClicked.
        /// </summary>
        private AndroidMediaPickerPlugin _androidMediaPickerPlugin;
        /// <summary>
        /// The custody and relation rows are hidden when contact information cannot be viewed, and
        /// their text is filled in only by CreateViewAdditionsForProfile.
        /// </summary>
        private TextView _hasCustodyStaticTextView;
        private TextView _hasCustodyTextView;
        private TextView _relationStaticTextView;
        private TextView _relationTextView;
    }
}
