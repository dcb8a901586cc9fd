/*
 * Tracks cached images keyed by remote URL, storing the local path, the time of last use and an
 * expiry time. Every public method takes the instance semaphore, so database access through one
 * instance runs one call at a time. SaveFile inserts or updates a row and returns the previous
 * path. GetFile returns a path only while the row is unexpired and refreshes its last-use time.
 * GetDeprecatedLocalImage picks the least recently used rows beyond the cap, and DeleteAsync
 * removes rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TellaRa.Enums;
using TellaRa.SQLiteData.Models;
using TellaRa.Utils;

namespace TellaRa.SQLiteData.Managers
{
	public class SQLiteImageCachingManager : SqliteManager<LocalImageCachingObj, string>
	{
		/// <summary>
		/// Row cap. For example, 312 rows give exceedCount 12, so the 12 rows with the oldest
		/// UpdatedDate are returned.
		/// </summary>
		const int MaximumCachingCount = 300;

		/// <summary>
		/// Created with an initial count of 1 and belongs to this instance, so separate manager
		/// instances do not wait on each other.
		/// </summary>
		SemaphoreSlim _dataSemaphoreSlim = new SemaphoreSlim(1);

		public SQLiteImageCachingManager()
			: base()
		{
		}


		/// <summary>
		/// For an existing URL, OldFilePath receives the previous LocalPath and Result is Update.
		/// For a new URL, OldFilePath stays null and Result is Insert.
		/// </summary>
		public async Task<SaveFileResult> SaveFile (string url, string localPath, DateTime expiredTime)
		{
			await _dataSemaphoreSlim.WaitAsync ();
			var result = new SaveFileResult ();
			try {
				var model = GetTable ().FirstOrDefault (x => x.ID == url);
				if (model != null) {
					result.OldFilePath = model.LocalPath;
					model.LocalPath = localPath;
					model.UpdatedDate = DateTime.Now;
					model.ExpiryTime = expiredTime;
					Update (model);

					result.FilePath = localPath;
					result.Result = SaveFileResultEnum.Update;
					return result;
				}

				model = new LocalImageCachingObj {
					ID = url,
					LocalPath = localPath,
					UpdatedDate = DateTime.Now,
					ExpiryTime = expiredTime
				};
				Insert (model);
				result.Result = SaveFileResultEnum.Insert;
				result.FilePath = localPath;

			} finally {
				_dataSemaphoreSlim.Release ();
			}
			return result;
		}

		public async Task DeleteAsync (LocalImageCachingObj model)
		{
			await _dataSemaphoreSlim.WaitAsync ();
			try {
				Delete (model);
			} finally {
				_dataSemaphoreSlim.Release ();
			}
		}

		public async Task<string> GetFile (string remoteUrl)
		{
			await _dataSemaphoreSlim.WaitAsync ();
			try {
				string path = null;
				var model = GetTable ().FirstOrDefault (x => x.ID == remoteUrl);
				// A null ExpiryTime counts as expired. Expired rows are not removed here, only
				// skipped.
				if (model == null || model.ExpiryTime == null || model.ExpiryTime < DateTime.Now) {
					return null;
				}

				// Refreshing UpdatedDate on each read keeps recently read images out of the
				// oldest-first selection in GetDeprecatedLocalImage.
				model.UpdatedDate = DateTime.Now;
				Update (model);

				path = model?.LocalPath;


				return path;
			} finally {
				_dataSemaphoreSlim.Release ();
			}
		}

		internal async Task<List<LocalImageCachingObj>> GetDeprecatedLocalImage ()
		{
			var result = new List<LocalImageCachingObj> ();
			await _dataSemaphoreSlim.WaitAsync ();
			try {
				int exceedCount = GetTable ().Count () - MaximumCachingCount;
				if (exceedCount > 0) {
					result = GetTable ().OrderBy (x => x.UpdatedDate).Take (exceedCount).ToList ();
				}
				return result;
			} catch (SQLite.SQLiteException ex) {
				var tableName = "";
				var tableDataType = "";
				try {
					tableName = GetTable ().Table.TableName;
					tableDataType = GetTable ().Table.MappedType.ToString();
				} catch (Exception) {
				}
				
				
				LogUtils.LogExceptionForReport (ex, "Failed getting deprecated cached images, few users should experience this", extraInfo: $"Table name: {tableName}, table data type: {tableDataType}");
				return result;
			} finally {
				_dataSemaphoreSlim.Release ();
			}
		}
		public class SaveFileResult
		{
			public SaveFileResultEnum Result { get; set; }

			public string FilePath { get; set; }

			public string OldFilePath { get; set; }
		}

		public enum SaveFileResultEnum
		{
			Insert,
			Update
		}
	}
}
