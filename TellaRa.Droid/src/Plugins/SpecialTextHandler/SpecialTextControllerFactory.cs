/*
 * Builds SpecialTextController instances for each kind of detected text: mobile numbers, home
 * numbers, email addresses, and text that can only be copied. Each factory method creates a fresh
 * Android registration manager, registers the executioners that fit that kind of text, and hands
 * the manager to a new controller. Register returns the manager, which allows the chained calls.
 * Because nothing is shared between calls, each controller gets its own executioner instances.
 */
using TellaRa.Droid.Plugins.SpecialTextHandler.Executioner;
using TellaRa.Plugins.SpecialTextHandler;
using TellaRa.Plugins.SpecialTextHandler.Executioner;

namespace TellaRa.Droid.Plugins.SpecialTextHandler
{
    public static class SpecialTextControllerFactory
    {
        public static SpecialTextController CreateMobileNumber()
        {
            // A mobile number gets SMS, call and copy actions.
            var registrationManager = new AndroidSpecialTextExecutionerRegistrationManager();
            registrationManager
                .Register(new AndroidSpecialTextSMSExecutioner())
                .Register(new AndroidSpecialTextPhoneCallExecutioner())
                .Register(new AndroidSpecialTextCopyTextExecutioner());
            return new SpecialTextController(registrationManager);
        }

        public static SpecialTextController CreateHomeNumber()
        {
            // A home number gets call and copy actions only, with no SMS.
            var registrationManager = new AndroidSpecialTextExecutionerRegistrationManager();
            registrationManager
                .Register(new AndroidSpecialTextPhoneCallExecutioner())
                .Register(new AndroidSpecialTextCopyTextExecutioner());
            return new SpecialTextController(registrationManager);
        }

        public static SpecialTextController CreateEmail()
        {
            var registrationManager = new AndroidSpecialTextExecutionerRegistrationManager();
            registrationManager
                .Register(new AndroidSpecialTextEmailExecutioner())
                .Register(new AndroidSpecialTextCopyTextExecutioner());
            return new SpecialTextController(registrationManager);
        }
        public static SpecialTextController CreateCopyOnly()
        {
            var registrationManager = new AndroidSpecialTextExecutionerRegistrationManager();
            registrationManager
                .Register(new AndroidSpecialTextCopyTextExecutioner());
            // Only this factory also replaces the decoder manager with a copy-only one; the other
            // methods leave that argument out.
            return new SpecialTextController(registrationManager,
                decoderManager:SpecialTextDecoderRegistrationManager.CreateCopyOnly());
        }
    }
}
