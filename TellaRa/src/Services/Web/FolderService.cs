/*
 * Manages message-thread folders and common inboxes by sending each request's arguments to a fixed
 * endpoint through the base class's Get, Post and SimplePost helpers. Every method returns the
 * base response unchanged, with no extra checking or mapping.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Models.MessageThreads.Argument.Folder;
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Models.MessageThreads.Result;
using TellaRa.Models.Web;
using TellaRa.Services.Web.Interfaces;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web
{
    public class FolderService : SimpleService, IFolderService
    {
        public async Task<AulaServiceResponse<List<Folder>>> GetFolders(GetFoldersArguments arguments)
        {
            var url = Urls.FOLDERS_RESOURCE;
            var response = await Get<List<Folder>>(url, arguments);
            return response;
        }

        /// <summary>
        /// Only the folder id is sent, wrapped in DeleteFolderWrapper. SimplePost returns a
        /// bool-typed response rather than a result model.
        /// </summary>
        public async Task<AulaServiceResponse<bool>> PostDeleteFolder(long folderId)
        {
            var response = await SimplePost(Urls.DELETE_FOLDER,  new DeleteFolderWrapper(folderId));
            return response;
        }

        public async Task<AulaServiceResponse<bool>> UpdateFolder(UpdateFolderArguments arguments)
        {
            var response = await SimplePost(Urls.UPDATE_FOLDER,  arguments);
            return response;
        }

        /// <summary>
        /// Unlike update and move, creation uses Post and returns an IdWrapperResultModel.
        /// </summary>
        public async Task<AulaServiceResponse<IdWrapperResultModel>> CreateFolder(CreateFolderArguments createFolderArguments)
        {
            var response = await Post<IdWrapperResultModel>(Urls.CREATE_FOLDER,  createFolderArguments);
            return response;
        }

        public async Task<AulaServiceResponse<bool>> MoveThreadsToFolder(MoveThreadsToFolderRequestArguments arguments)
        {
            var response = await SimplePost(Urls.MOVE_THREADS_TO_FOLDER,  arguments);
            return response;
        }
        
        public async Task<AulaServiceResponse<List<CommonInboxesDto>>> GetCommonInboxes(GetCommonInboxesArguments arguments)
        {
            var response = await Get<List<CommonInboxesDto>>(Urls.GET_COMMON_INBOXES, arguments);
            return response;
        }
    }
}
