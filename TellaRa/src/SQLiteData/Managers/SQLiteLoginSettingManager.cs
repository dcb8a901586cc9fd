/*
 * Reads legacy login settings stored as encrypted ID/content rows under three fixed IDs. Each
 * getter looks up its row, decrypts it in place and returns null when the row is missing or
 * decryption fails. Content formats differ per key: a JSON string, a JSON enum value and plain
 * integer text.
 */
using System;
using System.Linq;
using TellaRa.Enums;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Models;
using Newtonsoft.Json;

namespace TellaRa.SQLiteData.Managers
{
	[Obsolete("This class is deprecated and only exists for migrations. Use SecureStorageManager instead")]
	public class SQLiteLoginSettingManager : SqliteManager<LoginSetting, string>
	{
		const string PortalRoleKey = "PortalRoleKey";
		const string IsFingerprintActivated = "FingerprintActivation";
		const string CurrentSensitivityLevel = "CurrentSensitivityLevel";
		
		/// <summary>
		/// If null, it's the first launch
		/// </summary>
		public bool? IsFingerprintSet()
		{
			string content = GetLoginSettingsById (IsFingerprintActivated)?.Content;
			if (content == null) {
				return null;
			}
			// Only the JSON string "1" counts as true; any other string is false.
			return JsonConvert.DeserializeObject<string>(content) == "1" ? true : false;
		}
		
		public PortalRole? GetPortalRole()
		{
			var portalRoleContent = GetLoginSettingsById (PortalRoleKey)?.Content;
			if (string.IsNullOrEmpty (portalRoleContent)) {
				return null;
			}

			// A value that is not valid JSON for PortalRole makes Json.NET throw here.
			return JsonConvert.DeserializeObject<PortalRole>(portalRoleContent);
		}

		public int? GetSensitivityLevel()
		{
			var stringVal = GetLoginSettingsById (CurrentSensitivityLevel)?.Content;
			if (string.IsNullOrWhiteSpace(stringVal)) {
				return null;
			}

			// Stored as plain digits rather than JSON; int.Parse throws on any non-numeric text.
			return int.Parse(stringVal);
		}

		/// <summary>
		/// Upserts by ID; the base Insert and Update encrypt the model before writing.
		/// </summary>
		void InsertOrUpdateLoginSetting(string id, string content)
		{
			var model = GetTable ().FirstOrDefault (x => x.ID == id);
			if (model == null) {
				model = new LoginSetting {
					ID = id,
					Content = content
				};
				Insert (model);
			} else {
				model.Content = content;
				Update (model);
			}
		}

		LoginSetting GetLoginSettingsById(string id)
		{
			var model = GetTable ().FirstOrDefault (x => x.ID == id);
			// The check against true covers both a missing row and a failed Decrypt.
			if (model?.Decrypt() != true) {
				return null;
			}

			return model;
		}

	}
}
