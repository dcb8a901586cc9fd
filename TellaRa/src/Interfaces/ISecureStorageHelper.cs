namespace TellaRa.Interfaces;

/// <summary>
/// Generic key-value store; a value should be read with the same type T it was saved with.
/// </summary>
public interface ISecureStorageHelper
{
    /// <summary>
    /// Implements a secure way to save a key value pair.
    /// </summary>
    /// <param name="value">Value to be saved.</param>
    /// <param name="key">Key to can be saved.</param>
    void Save<T>(T value, string key);

    /// <summary>
    /// Reads the value saved under key as type T.
    /// </summary>
    T FindValueForKey<T>(string key);

    /// <summary>
    /// Deletes the value saved in a property.
    /// </summary>
    /// <param name="key">The key to find and delete.</param>
    void Delete(string key);
}
