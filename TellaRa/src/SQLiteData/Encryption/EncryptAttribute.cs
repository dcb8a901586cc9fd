/*
 * Marks string properties for encryption and rewrites every marked property of a model in place,
 * using EncryptionManager's Encrypt or Decrypt through reflection. Encrypt and Decrypt both pass
 * their function to ProcessCryptoFunc and report success as a bool. When anything throws, both
 * call ForceDeleteAllTablesDontPersist and EncryptionManager.NewInstance before returning false,
 * so one failing model resets the shared connection's tables and the encryption instance.
 */
using System;
using System.Linq;
using System.Reflection;
using TellaRa.Plugins.Encryption;
using TellaRa.Utils;

namespace TellaRa.SQLiteData.Encryption
{

	/// <summary>
	/// Has no members: only its presence on a property matters, and ProcessCryptoFunc looks it up
	/// with inheritance enabled.
	/// </summary>
	public class EncryptAttribute : Attribute
	{
		public EncryptAttribute()
		{
		}
	}

	public static class EncrpytionHelpers
	{
		/// <summary>
		/// Encrypts the properties marked with the <see cref="EncryptAttribute"/>
		/// </summary>
		/// <param name="obj">Model.</param>
		public static bool Encrypt<TModel>(this TModel obj) where TModel : new()
		{
			try {
				//encrypt
				ProcessCryptoFunc(obj, decryptedContent => EncryptionManager.Instance.Encrypt (decryptedContent));

				return true;
			} catch (Exception ex) {
				SqliteConnectionManager.Instance.ForceDeleteAllTablesDontPersist ();
				EncryptionManager.NewInstance ();
				// LogItem failures return before LogExceptionForReport, so no report is raised for
				// them; the reset above has still run.
				if (obj is LogItem) {
					//dont log encryption failure
					return false;
				}
				LogUtils.LogExceptionForReport(ex, "EncryptionHelpers.Encrypt error trying to encrypt " + typeof(TModel).Name + ". Wiped DB. ");
				return false;
			}
		}

		/// <summary>
		/// Decrypts the properties marked with the <see cref="EncryptAttribute"/>
		/// </summary>
		/// <param name="obj">Model.</param>
		public static bool Decrypt<TModel>(this TModel obj) where TModel : new()
		{
			try {
				ProcessCryptoFunc(obj, encryptedContent => EncryptionManager.Instance.Decrypt (encryptedContent));
				return true;

			} catch (Exception ex) {
				//incase old unencrypted data exists, we overwrite db file
				SqliteConnectionManager.Instance.ForceDeleteAllTablesDontPersist ();
				EncryptionManager.NewInstance ();
				LogUtils.LogExceptionForReport(ex, "EncryptionHelpers.Decrypt error trying to decrypt " + typeof(TModel).Name + ". Wiped DB. ");
				return false;
			}
		}
		
		/// <summary>
		/// Applies filteringAction to the current value of each marked property and writes the
		/// result back into the same object. Running Encrypt twice therefore encrypts twice, and a
		/// model passed to Encrypt holds ciphertext afterwards.
		/// </summary>
		public static void ProcessCryptoFunc<TModel>(TModel model, Func<string, string> filteringAction) where TModel: new()
		{
			// A null model is a no-op, so Encrypt and Decrypt return true for it.
			if (model == null) {
				return;
			}

			foreach (var property in model.GetType ().GetRuntimeProperties ().ToList ()) {
				if (property.GetCustomAttributes (typeof(EncryptAttribute), true).ToList().Cast<EncryptAttribute> ().ToList ().Any ()) {
					// The cast requires every marked property to be a string; any other type
					// throws InvalidCastException, which Encrypt and Decrypt treat as a failure. A
					// null value is passed to filteringAction unchanged.
					string content = (string)property.GetValue (model);
					string filteredContent = filteringAction (content);
					property.SetValue (model, filteredContent);
				}
			}
		}
	}
}
