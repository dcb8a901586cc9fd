using System.Threading.Tasks;
using TellaRa.ServiceManagers;
using TellaRa.ServiceManagers.Interfaces;

namespace TellaRa.ViewModels.Message.AutoReply
{
    /// <summary>
    /// Keeps the signed-in user's auto reply as last read from the server, so the message overview
    /// and the auto reply screen share one copy. Null means no auto reply is set.
    /// </summary>
    public class AutoReplyDataManager
    {
        private static AutoReplyDataManager _instance;
        public static AutoReplyDataManager Instance => _instance ??= new AutoReplyDataManager();

        private readonly IMessageServiceManager _messageServiceManager;
        private AutoReplyEditViewModel _autoReply;
        private bool _isLoaded;

        public AutoReplyDataManager() : this(new MessageServiceManager())
        {
        }

        public AutoReplyDataManager(IMessageServiceManager messageServiceManager)
        {
            _messageServiceManager = messageServiceManager;
        }

        /// <summary>
        /// With useCache, the copy already read is given back when there is one; otherwise the
        /// server is asked and the copy replaced.
        /// </summary>
        public async Task<AutoReplyEditViewModel> GetAutoReply(bool useCache)
        {
            if (useCache && _isLoaded)
            {
                return _autoReply;
            }

            _autoReply = await _messageServiceManager.GetAutoReply();
            _isLoaded = true;
            return _autoReply;
        }

        /// <summary>
        /// Creates or replaces the auto reply; the copy is read again on the next uncached get.
        /// </summary>
        public async Task<bool> Update(AutoReplyEditViewModel autoReply)
        {
            var ok = await _messageServiceManager.SetAutoReply(autoReply);
            if (ok)
            {
                _isLoaded = false;
            }

            return ok;
        }

        /// <summary>
        /// Deletes the auto reply that was read last; with none read, there is nothing to delete.
        /// </summary>
        public async Task<bool> Delete(bool showToast)
        {
            var id = _autoReply?.Id;
            if (id == null)
            {
                return false;
            }

            var ok = await _messageServiceManager.DeleteAutoReply(id.Value, showToast);
            if (ok)
            {
                _autoReply = null;
            }

            return ok;
        }
    }
}
