/*
 * Returns true for exactly ReplyInThread, ReplyAllInThread and Forward, and false for every other
 * MessageFormType.
 */
namespace TellaRa.Enums.Messages
{
    public static class MessageFormTypeHelper
    {
        public static bool IsTypeRelatedToMessageFromOriginalThread(this MessageFormType formType)
        {
            return formType == MessageFormType.ReplyInThread 
                   || formType == MessageFormType.Forward 
                   || formType == MessageFormType.ReplyAllInThread;
        }
    }
}
