/*
 * Declares the asynchronous folder operations for message threads: listing, creating, updating and
 * deleting folders, moving threads into them, and listing common inboxes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TellaRa.Models.MessageThreads.Argument.Folder;
using TellaRa.Models.MessageThreads.Folders;
using TellaRa.Models.MessageThreads.Result;
using TellaRa.Models.Web;
using TellaRa.Services.WebUtils;

namespace TellaRa.Services.Web.Interfaces
{
    public interface IFolderService : ISimpleService
    {
        Task<AulaServiceResponse<List<Folder>>> GetFolders(GetFoldersArguments arguments);

        Task<AulaServiceResponse<bool>> PostDeleteFolder(long folderId);

        Task<AulaServiceResponse<bool>> UpdateFolder(UpdateFolderArguments arguments);

        /// <summary>
        /// Returns the new folder's id in an IdWrapperResultModel. Delete takes a bare long id,
        /// while update and move take argument objects.
        /// </summary>
        Task<AulaServiceResponse<IdWrapperResultModel>> CreateFolder(CreateFolderArguments createFolderArguments);

        Task<AulaServiceResponse<bool>> MoveThreadsToFolder(MoveThreadsToFolderRequestArguments arguments);

        Task<AulaServiceResponse<List<CommonInboxesDto>>> GetCommonInboxes(GetCommonInboxesArguments arguments);
    }
}
