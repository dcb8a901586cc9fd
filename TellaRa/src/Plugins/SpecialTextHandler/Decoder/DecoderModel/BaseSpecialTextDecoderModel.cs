/*
 * Gives each action that a decoder offers its own model type. The base trims and keeps the text
 * the action works on, and each subclass supplies the translated label for the action sheet.
 * E-mail, SMS and call labels put the trimmed text after the translated label. Copy, edit and
 * delete show the translated label alone. The model's type is what an executioner is chosen by:
 * the copy executioner takes only the copy model.
 */
using I18NPortable;

namespace TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel
{
    /// <summary>
    /// One action a decoder found in a text: ContentText is the part it acts on (a phone number,
    /// an e-mail address or the whole message) and ActionText the label the action sheet shows.
    /// </summary>
    public abstract class BaseSpecialTextDecoderModel
    {
        protected BaseSpecialTextDecoderModel(string contentText)
        {
            // Trimming here gives every subclass the same text to work on; a null text stays null
            // instead of throwing.
            ContentText = contentText?.Trim();
        }

        public string ContentText { get; }

        public abstract string ActionText { get; }
    }

    public class SpecialTextCopyDecoderModel : BaseSpecialTextDecoderModel
    {
        public SpecialTextCopyDecoderModel(string contentText) : base(contentText)
        {
        }

        public override string ActionText => "SPECIAL_TEXT_COPY".Translate();
    }

    public class SpecialTextEmailDecoderModel : BaseSpecialTextDecoderModel
    {
        public SpecialTextEmailDecoderModel(string contentText) : base(contentText)
        {
        }

        /// <summary>
        /// The label is built each time it is read, so it follows the current translation.
        /// </summary>
        public override string ActionText => $"{"SPECIAL_TEXT_SEND_EMAIL".Translate()} {ContentText}";
    }

    public class SpecialTextSMSDecoderModel : BaseSpecialTextDecoderModel
    {
        public SpecialTextSMSDecoderModel(string contentText) : base(contentText)
        {
        }

        public override string ActionText => $"{"SPECIAL_TEXT_SEND_SMS".Translate()} {ContentText}";
    }

    public class SpecialTextPhoneCallDecoderModel : BaseSpecialTextDecoderModel
    {
        public SpecialTextPhoneCallDecoderModel(string contentText) : base(contentText)
        {
        }

        /// <summary>
        /// For the text " 12345678 " this shows the translated call text, a space, then "12345678",
        /// because the base already trimmed it.
        /// </summary>
        public override string ActionText => $"{"SPECIAL_TEXT_CALL".Translate()} {ContentText}";
    }

    public class EditMessageDecoderModel : BaseSpecialTextDecoderModel
    {
        public EditMessageDecoderModel(string contentText) : base(contentText)
        {
        }

        public override string ActionText => "BUTTON_EDIT".Translate();
    }

    public class DeleteMessageDecoderModel : BaseSpecialTextDecoderModel
    {
        public DeleteMessageDecoderModel(string contentText) : base(contentText)
        {
        }

        public override string ActionText => "BUTTON_DELETE".Translate();
    }
}
