/*
 * Checks message recipients against blocked communication channels and stores the reachable
 * recipients back on the view model. Each check builds a BlockedCommunicationModel from the view
 * model's SenderInstId and the message service manager, then asks it for blocked recipients. A
 * shared dialog step shows any warning through the cross-platform dialog service and writes the
 * surviving recipients to one of three lists on the view model. Results are tri-state: true to
 * proceed, false when the check failed or every user is blocked, and null when the user declines a
 * warning.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.Exceptions.AL;
using TellaRa.ViewModels.Message;
using CommonServiceLocator;
using System.Threading.Tasks;
using TellaRa.Models.Common;
using TellaRa.ServiceManagers.Interfaces;
using TellaRa.ViewModels;
using TellaRa.Services.CrossPlatform;
using TellaRa.Models.BlockedCommunication;
using System.Collections.Generic;
using System.Linq;
using System;

namespace TellaRa.Utils.BlockedCommunication
{
    public class BlockedCommunicationHelper : IBlockedCommunicationHelper
    {
        /// <summary>
        /// Passed to every BlockedCommunicationModel this helper creates; the helper keeps no other
        /// state.
        /// </summary>
        private readonly IMessageServiceManager _messageServiceManager;

        public BlockedCommunicationHelper(IMessageServiceManager messageServiceManager)
        {
            _messageServiceManager = messageServiceManager;
        }

        /// <summary>
        /// Returns only the unblocked group recipients, with no dialog and no change to the view
        /// model. A null model result gives an empty list. UnblockedRecipients must actually be a
        /// List for the cast to succeed.
        /// </summary>
        public async Task<List<ISearchRecipientCellData>> GetUnblockedGroupRecipientsForBlockedChannels(ICheckBlockCommuncationViewModel blockCommunicationViewModel)
        {
            var blockedCommunicationModel = new BlockedCommunicationModel(blockCommunicationViewModel.SenderInstId, _messageServiceManager);
            var res = await blockedCommunicationModel.FindBlockedGroupRecipients(blockCommunicationViewModel.Recipients);
            return (List<ISearchRecipientCellData>) res?.UnblockedRecipients ?? new List<ISearchRecipientCellData>();
        }

        /// <summary>
        /// A null or empty recipient list returns true with an empty UnblockedRecipients, without
        /// calling the model. When createWarningMethodSomeBlocked is given, it is passed on to the
        /// model's group lookup.
        /// </summary>
        public async Task<bool?> CheckGroupRecipientsForBlockedChannels(ICheckBlockCommuncationViewModel blockCommunicationViewModel, System.Func<IEnumerable<string>, ConfirmBoxTexts> createWarningMethodSomeBlocked = null)
        {
            if (blockCommunicationViewModel.Recipients == null || !blockCommunicationViewModel.Recipients.Any())
            {
                blockCommunicationViewModel.UnblockedRecipients = new List<ISearchRecipientCellData>();
                return true;
            }

            var blockedCommunicationModel = new BlockedCommunicationModel(blockCommunicationViewModel.SenderInstId, _messageServiceManager);

            var result = await blockedCommunicationModel.FindBlockedGroupRecipients(blockCommunicationViewModel.Recipients, createWarningMethodSomeBlocked);

            return await GenericBlockedCommunicationDialogHandling(blockCommunicationViewModel, result);
        }

        /// <summary>
        /// With no warning texts, all FinalRecipients are stored and true is returned. With
        /// warnings, the dialog decides: if every user is blocked, accepting gives false and
        /// declining gives null; otherwise accepting stores UnblockedRecipients and returns true,
        /// and declining returns null. When both flags are set, isBcc wins over isAdditional.
        /// </summary>
        private async Task<bool?> GenericBlockedCommunicationDialogHandling<T>(ICheckBlockCommuncationViewModel blockCommunicationViewModel, BaseBlockedGenericCommunicationResult<T> result, bool isBcc = false, bool isAdditional = false) where T : ISearchRecipientCellData
        {
            // A missing result counts as a failed check, not as a cancellation by the user.
            if (result == null)
            {
                return false;
            }

            if (result.WarningTexts != null)
            {
                if (result.AllUserBlocked)
                {
                    // Here even an accepted dialog yields false, because AllUserBlocked leaves no
                    // one to send to. Null still marks a declined dialog.
                    if (!await CommonServiceLocator.ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(result.WarningTexts))
                    {
                        return null;
                    }
                    return false;
                }
                var dialogRes = await CommonServiceLocator.ServiceLocator.Current.GetInstance<ICrossPlatformDialogService>().Show(result.WarningTexts);

                if (dialogRes)
                {
                    // Cast plus ToList builds a new list of the interface type, so it can be
                    // assigned to the view model property.
                    if (isBcc)
                    {
                        blockCommunicationViewModel.UnblockedBCCRecipients = result.UnblockedRecipients.Cast<ISearchRecipientCellData>().ToList();
                    }
                    else if (isAdditional)
                    {
                        blockCommunicationViewModel.UnblockedAdditionalRecipients = result.UnblockedRecipients.Cast<ISearchRecipientCellData>().ToList();
                    }
                    else
                    {
                        blockCommunicationViewModel.UnblockedRecipients = result.UnblockedRecipients.Cast<ISearchRecipientCellData>().ToList();
                    }
                    return dialogRes;
                }
                else
                {
                    return null;
                }
            }
            // With no warning texts, the model's FinalRecipients are stored unfiltered and the
            // check passes.
            if (isBcc)
            {
                blockCommunicationViewModel.UnblockedBCCRecipients = result.FinalRecipients.Cast<ISearchRecipientCellData>().ToList();
            }
            else if (isAdditional)
            {
                blockCommunicationViewModel.UnblockedAdditionalRecipients = result.FinalRecipients.Cast<ISearchRecipientCellData>().ToList();
            }
            else
            {
                blockCommunicationViewModel.UnblockedRecipients = result.FinalRecipients.Cast<ISearchRecipientCellData>().ToList();
            }
            return true;
        }

        /// <summary>
        /// Checks the form's main Recipients list, with the result stored in UnblockedRecipients.
        /// The form's own warning builder is used for partially blocked sets.
        /// </summary>
        public async Task<bool?> CheckRecipientsForBlockedChannels(MessageFormViewModel messageFormViewModel)
        {
            return await CheckRecipientsForBlockedChannels(messageFormViewModel, messageFormViewModel.Recipients, MessageFormViewModel.CreateMessagesWarningThatSomeUsersAreBlocked);
        }

        /// <summary>
        /// Checks a single recipient list. isBcc or isAdditional selects which view model list
        /// receives the outcome; both false means the main list.
        /// </summary>
        public async Task<bool?> CheckRecipientsForBlockedChannels(ICheckBlockCommuncationViewModel blockCommunicationViewModel, List<ISearchRecipientCellData> recipients, System.Func<IEnumerable<string>, ConfirmBoxTexts> createWarningMethodSomeBlocked = null, bool isBcc = false, bool isAdditional = false)
        {
            // An empty list clears the matching target list, so recipients left over from an
            // earlier check are not kept.
            if (recipients == null || !recipients.Any())
            {
                ClearRecipientList(blockCommunicationViewModel, isBcc, isAdditional);
                return true;
            }

            var blockedCommunicationModel = new BlockedCommunicationModel(blockCommunicationViewModel.SenderInstId, _messageServiceManager);
            BlockedProfileCommunicationResult result;
            try
            {
                // A group that cannot be expanded returns false before any dialog is shown. Other
                // exceptions propagate to the caller.
                result = await blockedCommunicationModel.FindBlockedRecipients(recipients, createWarningMethodSomeBlocked);
            }
            catch (NotAbleToExpandGroupException)
            {
                /* Was not able to get info about the group at the moment, possibly a temporary API error */
                return false;
            }
            return await GenericBlockedCommunicationDialogHandling(blockCommunicationViewModel, result, isBcc, isAdditional);
        }

        /// <summary>
        /// Uses the same isBCC-before-isAdditional order as the dialog step, so the same flags
        /// always target the same list.
        /// </summary>
        private void ClearRecipientList(ICheckBlockCommuncationViewModel blockCommunicationViewModel, bool isBCC, bool isAdditional)
        {
            if (isBCC)
            {
                blockCommunicationViewModel.UnblockedBCCRecipients = new List<ISearchRecipientCellData>();
            }
            else if (isAdditional)
            {
                blockCommunicationViewModel.UnblockedAdditionalRecipients = new List<ISearchRecipientCellData>();
            }
            else
            {
                blockCommunicationViewModel.UnblockedRecipients = new List<ISearchRecipientCellData>();
            }
        }
    }
}
