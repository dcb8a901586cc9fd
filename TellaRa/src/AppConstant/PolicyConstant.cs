/*
 * Holds the address of a policy PDF and a file name that matches the last segment of that address.
 */
namespace TellaRa.AppConstant;

public static class PolicyConstant
{
    public const string PolicyWidgetsPdf =
        "https://backend.school-portal.example/media/v3fnz3ok/dataetisk-regelsaet-aula-leverandoer.pdf";

    public const string PolicyWidgetsPdfName = "dataetisk-regelsaet-aula-leverandoer.pdf";
}
