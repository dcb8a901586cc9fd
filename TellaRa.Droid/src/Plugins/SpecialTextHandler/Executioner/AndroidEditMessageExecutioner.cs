/*
 * Handles the edit action for one message by passing that message's view model to a
 * caller-supplied callback. The callback does the actual editing, which keeps this class free of
 * UI logic.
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
    public class AndroidEditMessageExecutioner : SpecialTextExecutioner<EditMessageDecoderModel>
    {
        
                
        private readonly MessageViewModel _messageViewModel;
        /// <summary>
        /// May be null; the edit action then does nothing.
        /// </summary>
        private readonly Action<MessageViewModel> _onEditMessageViewModel;
        
        public AndroidEditMessageExecutioner(
            MessageViewModel messageViewModel,
            Action<MessageViewModel> onEditMessageSelect)
        {
            _messageViewModel = messageViewModel;
            _onEditMessageViewModel = onEditMessageSelect;
        }
        /// <summary>
        /// Nothing is awaited, so the returned task is already complete when the callback has run.
        /// The args are ignored.
        /// </summary>
        protected override async Task InnerHandle(EditMessageDecoderModel args)
        {
            _onEditMessageViewModel?.Invoke(_messageViewModel);
        }
    }
}
