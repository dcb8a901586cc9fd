/*
 * Base for the edit form's data parts, holding the service manager, the selected children's
 * arguments and callbacks that the owning page assigns. Arguments are only replaced through
 * SetupChildrenArguments, which subclasses override to react after calling the base.
 */
using TellaRa.DTOs.ComeGo;
using TellaRa.Interfaces;
using System;
using System.Threading.Tasks;

namespace TellaRa.ViewModels.ComeGo.ActivityList.ActivityEditForm.Data
{
    public class AbstractComeGoActivityEditFormData : BaseViewModel
    {
        protected IComeGoServiceManager ComeGoServiceManager {get;set;}
        protected ComeGoActivityEditFormChildArguments[] Arguments { get; private set; }
        
        /// <summary>
        /// These delegates start as null, and the profile data invokes some of them without a null
        /// check, so the owner must set them before those methods run.
        /// </summary>
        public Action OnStartTriggeringApiCall = null;
        public Action OnStopTriggeringApiCall = null;
        public Action RequestCalculateSendButtonVisibilityNotify = null;
        public Func<Task> OnUnSelectStatus = null;
        public Func<bool, Task> DataChangedNotify = null;

        public AbstractComeGoActivityEditFormData()
        {
            
        }
        
        public AbstractComeGoActivityEditFormData(IComeGoServiceManager comeGoServiceManager)
        {
            ComeGoServiceManager = comeGoServiceManager;
        }


        public virtual void SetupChildrenArguments(ComeGoActivityEditFormChildArguments[] arguments)
        {
            Arguments = arguments;
        }
    }
}
