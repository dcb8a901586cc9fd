/*
 * Android registration point for the shared copy-text behaviour, which it inherits unchanged.
 */
using TellaRa.Utils;
using TellaRa.Plugins.SpecialTextHandler.Decoder;
using TellaRa.Plugins.SpecialTextHandler.Decoder.DecoderModel;
using TellaRa.Plugins.SpecialTextHandler.Executioner;

namespace TellaRa.Droid.Plugins.SpecialTextHandler.Executioner
{
    public class AndroidSpecialTextCopyTextExecutioner: SpecialTextCopyTextExecutioner
    {
       
    }
}
