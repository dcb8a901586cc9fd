/*
 * Static helpers that normalise the publish and expiry times of a post and decide whether its
 * publish date can still be edited. Both compare times at minute precision through DateUtils.
 */
using System;
using TellaRa.Utils;
using TellaRa.ViewModels.Post;

namespace TellaRa.DomainService.Posts
{
    public class PostsDomainService
    {
        public static Tuple<DateTime, DateTime> GetCorrectPublishAndExpireTime(DateTime publishAt, DateTime expireAt, bool fromDraft = false)
        {
            var now = DateUtils.DiscardSecond(DateTime.Now);
            // A publish time already in the past becomes now, or for drafts now rounded by
            // RoundUpToMinuteInterval with 15; otherwise publishAt is kept.
            var correctPublishDate = DateUtils.CompareDatesIgnoringSeconds(publishAt, now) == -1
                ? fromDraft ? DateUtils.RoundUpToMinuteInterval(now, 15) : now
                : publishAt;
            var correctExpireAt = expireAt;
            // Expiry must fall at least 15 minutes after publishing. If it is earlier, equal or
            // too close, it becomes publish plus 15 minutes, or plus one year for drafts. Example:
            // publish at 10:00 and expire at 10:10 give 10:15.
            if (DateUtils.CompareDatesIgnoringSeconds(correctPublishDate, expireAt) == -1)
            {
                if (expireAt - correctPublishDate < TimeSpan.FromMinutes(15))
                {
                    correctExpireAt = fromDraft ? correctPublishDate.AddYears(1) : correctPublishDate.AddMinutes(15);
                }
            }
            else
            {
                correctExpireAt = fromDraft ? correctPublishDate.AddYears(1) : correctPublishDate.AddMinutes(15);
            }

            return new Tuple<DateTime, DateTime>(correctPublishDate, correctExpireAt);
        }

        /// <summary>
        /// Editable when the Create flag is set, even combined with other flags, or when the
        /// publish time is still in the future to the minute.
        /// </summary>
        public static bool ShouldEnablePublishAtDatePicker(EditPostViewModel.EditPostActionTypeEnum editPostActionType, DateTime publishAt)
        {
            return (editPostActionType & EditPostViewModel.EditPostActionTypeEnum.Create) ==
                   EditPostViewModel.EditPostActionTypeEnum.Create ||
                   DateUtils.CompareDatesIgnoringSeconds(publishAt, DateTime.Now) == 1;
        }
    }
}
