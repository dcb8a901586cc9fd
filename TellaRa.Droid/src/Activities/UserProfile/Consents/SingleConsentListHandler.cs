/*
 * Binds one row per consent response of a single institution profile, using a read-only or an
 * editable layout depending on the view model's EditMode, and writes switch changes back to that
 * view model. GetView finds the response from the profile index fixed in the constructor and the
 * row position. It reuses or inflates the matching layout and fills it through CreateViewItem or
 * CreateEditItem. Edit rows store their holder in each switch's Tag, so the change handlers can
 * find the row's response from the sender alone. After each change, the handlers compare the
 * profile's all-on and all-off flags with the copies taken at the last bind, and ask the owning
 * adapter to redraw the list if either has flipped.
 */
using Android.Views;
using TellaRa.Droid.Activities.UserProfile.Consents.ViewHolders;
using TellaRa.ViewModels.Consent;
using TellaRa.Droid.CustomViews;
using TellaRa.Droid.Utils;

namespace TellaRa.Droid.Activities.UserProfile.Consents
{
    public class SingleConsentListHandler
    {
        // Data stuff
        private ConsentListAdapter _parent;
        private ConsentViewModel _consentsVM;
        /// <summary>
        /// Copies of the profile's IsAllOn and IsAllOff, taken on every GetView; CheckForAllOnOrOff
        /// compares the current flags against them to detect a flip.
        /// </summary>
        private bool _allOnIsChecked, _allOffIsChecked;
        /// <summary>
        /// Index into InstitutionProfileConsents, fixed for the handler's life, while GetView's
        /// position indexes the responses inside that entry.
        /// </summary>
        private int InstProfPosition;
        #region HandleCreateView

        public SingleConsentListHandler(ConsentViewModel vmConsents, int position, ConsentListAdapter parent)
        {
            _parent = parent;
            _consentsVM = vmConsents;
            InstProfPosition = position;
        }

        public View GetView(int position, View convertView, ViewGroup parent)
        {
            // Example: with InstProfPosition 1 and position 3, this row binds
            // ConsentResponsesViewModel[3] of the second institution profile entry.
            SingleConsentResponseViewModel thisConsent = _consentsVM.InstitutionProfileConsents[InstProfPosition].ConsentResponsesViewModel[position];
            // The baseline is refreshed on every bind, so each list redraw resets what
            // CheckForAllOnOrOff compares against.
            _allOnIsChecked = _consentsVM.InstitutionProfileConsents[InstProfPosition].IsAllOn;
            _allOffIsChecked = _consentsVM.InstitutionProfileConsents[InstProfPosition].IsAllOff;
            if (_consentsVM.EditMode)
            {
                // A recycled view is reused only if its tag already holds an edit holder; a
                // view-mode row or an untagged view is replaced by a freshly inflated edit layout.
                if (convertView == null || convertView.Tag == null || convertView.Tag.GetType() != typeof(SingleConsentEditHolder))
                {
                    convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.single_consent_edit_item_layout, parent, false);
                }
                // The holder is rebuilt on every bind, even for a reused view, so its Position and
                // response belong to the row now shown; the switch handlers read both.
                convertView.Tag = new SingleConsentEditHolder(convertView, position, thisConsent);
                // Any consent that is not accept/decline gets the large three-switch layout;
                // accept/decline consents get the single small switch.
                convertView.Tag = CreateEditItem((SingleConsentEditHolder)convertView.Tag, thisConsent, !thisConsent.IsAcceptDeclineConsent);
                // Hidden consents are turned off here and shown consents are turned back on, so a
                // recycled row does not keep an earlier row's visibility.
                if (thisConsent.IsShown == false)
                {
                    Utils.Utils.SetVisibility(((SingleConsentEditHolder)convertView.Tag).ConsentLinearLayout, false);
                }
                else
                {
                    Utils.Utils.SetVisibility(((SingleConsentEditHolder)convertView.Tag).ConsentLinearLayout, true);
                }

                // While the response's ValidationFlag is set, validation of this response is run
                // again on every bind.
                if (thisConsent.ValidationFlag == true)
                {
                    TellaRa.Utils.ValidationPattern.Helpers.ValidatorManager.Validate(thisConsent, true, true);
                }
            }
            else
            {
                // Unlike edit mode, the view holder is built only when a layout is inflated; a
                // reused view keeps its holder, and only the holder's contents are refilled below.
                if (convertView == null || convertView.Tag == null || convertView.Tag.GetType() != typeof(SingleConsentViewHolder))
                {
                    convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.single_consent_view_item_layout, parent, false);
                    convertView.Tag = new SingleConsentViewHolder(convertView, thisConsent.ConsentId, position);
                }
                convertView.Tag = CreateViewItem((SingleConsentViewHolder)convertView.Tag, thisConsent, !thisConsent.IsAcceptDeclineConsent);

                if (thisConsent.IsShown == false)
                {
                    Utils.Utils.SetVisibility(((SingleConsentViewHolder)convertView.Tag).ConsentLinearLayout, false);
                }
                else
                {
                    Utils.Utils.SetVisibility(((SingleConsentViewHolder)convertView.Tag).ConsentLinearLayout, true);
                }
            }
            return convertView;
        }


        /// <summary>
        /// Fills a read-only row. Large consents show the description and up to three labelled
        /// option rows, each shown according to the response's ShouldShow flag. Small consents put
        /// the description and answer in the first row and hide the other two.
        /// </summary>
        private SingleConsentViewHolder CreateViewItem(SingleConsentViewHolder consentItemHolder, SingleConsentResponseViewModel thisConsent, bool isLarge)
        {
            if (isLarge)
            {
                consentItemHolder.ConsentDescriptionTextView.Text = thisConsent.ConsentDescription;
                Utils.Utils.SetVisibility(consentItemHolder.ConsentDescriptionTextView, true);
                Utils.Utils.SetVisibility(consentItemHolder.FirstConsentLinearLayout,
                    thisConsent.ShouldShowFirstLargeConsentSwitch);
                Utils.Utils.SetVisibility(consentItemHolder.SecondConsentLinearLayout,
                    thisConsent.ShouldShowSecondLargeConsentSwitch);
                Utils.Utils.SetVisibility(consentItemHolder.ThirdConsentLinearLayout,
                    thisConsent.ShouldShowThirdLargeConsentSwitch);
                consentItemHolder.FirstConsentTextView.Text = ConsentViewModel.TEXT_OPTION_CLASS;
                consentItemHolder.SecondConsentTextView.Text = ConsentViewModel.TEXT_OPTION_YEAR;
                consentItemHolder.ThirdConsentTextView.Text = ConsentViewModel.TEXT_OPTION_INSTITUTION;
                // Only a true value shows the on text; false or any other value shows the off
                // text.
                consentItemHolder.FirstConsentAnswerTextView.Text =
                    thisConsent.FirstLargeConsentSwitch == true
                        ? ConsentViewModel.TEXT_CONSENT_ON
                        : ConsentViewModel.TEXT_CONSENT_OFF;
                consentItemHolder.SecondConsentAnswerTextView.Text =
                    thisConsent.SecondLargeConsentSwitch == true
                        ? ConsentViewModel.TEXT_CONSENT_ON
                        : ConsentViewModel.TEXT_CONSENT_OFF;
                consentItemHolder.ThirdConsentAnswerTextView.Text =
                    thisConsent.ThirdLargeConsentSwitch == true
                        ? ConsentViewModel.TEXT_CONSENT_ON
                        : ConsentViewModel.TEXT_CONSENT_OFF;
            }
            else
            {
                // Each branch sets visibility both ways, because the row may be a recycled one
                // that last showed the other kind of consent.
                Utils.Utils.SetVisibility(consentItemHolder.FirstConsentLinearLayout, true);
                Utils.Utils.SetVisibility(consentItemHolder.SecondConsentLinearLayout, false);
                Utils.Utils.SetVisibility(consentItemHolder.ThirdConsentLinearLayout, false);
                consentItemHolder.FirstConsentTextView.Text = thisConsent.ConsentDescription;
                consentItemHolder.FirstConsentAnswerTextView.Text =
                    thisConsent.SmallConsentSwitch == true
                        ? ConsentViewModel.TEXT_CONSENT_ON
                        : ConsentViewModel.TEXT_CONSENT_OFF;

                Utils.Utils.SetVisibility(consentItemHolder.ConsentDescriptionTextView, false);
            }

            return consentItemHolder;
        }

        /// <summary>
        /// Fills an editable row and wires its switches. The holder is written into each used
        /// switch's Tag so the handlers can reach Position and the response. Values are set while
        /// the handlers are detached. Each used switch, and the shared error layout, is subscribed
        /// to validation under the response's property names.
        /// </summary>
        private SingleConsentEditHolder CreateEditItem(SingleConsentEditHolder consentItemHolder,
            SingleConsentResponseViewModel thisConsent, bool isLarge)
        {
            if (isLarge)
            {
                consentItemHolder.FirstConsentSwitch.ShowText = true;
                consentItemHolder.SecondConsentSwitch.ShowText = true;
                consentItemHolder.ThirdConsentSwitch.ShowText = true;
                consentItemHolder.FirstConsentSwitch.TextColor = Resource.Color.colorPrimaryMediumBlue;
                consentItemHolder.SecondConsentSwitch.TextColor = Resource.Color.colorPrimaryMediumBlue;
                consentItemHolder.ThirdConsentSwitch.TextColor = Resource.Color.colorPrimaryMediumBlue;
                consentItemHolder.ConsentDescriptionTextView.Text = thisConsent.ConsentDescription;
                consentItemHolder.FirstConsentSwitch.Text = ConsentViewModel.TEXT_OPTION_CLASS;
                consentItemHolder.SecondConsentSwitch.Text = ConsentViewModel.TEXT_OPTION_YEAR;
                consentItemHolder.ThirdConsentSwitch.Text = ConsentViewModel.TEXT_OPTION_INSTITUTION;
                // The change handlers cast the sender's Tag back to this holder, so these
                // assignments must be in place before the listeners are attached below.
                consentItemHolder.FirstConsentSwitch.Tag = consentItemHolder;
                consentItemHolder.SecondConsentSwitch.Tag = consentItemHolder;
                consentItemHolder.ThirdConsentSwitch.Tag = consentItemHolder;
                // Small-consent controls are hidden, so a recycled small row does not show them in
                // a large row.
                Utils.Utils.SetVisibility(consentItemHolder.SmallConsentTextView, false);
                Utils.Utils.SetVisibility(consentItemHolder.SmallConsentSwitch, false);
                Utils.Utils.SetVisibility(consentItemHolder.ConsentTooltipButtonSmall, false);
                Utils.Utils.SetVisibility(consentItemHolder.ConsentTooltipButtonLarge, true);
                // The listeners are detached before the switch values are set, so this
                // programmatic update does not fire the change handlers.
                RemoveConsentCheckedListener(consentItemHolder);
                UpdateLargeSwitches(consentItemHolder, thisConsent);
                // The handlers were detached above, so each bind leaves a single subscription.
                AddConsentCheckedListener(consentItemHolder);

                // Each switch is subscribed under its own property, and the one error layout under
                // all three, so an error on any option appears in the same place.
                thisConsent.ControlValidationManager.SubscribeValidation(consentItemHolder.FirstConsentSwitch, "FirstLargeConsentSwitch");
                thisConsent.ControlValidationManager.SubscribeValidation(consentItemHolder.SecondConsentSwitch, "SecondLargeConsentSwitch");
                thisConsent.ControlValidationManager.SubscribeValidation(consentItemHolder.ThirdConsentSwitch, "ThirdLargeConsentSwitch");
                thisConsent.ControlValidationManager.SubscribeValidation(consentItemHolder.ErrorTextLayout, "FirstLargeConsentSwitch");
                thisConsent.ControlValidationManager.SubscribeValidation(consentItemHolder.ErrorTextLayout, "SecondLargeConsentSwitch");
                thisConsent.ControlValidationManager.SubscribeValidation(consentItemHolder.ErrorTextLayout, "ThirdLargeConsentSwitch");

                Utils.Utils.SetVisibility(consentItemHolder.FirstConsentSwitch, thisConsent.ShouldShowFirstLargeConsentSwitch);
                // The hint copies the switch label only while the switch is visible; a hidden
                // switch gets null. It reads Visibility, so it must come after the SetVisibility
                // call above.
                consentItemHolder.FirstConsentSwitch.Hint = consentItemHolder.FirstConsentSwitch.Visibility == ViewStates.Visible ? consentItemHolder.FirstConsentSwitch.Text : null;

                Utils.Utils.SetVisibility(consentItemHolder.SecondConsentSwitch, thisConsent.ShouldShowSecondLargeConsentSwitch);
                consentItemHolder.SecondConsentSwitch.Hint = consentItemHolder.SecondConsentSwitch.Visibility == ViewStates.Visible ? consentItemHolder.SecondConsentSwitch.Text : null;

                Utils.Utils.SetVisibility(consentItemHolder.ThirdConsentSwitch, thisConsent.ShouldShowThirdLargeConsentSwitch);
                consentItemHolder.ThirdConsentSwitch.Hint = consentItemHolder.ThirdConsentSwitch.Visibility == ViewStates.Visible ? consentItemHolder.ThirdConsentSwitch.Text : null;

            }
            else
            {
                consentItemHolder.SmallConsentSwitch.Tag = consentItemHolder;
                consentItemHolder.SmallConsentTextView.Text = thisConsent.ConsentDescription;
                Utils.Utils.SetVisibility(consentItemHolder.SmallConsentTextView, true);
                Utils.Utils.SetVisibility(consentItemHolder.SmallConsentSwitch, true);
                // Checked is set while CheckedChange is unsubscribed, so this assignment does
                // not count as a user answer.
                consentItemHolder.SmallConsentSwitch.CheckedChange -= SwSmallConsent_Click;
                consentItemHolder.SmallConsentSwitch.Checked = thisConsent.SmallConsentSwitch;
                // Colours are applied only when the switch holds a value; see SetSwitchColors.
                SetSwitchColors(consentItemHolder.SmallConsentSwitch);
                Utils.Utils.SetVisibility(consentItemHolder.LargeConsentTextLinearLayout, false);
                Utils.Utils.SetVisibility(consentItemHolder.ConsentDescriptionTextView, false);
                Utils.Utils.SetVisibility(consentItemHolder.ThirdConsentSwitch, false);
                Utils.Utils.SetVisibility(consentItemHolder.SecondConsentSwitch, false);
                Utils.Utils.SetVisibility(consentItemHolder.FirstConsentSwitch, false);
                // The handler was detached above, so this += leaves a single subscription.
                consentItemHolder.SmallConsentSwitch.CheckedChange += SwSmallConsent_Click;
                Utils.Utils.SetVisibility(consentItemHolder.ConsentTooltipButtonSmall, true);
                Utils.Utils.SetVisibility(consentItemHolder.ConsentTooltipButtonLarge, false);

                // Same validation wiring as the large branch, keyed by the single
                // SmallConsentSwitch property.
                thisConsent.ControlValidationManager.SubscribeValidation(consentItemHolder.SmallConsentSwitch, "SmallConsentSwitch");
                thisConsent.ControlValidationManager.SubscribeValidation(consentItemHolder.ErrorTextLayout, "SmallConsentSwitch");

                // For the small switch, the hint is the consent description, since there is no
                // separate option label.
                consentItemHolder.SmallConsentSwitch.Hint = consentItemHolder.SmallConsentSwitch.Visibility == ViewStates.Visible ? thisConsent.ConsentDescription : null;
            }

            return consentItemHolder;
        }

        #endregion

        #region HandleClickEvents

        /// <summary>
        /// Handles a toggle of the small switch, finding the row through the holder in the sender's
        /// Tag. A true state stores Accepted; false and null both store Declined. Example:
        /// switching on the row at Position 2 sets
        /// ConsentResponsesViewModel[2].NewConsentResponseAnswer to Accepted.
        /// </summary>
        private void SwSmallConsent_Click(object sender, bool? state)
        {
            SetSwitchColors((ThreeStateSwitch)sender);
            _consentsVM
                .InstitutionProfileConsents[InstProfPosition]
                .ConsentResponsesViewModel[((SingleConsentEditHolder)((View)sender).Tag).Position]
                .NewConsentResponseAnswer = state == true
                    ? Enums.Consents.ConsentAnswerEnum.Accepted
                    : Enums.Consents.ConsentAnswerEnum.Declined;
            // For responses with these three consent ids, the view model recomputes which consents
            // are shown and the whole list is redrawn, because GetView reads each row's IsShown.
            if (((SingleConsentEditHolder)((View)sender).Tag).SingleConsentResponseViewModel.ConsentId == 2
                || ((SingleConsentEditHolder)((View)sender).Tag).SingleConsentResponseViewModel.ConsentId == 27
                || ((SingleConsentEditHolder)((View)sender).Tag).SingleConsentResponseViewModel.ConsentId == 36
            )
            {
                _consentsVM.UpdateShownConsents();
                _parent.NotifyDataSetChanged();
            }

            // This runs last, so the all-on/all-off check sees the answer just stored.
            CheckForAllOnOrOff();


        }

        /// <summary>
        /// Handles the third large switch. Listeners are detached before UpdateLargeSwitches writes
        /// the view model's values back into all three switches, so those writes do not re-enter
        /// these handlers. A null Checked is passed on as false.
        /// </summary>
        private void SwThirdConsent_Click(object sender, bool? state)
        {
            RemoveConsentCheckedListener((SingleConsentEditHolder)((View)sender).Tag);
            SingleConsentResponseViewModel thisConsent = _consentsVM.InstitutionProfileConsents[InstProfPosition].ConsentResponsesViewModel[((SingleConsentEditHolder)((View)sender).Tag).Position];
            thisConsent.InstitutionSwitchChanged(((ThreeStateSwitch)sender).Checked.GetValueOrDefault());
            // All three switches are refreshed, not just the sender, so the row shows whatever
            // values the view model now holds for each option.
            UpdateLargeSwitches((SingleConsentEditHolder)((View)sender).Tag, thisConsent);
            AddConsentCheckedListener((SingleConsentEditHolder)((View)sender).Tag);


            CheckForAllOnOrOff();
        }

        /// <summary>
        /// Same sequence as the third-switch handler, passing the second switch's value to
        /// YearSwitchChanged.
        /// </summary>
        private void SwSecondConsent_Click(object sender, bool? state)
        {
            RemoveConsentCheckedListener((SingleConsentEditHolder)((View)sender).Tag);
            SingleConsentResponseViewModel thisConsent = _consentsVM.InstitutionProfileConsents[InstProfPosition].ConsentResponsesViewModel[((SingleConsentEditHolder)((View)sender).Tag).Position];
            thisConsent.YearSwitchChanged(((ThreeStateSwitch)sender).Checked.GetValueOrDefault());
            UpdateLargeSwitches((SingleConsentEditHolder)((View)sender).Tag, thisConsent);
            AddConsentCheckedListener((SingleConsentEditHolder)((View)sender).Tag);


            CheckForAllOnOrOff();
        }

        /// <summary>
        /// Same sequence again, passing the first switch's value to ClassSwitchChanged.
        /// </summary>
        private void SwFirstConsent_Click(object sender, bool? state)
        {
            RemoveConsentCheckedListener((SingleConsentEditHolder)((View)sender).Tag);
            SingleConsentResponseViewModel thisConsent = _consentsVM.InstitutionProfileConsents[InstProfPosition].ConsentResponsesViewModel[((SingleConsentEditHolder)((View)sender).Tag).Position];
            thisConsent.ClassSwitchChanged(((ThreeStateSwitch)sender).Checked.GetValueOrDefault());
            UpdateLargeSwitches((SingleConsentEditHolder)((View)sender).Tag, thisConsent);
            AddConsentCheckedListener((SingleConsentEditHolder)((View)sender).Tag);

            CheckForAllOnOrOff();
        }

        //Use this handler to know if the  large switches need to be visible again.
        private void CheckForAllOnOrOff()
        {
            bool isAllOffChecked = _consentsVM.InstitutionProfileConsents[InstProfPosition].IsAllOff;
            bool isAllOnChecked = _consentsVM.InstitutionProfileConsents[InstProfPosition].IsAllOn;

            // This is true when either flag differs from its cached copy. Example: with cached
            // all-off false and all-on true, turning one option off makes IsAllOn false, so both
            // copies are updated and the list is redrawn once. With no flip, nothing is redrawn.
            if ((isAllOffChecked && !_allOffIsChecked) ||
                (!isAllOffChecked && _allOffIsChecked) ||
                (isAllOnChecked && !_allOnIsChecked) ||
                (!isAllOnChecked && _allOnIsChecked))
            {
                _allOnIsChecked = isAllOnChecked;
                _allOffIsChecked = isAllOffChecked;
                _parent.NotifyDataSetChanged();
            }
        }

        #endregion

        #region ConsentsHandler

        /// <summary>
        /// Subscribes the three large-switch handlers. Callers pair this with
        /// RemoveConsentCheckedListener, so each switch carries one subscription at a time.
        /// </summary>
        private void AddConsentCheckedListener(SingleConsentEditHolder consentItem)
        {
            consentItem.ThirdConsentSwitch.CheckedChange += SwThirdConsent_Click;
            consentItem.SecondConsentSwitch.CheckedChange += SwSecondConsent_Click;
            consentItem.FirstConsentSwitch.CheckedChange += SwFirstConsent_Click;
        }

        private void RemoveConsentCheckedListener(SingleConsentEditHolder consentItem)
        {
            consentItem.ThirdConsentSwitch.CheckedChange -= SwThirdConsent_Click;
            consentItem.SecondConsentSwitch.CheckedChange -= SwSecondConsent_Click;
            consentItem.FirstConsentSwitch.CheckedChange -= SwFirstConsent_Click;
        }

        /// <summary>
        /// Writes the view model's three values into the switches and recolours them. Any listener
        /// still attached would fire on these writes, so callers detach first.
        /// </summary>
        private void UpdateLargeSwitches(SingleConsentEditHolder consentHolder, SingleConsentResponseViewModel viewModel)
        {
            consentHolder.ThirdConsentSwitch.Checked = viewModel.ThirdLargeConsentSwitch;
            consentHolder.SecondConsentSwitch.Checked = viewModel.SecondLargeConsentSwitch;
            consentHolder.FirstConsentSwitch.Checked = viewModel.FirstLargeConsentSwitch;
            SetSwitchColors(consentHolder.ThirdConsentSwitch);
            SetSwitchColors(consentHolder.SecondConsentSwitch);
            SetSwitchColors(consentHolder.FirstConsentSwitch);
        }

        /// <summary>
        /// Recolours only when the switch holds a value; with Checked null, the colours are left as
        /// they are. Both colours are resolved from the adapter's Parent resources with its theme.
        /// </summary>
        private void SetSwitchColors(ThreeStateSwitch s)
        {
            if(s.Checked.HasValue)
                s.SetColor(_parent.Parent.Resources.GetColor(Resource.Color.colorPrimaryMediumBlue, _parent.Parent.Theme), _parent.Parent.Resources.GetColor(Resource.Color.colorControlsBg, _parent.Parent.Theme));
        }

        #endregion

        public bool HasConsentsBeenChanged()
        {
            return true;
        }


    }
}
