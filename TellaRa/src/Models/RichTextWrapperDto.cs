/*
 * Wraps an HTML string; ToString returns that HTML, or null while it is unset.
 */
namespace TellaRa.Models;

public class RichTextWrapperDto
{
	public string? Html { get; set; }

	public override string? ToString()
	{
		return Html;
	}
}
