using TellaRa.CustomViews.AutoComplete.Models;

namespace TellaRa.Droid.CustomViews.AutoComplete.Abstracts
{
	/// <summary>
	/// Looks up the suggestion groups for the typed text; the token is cancelled when a newer
	/// search replaces this one.
	/// </summary>
	public delegate Task<IEnumerable<IAutoCompleteGroupData<TData>>> AutoCompleteDataProviderDelegate<TData>(string text, CancellationToken ctoken);
}
