/*
 * Builds translated CustomDialog instances for the blocking-communication message and post
 * warnings, with uppercased title and button text; creating one does not show it.
 */
using Android.Content;
using TellaRa.Droid.Activities.Partials;
using System;
using I18NPortable;

namespace TellaRa.Droid.Utils.Messages
{
    public static class BlockingCommunicationHelper
    {
        /// <summary>
        /// Translated once, when the class is first initialized, so it keeps the language active at
        /// that moment. The factory methods below translate on every call instead.
        /// </summary>
        public static string MESSAGE_BLOCK_COMMUNICATION_TEXT = "MESSAGE_BLOCK_COMMUNICATION".Translate();

        public static CustomDialog CreateBlockingCommunicationCustomDialogForMessage(Context activity, string title = null, string body = null) =>
            new CustomDialog(
                activity,
                title ?? "MESSAGE_BLOCK_COMMUNICATION_TITLE".Translate().ToUpper(),
                body ?? "MESSAGE_BLOCK_COMMUNICATION".Translate(),
                "MESSAGE_BUTTON_OK".Translate().ToUpper());

        public static CustomDialog CreateBlockingCommunicationCustomDialogForPost(Context activity) =>
            new CustomDialog(
                activity,
                "WARNING".Translate().ToUpper(),
                "POST_CREATE_CONTENT_WARNING_POST".Translate(),
                "MESSAGE_BUTTON_OK".Translate().ToUpper());
    }
}
