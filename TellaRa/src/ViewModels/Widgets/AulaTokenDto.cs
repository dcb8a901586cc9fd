/*
 * Carries a single token string, which is null until set.
 */
namespace TellaRa.ViewModels.Widgets;

public class AulaTokenDto
{
	public string? AulaToken { get; set; }
}
