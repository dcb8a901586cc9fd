/*
 * Deletes a message when the user picks the delete action for it. The view model is bound at
 * construction, so each instance acts on exactly one message.
 */
using System;
using System.Threading.Tasks;
using TellaRa.Utils;
using TellaRa;
using TellaRa.Enums;
using TellaRa.Models.Widgets;
using TellaRa.Plugins.SpecialTextHandler.Decoder;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;
using TellaRa.Plugins.SpecialTextHandler.Executioner;
using TellaRa.ViewModels.MessageThreads;

namespace TellaRa.Droid.Plugins.SpecialTextHandler.Executioner
{
    public class AndroidDeleteMessageExecutioner : SpecialTextExecutioner<DeleteMessageDecoderModel>
    {
        private readonly MessageViewModel _messageViewModel;

        public AndroidDeleteMessageExecutioner(MessageViewModel messageViewModel)
        {
            _messageViewModel = messageViewModel;
        }

        /// <summary>
        /// The decoder model's contents are not used; the deletion is entirely the view model's own
        /// DeleteMessage, and its task is awaited.
        /// </summary>
        protected override async Task InnerHandle(DeleteMessageDecoderModel args)
        {
            await _messageViewModel.DeleteMessage();
        }
    }
}
