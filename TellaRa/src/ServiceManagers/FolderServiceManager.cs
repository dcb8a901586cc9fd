/*
 * Wraps folder and common-inbox operations of a messaging service for callers. Each method awaits
 * one call on the injected service, then passes the response to the inherited
 * HandleResponseShowError. The delete, update, move and create methods also pass a toast handler
 * built from a translated message key. Each method then reduces the response to a list, a flag or
 * the response itself, substituting empty lists where the data is missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TellaRa.Models.MessageThreads.Argument.Folder;
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Models.MessageThreads.Result;
using TellaRa.Models.Web;
using TellaRa.Services.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Utils.MessagingCenter;
using I18NPortable;

namespace TellaRa.ServiceManagers
{
    public class FolderServiceManager: GenericServiceManager<IFolderService>
    {
        public FolderServiceManager(IFolderService service)
            :base(service)
        {
        }

        /// <summary>
        /// The parameterless constructor builds a concrete FolderService for callers that supply no
        /// service.
        /// </summary>
        public FolderServiceManager()
            :base(new FolderService())
        {
        }

        public async Task<List<Folder>> GetFolders(GetFoldersArguments arguments)
        {
            var response = await Service.GetFolders(arguments);
            await HandleResponseShowError(response);

            // A null payload is replaced with an empty list, so callers can enumerate the result
            // without checking for null.
            if (response.Data == null)
                response.Data = new List<Folder>();

            return response.Data;
        }

        public async Task<bool> PostDeleteFolder(long folderId)
        {
            var response = await Service.PostDeleteFolder(folderId);
            await HandleResponseShowError(response, new ServiceHandling.ServiceHandler.SuccessToastServiceHandler("SUCCESS_TOAST_MESSAGES_FOLDER_DELETE".Translate()));
            return response.Success;
        }

        public async Task<bool> UpdateFolder(UpdateFolderArguments arguments)
        {
            var response = await Service.UpdateFolder(arguments);
            await HandleResponseShowError(response, new ServiceHandling.ServiceHandler.SuccessToastServiceHandler("SUCCESS_TOAST_MESSAGES_FOLDER_UPDATE".Translate()));
            return response.Success;
        }

        public async Task<bool> PostMoveThreadsToFolder(MoveThreadsToFolderRequestArguments arguments)
        {
            var response = await Service.MoveThreadsToFolder(arguments);

            // The plural key is chosen only when more than one thread id is passed: three ids give
            // the multi-thread message, while one or zero give the single-thread message.
            var message = arguments.ThreadIds.Count() > 1 
                ? "SUCCESS_TOAST_MESSAGES_MOVE_MULTI_THREADS"
                : "SUCCESS_TOAST_MESSAGES_MOVE_THREAD";

            await HandleResponseShowError(response, new ServiceHandling.ServiceHandler.SuccessToastServiceHandler(message.Translate()));

            // The move event is raised only when the payload is true, reusing the thread ids
            // inside a DeleteThreadArguments instance.
            if (response?.Data == true)
                SubscriptionMessagingCenter.SendMoveThreadFolderEvent(this, new Models.MessageThreads.Argument.DeleteThreadArguments(arguments.ThreadIds));

            return response?.Data == true;
        }

        public async Task<AulaServiceResponse<IdWrapperResultModel>> PostNewFolder(CreateFolderArguments arguments)
        {
            var response = await Service.CreateFolder(arguments);
            await HandleResponseShowError(response, new ServiceHandling.ServiceHandler.SuccessToastServiceHandler("SUCCESS_TOAST_MESSAGES_FOLDER_CREATE".Translate()));
            return response;
        }

        public async Task<List<CommonInboxesDto>> GetCommonInboxes(GetCommonInboxesArguments arguments)
        {
            var response = await Service.GetCommonInboxes(arguments);
            await HandleResponseShowError(response);
            // A null response or a null payload both yield an empty list.
            return response?.Data ?? new List<CommonInboxesDto>();
        }
    }
}
