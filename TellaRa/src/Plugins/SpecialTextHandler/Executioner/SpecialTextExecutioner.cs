/*
 * Routes a decoded model to the action that handles it. Each typed executioner claims models of
 * its type T, and the registration manager keeps an ordered list of executioners. A subclass's
 * Show picks one model, and Execute then runs the first executioner that claims it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;

namespace TellaRa.Plugins.SpecialTextHandler.Executioner
{
    public abstract class SpecialTextExecutioner
    {
        public abstract Task Handle(object args);
        public abstract bool IsResponsibleToHandleFor(BaseSpecialTextDecoderModel model);
    }

    public abstract class SpecialTextExecutioner<T> : SpecialTextExecutioner where T : BaseSpecialTextDecoderModel
    {
        protected abstract Task InnerHandle(T args);
        public override Task Handle(object args)
        {
            // The cast throws if args is not a T; Execute only passes models that this executioner
            // has already claimed.
            return InnerHandle((T)args);
        }

        public override bool IsResponsibleToHandleFor(BaseSpecialTextDecoderModel model)
        {
            return model is T;
        }
    }

    public abstract class SpecialTextExecutionerRegistrationManager
    {
        public abstract Task<BaseSpecialTextDecoderModel> Show(BaseSpecialTextDecoderModel[] models, object optionalparams = null);
        public async Task Execute(BaseSpecialTextDecoderModel handlerModel)
        {
            var executioner = Get(handlerModel);
            // A model that no executioner claims is ignored without error.
            if (executioner == null)
                return;

            await executioner.Handle(handlerModel);

        } 

        /// <summary>
        /// The first match wins, so registration order decides which executioner runs when several
        /// accept the same model.
        /// </summary>
        private SpecialTextExecutioner Get(BaseSpecialTextDecoderModel handlerModel) => _executionerList.FirstOrDefault(ex => ex.IsResponsibleToHandleFor(handlerModel));
        public bool CanHandle(BaseSpecialTextDecoderModel handlerModel) => Get(handlerModel) != null;

        List<SpecialTextExecutioner> _executionerList = new List<SpecialTextExecutioner>();
        public SpecialTextExecutionerRegistrationManager Register(SpecialTextExecutioner executioner)
        {
            // Only one executioner is kept per runtime type: a new instance replaces the old one
            // and moves to the end of the list.
            var managerToRemove = _executionerList.FirstOrDefault(x => x.GetType() == executioner.GetType());
            if (managerToRemove != null)
                _executionerList.Remove(managerToRemove);
            _executionerList.Add(executioner);
            return this;
        }
    }
}
