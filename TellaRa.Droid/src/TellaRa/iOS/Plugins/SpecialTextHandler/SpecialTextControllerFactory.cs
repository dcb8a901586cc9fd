/*
 * Builds SpecialTextController instances for the different kinds of tappable text. Each method
 * creates a new registration manager, registers the executioners that kind of text supports, and
 * wraps the manager in a controller. Mobile numbers get SMS, call and copy. Home numbers get call
 * and copy, and emails get email and copy. Copy-only text gets just copy, plus a copy-only decoder
 * registration manager.
 */
using TellaRa.Plugins.SpecialTextHandler;
using TellaRa.Droid.Plugins.SpecialTextHandler;
using TellaRa.Plugins.SpecialTextHandler.Executioner;
using TellaRa.Droid.Plugins.SpecialTextHandler.Executioner;

namespace TellaRa.iOS.Plugins.SpecialTextHandler
{
    public static class SpecialTextControllerFactory
    {

        public static SpecialTextController CreateMobileNumber()
        {
            // A new manager per call means controllers never share registrations, so adding an
            // executioner to one factory leaves the others unchanged.
            var executionerRegistrationManager = new AndroidSpecialTextExecutionerRegistrationManager();

            // Register returns an object on which Register can be called again, which lets the
            // registrations be chained in one statement.
            executionerRegistrationManager.Register(new AndroidSpecialTextSMSExecutioner())
                                          .Register(new AndroidSpecialTextPhoneCallExecutioner())
                                          .Register(new AndroidSpecialTextCopyTextExecutioner());

            return new SpecialTextController(executionerRegistrationManager);
        }

        public static SpecialTextController CreateHomeNumber()
        {
            var executionerRegistrationManager = new AndroidSpecialTextExecutionerRegistrationManager();

            executionerRegistrationManager.Register(new AndroidSpecialTextPhoneCallExecutioner())
                                          .Register(new AndroidSpecialTextCopyTextExecutioner());

            return new SpecialTextController(executionerRegistrationManager);
        }

        public static SpecialTextController CreateEmail()
        {
            var executionerRegistrationManager = new AndroidSpecialTextExecutionerRegistrationManager();

            executionerRegistrationManager.Register(new AndroidSpecialTextEmailExecutioner())
                                          .Register(new AndroidSpecialTextCopyTextExecutioner());

            return new SpecialTextController(executionerRegistrationManager);
        }

        public static SpecialTextController CreateCopyOnly()
        {
            var executionerRegistrationManager = new AndroidSpecialTextExecutionerRegistrationManager();

            executionerRegistrationManager.Register(new AndroidSpecialTextCopyTextExecutioner());

            // This is the only factory that passes a decoder registration manager; the others use
            // the constructor that takes executioners alone.
            return new SpecialTextController(executionerRegistrationManager, SpecialTextDecoderRegistrationManager.CreateCopyOnly());
        }
    }
}
