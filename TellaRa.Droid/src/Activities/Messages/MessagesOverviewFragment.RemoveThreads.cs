using System;
using System.Linq;
using TellaRa.Droid.Utils;
using TellaRa.Models.MessageThreads.Argument;

namespace TellaRa.Droid.Activities.Messages
{
    public partial class MessagesOverviewFragment
    {
        /// <summary>
        /// Takes the deleted or moved threads out of the list: plain rows by thread id, bundle
        /// headers by subscription id. Threads that are not loaded are skipped.
        /// </summary>
        private void RemoveThreadIdsFromDataAndUI(DeleteThreadArguments arguments)
        {
            if (arguments == null || _adapter == null)
            {
                return;
            }

            ThreadingUtils.ExecuteOnMainThread(() =>
            {
                var rows = GetIndexOfThreadId(arguments.ThreadIds ?? Array.Empty<long>())
                    .Concat(GetBundleMessageHeaderById(arguments.SubscriptionIds ?? Array.Empty<long>()))
                    .Distinct()
                    .Select(index => _adapter.Data[index])
                    .ToList();
                if (rows.Count == 0)
                {
                    return;
                }

                _adapter.DeleteFromCell(rows);
                ShowEmptyListInfo(_adapter.Data.Count == 0);
            });
        }
    }
}
