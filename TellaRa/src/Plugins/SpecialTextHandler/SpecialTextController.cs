/*
 * Drives the special-text menu. The decoder manager turns a text into candidate models, and the
 * controller keeps those an executioner can handle. It asks the executioner manager to show them
 * and then runs the chosen one. Factory methods build decoder sets for different contexts, and the
 * full set is used when no manager is passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaRa.Plugins.SpecialTextHandler.Executioner;
using TellaRa.ViewModels.MessageThreads;
using TellaRa.Utils;
using Microsoft.Maui.Controls;
using TellaRa.Plugins.SpecialTextHandler.Decoder;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;
using System.Threading.Tasks;

namespace TellaRa.Plugins.SpecialTextHandler
{
    public class SpecialTextController
    {
        SpecialTextExecutionerRegistrationManager _executionerManager;
        SpecialTextDecoderRegistrationManager _decoderManager;

        public SpecialTextController(
            SpecialTextExecutionerRegistrationManager executioner,
            SpecialTextDecoderRegistrationManager decoderManager = null)
        {
            _executionerManager = executioner;
            _decoderManager = decoderManager ?? SpecialTextDecoderRegistrationManager.CreateFull();
        }

        public async Task Handle(string txt, object optionalParams = null)
        {
            // Models that no executioner accepts are dropped here, so Show never offers an option
            // that would do nothing.
            var models = _decoderManager.BuildHandlerModel(txt).Where(x => _executionerManager.CanHandle(x)).ToArray();
            if (!models.Any())
                return;
            var handlerModel = await _executionerManager.Show(models, optionalParams);
            // A null result from Show ends the flow without running anything.
            if (handlerModel == null)
                return;
            await _executionerManager.Execute(handlerModel);
        }
    }

    public class SpecialTextDecoderRegistrationManager
    {
        public static SpecialTextDecoderRegistrationManager CreateFull()
        {
            var manager = new SpecialTextDecoderRegistrationManager();
            // Registration order sets the order of the resulting models. SMS and phone-call share
            // one pattern, so a number yields one model of each.
            manager.Register(new SpecialTextCopyTextDecoder())
                .Register(new SpecialTextEmailDecoder())
                .Register(new SpecialTextSMSDecoder())
                .Register(new SpecialTextPhoneCallDecoder());
            return manager;
        }

        public static SpecialTextDecoderRegistrationManager CreateCopyOnly()
        {
            var manager = new SpecialTextDecoderRegistrationManager();
            manager.Register(new SpecialTextCopyTextDecoder());
            return manager;
        }

        public static SpecialTextDecoderRegistrationManager CreateMessageThreadMenu(MessageViewModel messageViewModel)
        {
            var manager = new SpecialTextDecoderRegistrationManager();
            manager.Register(new SpecialTextCopyTextDecoder());

            // Edit and delete appear only when more options are allowed, and a forwarded message
            // is never offered edit.
            if (messageViewModel.ShouldShowMoreOptions)
            {
                if (messageViewModel.MessageType != Enums.MessageType.Forward)
                {
                    manager.Register(new EditMessageDecoder());
                }

                manager.Register(new DeleteMessageDecoder());
            }

            return manager;
        }

        /// <summary>
        /// Protected so that instances come from the factories or from subclasses.
        /// </summary>
        protected SpecialTextDecoderRegistrationManager()
        {

        }

        List<BaseSpecialTextDecoder> _decoderList = new List<BaseSpecialTextDecoder>();

        public SpecialTextDecoderRegistrationManager Register(BaseSpecialTextDecoder executioner)
        {
            // Follows the same replace-by-type rule as the executioner manager: re-registering a
            // decoder type moves it to the end.
            var managerToRemove = _decoderList.FirstOrDefault(x => x.GetType() == executioner.GetType());
            if (managerToRemove != null)
                _decoderList.Remove(managerToRemove);
            _decoderList.Add(executioner);
            return this;
        }

        /// <summary>
        /// Only decoders whose IsResponsible accepts the text contribute, and their model arrays
        /// are concatenated in registration order.
        /// </summary>
        public BaseSpecialTextDecoderModel[] BuildHandlerModel(string text)
            => _decoderList.Where(x => x.IsResponsible(text)).SelectMany(x => x.GetHandlerModel(text)).ToArray();
    }
}
