/*
 * Converts between LogErrorAdditionalParameterDto and the flat SQLiteLogItem, and wraps that item
 * as JSON in the Model column of a LogItem row. Writing goes DTO to DtoToSqliteModel, then to
 * JSON, then to a LogItem carrying the level and a timestamp. Reading reverses this and takes the
 * row ID and level from the LogItem columns rather than from the JSON. The nested server-response
 * and exception parts are flattened into columns, and each is rebuilt only when its key field is
 * set.
 */
using System;
using TellaRa.DTOs.Logging;
using TellaRa.Enums;
using TellaRa.SQLiteData.Managers;
using TellaRa.SQLiteData.Models.Logging;
using TellaRa.Utils;
using Newtonsoft.Json;

namespace TellaRa.SQLiteData.Helpers
{
	public static class SQLiteLoggingHelper
	{
		/// <summary>
		/// Returns null instead of throwing when conversion or JSON serialization fails.
		/// </summary>
		public static LogItem SerializeLogItem(LogErrorAdditionalParameterDto dto)
		{
			try
			{
				var sqliteModel = DtoToSqliteModel(dto);
				var json = JsonConvert.SerializeObject(sqliteModel);

				// TimeStamp is the local time at serialization, not dto.Time; GetAllLogItems sorts
				// by this value.
				return new LogItem
				{
					LogLevel = (int) dto.LogLevel,
					Model = json,
					TimeStamp = DateTime.Now,
				};

			}
			catch (Exception)
			{
				return null;
			}

		}

		/// <summary>
		/// Expects an already decrypted row. A null Model returns null without logging. A JSON
		/// failure logs a warning and returns null, and GetAllLogItems then deletes that row.
		/// </summary>
		public static LogErrorAdditionalParameterDto DeserializeLogItem(LogItem sqLiteItem)
		{
			if (sqLiteItem.Model == null)
			{
				return null;
			}

			try
			{
				var sqliteLogItem = JsonConvert.DeserializeObject<SQLiteLogItem>(sqLiteItem.Model);
				var log = SqliteModelToDto(sqliteLogItem);
				// DeviceDbID and LogLevel come from the row's own columns and override whatever
				// the JSON holds.
				log.DeviceDbID = sqLiteItem.ID;
				log.LogLevel = (LogLevel)sqLiteItem.LogLevel;

				return log;
			}
			catch (Exception e)
			{
				LogUtils.LogExceptionForReport(e, "SQLiteLoggingManager.DeserializeLogItem failed. Will try again later.",
					LogLevel.Warning);
				return null;
			}
		}

		public static LogErrorAdditionalParameterDto SqliteModelToDto(SQLiteLogItem dbLogItem)
		{
			// AdditionalInfoObj is stored as a JSON string and read back without a target type, so
			// Json.NET returns a JToken-based object rather than the original type.
			var dto = new LogErrorAdditionalParameterDto
			{
				Release = dbLogItem.Release,
				BuildNumber = dbLogItem.BuildNumber,
				ApiVersion = dbLogItem.ApiVersion,
				Time = dbLogItem.Time,
				Message = dbLogItem.Message,
				AdditionalInfo = dbLogItem.AdditionalInfo,
				AdditionalInfoObj = !string.IsNullOrEmpty(dbLogItem.AdditionalInfoObj) ? JsonConvert.DeserializeObject(dbLogItem.AdditionalInfoObj): null,
			};

			// ServerResponse is rebuilt only when Url is non-null. Because DtoToSqliteModel writes
			// these columns only for a non-empty Url, a response without a URL is lost on the
			// round trip.
			if (dbLogItem.Url != null)
			{
				dto.ServerResponse = new LogErrorServerResponseDto
				{
					UrlMethod = dbLogItem.UrlMethod,
					Url = dbLogItem.Url,
					UrlCode = dbLogItem.UrlCode,
					HttpCode = dbLogItem.HttpCode,
					ServerCode = dbLogItem.ServerCode,
					ServerSubCode = dbLogItem.ServerSubCode,
					ResultBody = dbLogItem.ResultBody,
				};
			}

			// The exception part follows the same rule, keyed on ExceptionType.
			if (dbLogItem.ExceptionType != null)
			{
				dto.Exception = new LogErrorExceptionDto
				{
					Type = dbLogItem.ExceptionType,
					Message = dbLogItem.ExceptionMessage,
					Stacktrace = dbLogItem.ExceptionStacktrace,
					InnerExceptionMessage = dbLogItem.InnerExceptionMessage,
					InnerExceptionStacktrace = dbLogItem.InnerExceptionStacktrace,
					InnerExceptionType = dbLogItem.InnerExceptionType
				};
			}

			return dto;
		}

		public static SQLiteLogItem DtoToSqliteModel(LogErrorAdditionalParameterDto dto)
		{
			var sqLiteLogItem = new SQLiteLogItem
			{
				Release = dto.Release,
				BuildNumber = dto.BuildNumber,
				ApiVersion = dto.ApiVersion,
				Time = dto.Time,
				Message = dto.Message,
				AdditionalInfo = dto.AdditionalInfo,
				AdditionalInfoObj = dto.AdditionalInfoObj != null ? JsonConvert.SerializeObject(dto.AdditionalInfoObj) : null,
			};

			// A null ServerResponse or an empty Url leaves all server columns unset.
			if (!string.IsNullOrEmpty(dto.ServerResponse?.Url))
			{
				sqLiteLogItem.UrlMethod = dto.ServerResponse.UrlMethod;
				sqLiteLogItem.Url = dto.ServerResponse.Url;
				sqLiteLogItem.UrlCode = dto.ServerResponse.UrlCode;
				sqLiteLogItem.HttpCode = dto.ServerResponse.HttpCode;
				sqLiteLogItem.ServerCode = dto.ServerResponse.ServerCode;
				sqLiteLogItem.ServerSubCode = dto.ServerResponse.ServerSubCode;
				sqLiteLogItem.ResultBody = dto.ServerResponse.ResultBody;
			}

			// A null Exception or an empty Type leaves all exception columns unset.
			if (!string.IsNullOrEmpty(dto.Exception?.Type))
			{
				sqLiteLogItem.ExceptionType = dto.Exception.Type;
				sqLiteLogItem.ExceptionMessage = dto.Exception.Message;
				sqLiteLogItem.ExceptionStacktrace = dto.Exception.Stacktrace;
				sqLiteLogItem.InnerExceptionMessage = dto.Exception.InnerExceptionMessage;
				sqLiteLogItem.InnerExceptionStacktrace = dto.Exception.InnerExceptionStacktrace;
				sqLiteLogItem.InnerExceptionType = dto.Exception.InnerExceptionType;
			}

			return sqLiteLogItem;
		}
	}
}
