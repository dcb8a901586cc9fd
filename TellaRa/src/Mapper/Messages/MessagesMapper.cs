using TellaRa.Enums;
using AutoMapper;

namespace TellaRa.Mapper.Messages
{
    /// <summary>
    /// Static holder for message mappings; callers pass the shared AutoMapper configuration so all
    /// maps end up in one mapper.
    /// </summary>
    public static class MessagesMapper
    {
        /// <summary>
        /// Creates mapping configurations for message-related operations.
        /// </summary>
        /// <param name="cfg">The mapper configuration expression to which mapping configurations are added.</param>
        /// <remarks>
        /// This method is defined to receive a mapper configuration and set up necessary mappings within it.
        /// Currently, it only sets up a mapping from a string to a <see cref="MessageType"/> enum through
        /// the <see cref="CreateMapMessageTypeToEnum(IMapperConfigurationExpression)"/> method.
        /// </remarks>
        public static void CreateMap(IMapperConfigurationExpression cfg)
        {
            CreateMapMessageTypeToEnum(cfg);
        }

        /// <summary>
        /// Creates a mapping configuration between a string and a <see cref="MessageType"/> enum.
        /// </summary>
        /// <param name="cfg">The mapper configuration expression.</param>
        private static void CreateMapMessageTypeToEnum(IMapperConfigurationExpression cfg)
        {
            // Registering a string-to-enum map makes AutoMapper use this converter for every
            // string source member mapped onto a MessageType destination.
            cfg.CreateMap<string, MessageType>()
                .ConvertUsing((messageType, _) =>
                {
                    // Matching is exact and case-sensitive, so "message" or "Message " fall
                    // through to Other. Null also matches no listed case and becomes Other, so
                    // unknown or new type names never throw.
                    return messageType switch
                    {
                        "RecipientAdded" => MessageType.RecipientAdded,
                        "RecipientsAdded" => MessageType.RecipientsAdded,
                        "Message" => MessageType.Message,
                        "RecipientRemoved" => MessageType.RecipientRemoved,
                        "RecipientsRemoved" => MessageType.RecipientsRemoved,
                        "Forward" => MessageType.Forward,
                        "SystemReply" => MessageType.SystemReply,
                        "SystemForward" => MessageType.SystemForward,
                        "AutoReply" => MessageType.AutoReply,
                        "MessageDeleted" => MessageType.MessageDeleted,
                        "MessageEdited" => MessageType.MessageEdited,
                        "SystemForwardSingleMessage" => MessageType.SystemForwardSingleMessage,
                        _ => MessageType.Other
                    };
                });
        }
    }
}
