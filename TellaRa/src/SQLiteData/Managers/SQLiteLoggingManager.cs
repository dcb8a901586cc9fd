/*
 * Stores log DTOs as LogItem rows through SQLiteLoggingHelper, with the base Insert encrypting
 * each row first. It reads rows back by decrypting and deserializing them. A static semaphore
 * shared by all instances guards the inserts, and TakeLock/ReleaseLock expose that same semaphore
 * so callers can hold it across several steps. SemaphoreSlim is not reentrant, so inserting
 * through this class while holding TakeLock blocks indefinitely; each TakeLock needs a matching
 * ReleaseLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.DTOs.Logging;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Helpers;
using TellaRa.Utils;

namespace TellaRa.SQLiteData.Managers
{
	public class SQLiteLoggingManager : SqliteManager<LogItem, int>, ISQLiteLoggingManager
	{
		/// <summary>
		/// The maximum count is 1, so a Release without a matching wait throws
		/// SemaphoreFullException.
		/// </summary>
		static SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);
		public async Task TakeLock()
		{
			await _semaphoreSlim.WaitAsync ();
		}

		public void ReleaseLock()
		{
			_semaphoreSlim.Release ();
		}
		
		public async Task InsertNewLogItem(LogErrorAdditionalParameterDto dto, bool newLog = true)
		{
			if (dto == null) {
				return;
			}

			// Serialization runs outside the lock; a null DTO or a serialization failure returns
			// without writing anything.
			var item = SQLiteLoggingHelper.SerializeLogItem (dto);

			if (item == null) {
				return;
			}

			await _semaphoreSlim.WaitAsync ();
			try {
				Insert (item);
			} finally {
				_semaphoreSlim.Release ();
			}
		}

		public async Task InsertNewLogItems(bool newLog = true, params LogErrorAdditionalParameterDto[] dtos)
		{
			if (dtos == null || !dtos.Any()) {
				return;
			}

			// Every DTO is serialized before the lock is taken, and the whole list goes to the
			// base Insert, which inserts nothing if any model fails to encrypt.
			var items = dtos.Select(SQLiteLoggingHelper.SerializeLogItem).ToList ();

			if (!items.Any()) {
				return;
			}

			await _semaphoreSlim.WaitAsync ();
			try {
				Insert (items);
			} finally {
				_semaphoreSlim.Release ();
			}

			var dbString = newLog ? "NEW " : "####### > OLD ";
			var stringBuilder = new StringBuilder();
			dtos.ForEach(dto => stringBuilder.AppendFormat ("{0}{1}\n", dbString, dto));
		}

		public async Task<List<LogErrorAdditionalParameterDto>> GetAllLogItems(int maxAmount)
		{
			var result = new List<LogErrorAdditionalParameterDto> ();
			//get data
			var allResult = GetTableWithMaxEntries (maxAmount).OrderByDescending(x => x.TimeStamp).ToList ();

			//decrypt and deserialize
			foreach (var item in allResult) {
				// A row that fails to decrypt is skipped; Decrypt's failure path has already reset
				// the tables and the encryption instance.
				if (!item.Decrypt ()) {
					continue;
				}

				var log = SQLiteLoggingHelper.DeserializeLogItem (item);
				// A row whose JSON cannot be turned back into a DTO is deleted, so it is not
				// retried on later reads.
				if (log == null) {
					Delete (item.ID);
					continue;
				}

				// A blank message is replaced with placeholder text and raised to Error, so the
				// entry is not reported empty.
				if (string.IsNullOrWhiteSpace (log.Message)) {
					log.Message = "SQLiteLoggingManager.GetAllLogItems: Failed to either save or retrieve item from SQLite. Message was null or empty and replaced with this text.";
					log.LogLevel = Enums.LogLevel.Error;
				}

				result.Add (log);
			}

			return result;
		}

		/// <summary>
		/// Deletes IDs one at a time and ignores each failure, so one bad ID does not stop the
		/// rest.
		/// </summary>
		public async Task DeleteLogs(List<int> itemsToDelete)
		{
			foreach (var item in itemsToDelete) {
				try {
					Delete (item);
				} catch {
				}
			}
		}
	}
}
