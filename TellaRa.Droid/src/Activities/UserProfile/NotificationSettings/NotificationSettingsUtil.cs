/*
 * Builds a vertical block of email fields for notification settings, with one title and one
 * validation field for each institution profile, all spaced by a shared 8dp margin. Each field
 * starts with the profile's ExternalEmail and writes edits back to it. The field is editable only
 * in edit mode when the profile allows contact edits. Outside edit mode, a tap passes the address
 * to the email handler. Each field is also registered with the profile's validation manager.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using TellaRa.Droid.Plugins.SpecialTextHandler;
using TellaRa.Droid.Utils;
using TellaRa.Droid.Views.AulaValidationField;
using TellaRa.ViewModels.MasterData;
using TellaRa.ViewModels.RemotePushNotifications;

namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    public static class NotificationSettingsUtil
    {
        public static LinearLayout CreateEmailTextFields(Context context, List<InstitutionProfileMasterDataViewModel> institutionProfiles, bool isEditMode)
        {
            // The 8dp gap is converted to pixels and rounded up; at a density of 1.33 it gives
            // 10.64, which becomes 11 px.
            int margin = (int) Math.Ceiling(Utils.Utils.GetPxFromDp(8, context));
            
            LinearLayout container = CreateContainer(context, margin);

            string emailTitle = NotificationSettingsEmailUtil.GetEmailTitleOrTitlePrefixText(institutionProfiles.Count);
            LinearLayout.LayoutParams baseLayoutParams = GetBaseLayoutParams(margin);
            
            // An empty list still yields the empty container, with its top and bottom margins.
            foreach(InstitutionProfileMasterDataViewModel institutionProfile in institutionProfiles)
            {
                // With one profile the shared title is used as it is; with several, each title
                // gets the institution name and a colon, for example "title School A:".
                string emailTitleText = institutionProfiles.Count == 1 ? emailTitle : $"{emailTitle} {institutionProfile.InstitutionName}:";
                TextView emailTitleTextView = CreateEmailTitle(context, emailTitleText, baseLayoutParams);
                
                AulaMasterDataValidationField emailTextField = CreateAndConfigureEmailTextField(context, isEditMode, institutionProfile, baseLayoutParams);

                // The title is added before its field, so each label sits directly above its
                // input.
                container.AddView(emailTitleTextView);
                container.AddView(emailTextField);
            }
            
            return container;
        }

        private static AulaMasterDataValidationField CreateAndConfigureEmailTextField(Context context, bool isEditMode, InstitutionProfileMasterDataViewModel institutionProfile, LinearLayout.LayoutParams baseLayoutParams)
        {
            AulaMasterDataValidationField emailTextField = CreateEmailTextField(context, institutionProfile, baseLayoutParams);
            ConfigureEmailTextField(isEditMode, institutionProfile, emailTextField);
                
            return emailTextField;
        }

        private static void ConfigureEmailTextField(bool isEditMode, InstitutionProfileMasterDataViewModel institutionProfile, AulaMasterDataValidationField emailTextField)
        {
            // Both conditions must hold; in edit mode, a profile without edit permission still
            // shows a read-only field.
            emailTextField.EditMode(isEditMode && institutionProfile.CurrentUserCanEditContactInformation);
                
            // Copies the field's text into ExternalEmail whenever the field raises TextToModel.
            emailTextField.TextToModel += () => institutionProfile.ExternalEmail = emailTextField.Text;
            
            if (!isEditMode)
            {
                // Only read-only fields get a tap action; a null address is passed as an empty
                // string, with the tapped view as sender.
                emailTextField.Click += async (sender, arg) =>
                    await SpecialTextControllerFactory.CreateEmail().Handle(institutionProfile.ExternalEmail ?? string.Empty, sender);
            }

            // The key matches the property the field writes, so validation results for
            // ExternalEmail attach to this field.
            institutionProfile.ControlValidationManager.SubscribeValidation(emailTextField, "ExternalEmail");
        }

        private static LinearLayout.LayoutParams GetBaseLayoutParams(int margin)
        {
            // Full width, wrap-content height and a top margin only; callers pass copies of these
            // parameters to each view instead of sharing this instance.
            LinearLayout.LayoutParams baseLayoutParams = new(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            baseLayoutParams.SetMargins(0, margin, 0, 0);

            return baseLayoutParams;
        }

        private static AulaMasterDataValidationField CreateEmailTextField(Context context, InstitutionProfileMasterDataViewModel institutionProfile, LinearLayout.LayoutParams baseLayoutParams) =>
            new AulaMasterDataValidationField(context)
            {
                Text = institutionProfile.ExternalEmail,
                Hint = MasterDataViewModel.TEXT_EXTERNAL_MAIL_WATERMARK,
                InputType = InputTypes.TextVariationEmailAddress,
                LayoutParameters = new LinearLayout.LayoutParams(baseLayoutParams)
            }.Apply(textField =>
            {
                textField.SetAutofillHints(View.AutofillHintEmailAddress);
                // The field's own title and icon area is hidden, because the separate TextView
                // built by CreateEmailTitle acts as its label.
                textField.SetTitleAndIconContainerVisibility(false);
            });

        /// <summary>
        /// SetTextAppearance runs after the initializer, so any text size the style defines
        /// replaces the 13 set here.
        /// </summary>
        private static TextView CreateEmailTitle(Context context, string emailTitleText, LinearLayout.LayoutParams baseLayoutParams) =>
            new TextView(context)
            {
                Text = emailTitleText,
                TextSize = 13,
                LayoutParameters = new LinearLayout.LayoutParams(baseLayoutParams)
            }.Apply(textView => { textView.SetTextAppearance(Resource.Style.AulaMedium); });

        private static LinearLayout CreateContainer(Context context, int margin)
        {
            LinearLayout.LayoutParams layoutParams = new(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            
            // Unlike the child views, the container gets both a top and a bottom margin, which
            // separates the whole block from its neighbours.
            layoutParams.SetMargins(0, margin, 0, margin);
            
            return new LinearLayout(context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = layoutParams
            };
        }
    }
}
