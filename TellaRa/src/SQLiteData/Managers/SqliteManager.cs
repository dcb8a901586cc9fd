/*
 * Base for the table managers. The non-generic class holds a string-escaping helper. The generic
 * class creates its table on construction and works on the connection shared through
 * SqliteConnectionManager.Instance. It encrypts models before each Insert and Update, while
 * GetTable returns rows still encrypted, so callers must Decrypt them. Because encryption rewrites
 * the passed object, a model holds ciphertext after being inserted or updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Models;
using SQLite;

namespace TellaRa.SQLiteData.Managers
{
	public class SqliteManager
	{
		/// <summary>
		/// Prefixes each matched character with a backslash, and control characters become letter
		/// escapes; for example, "it's 5%" becomes "it\'s 5\%". A null input throws
		/// ArgumentNullException from Regex.Replace.
		/// </summary>
		public static string MySQLEscape(string str)
		{
			return Regex.Replace(str, @"[\x00'""\b\n\r\t\cZ\\%_]",
				match => {
					string v = match.Value;
					switch (v)
					{
					case "\x00":
						return "\\0";
					case "\b":
						return "\\b";
					case "\n":
						return "\\n";
					case "\r":
						return "\\r";
					case "\t":
						return "\\t";
					// The \cZ in the pattern matches U+001A (Ctrl+Z), which becomes \Z.
					case "\u001A":
						return "\\Z";
					default:
						return "\\" + v;
					}
				});
		}
	}


	public class SqliteManager<TModel, TKey> : SqliteManager, ISqliteManager<TModel, TKey> where TModel : IDbEntity<TKey>, new()
	{
		public SqliteManager()
			: base()
		{
			// Runs on every construction; sqlite-net creates the table if it does not exist.
			Connection.CreateTable<TModel> ();
		}

		public SQLiteConnection Connection => SqliteConnectionManager.Instance.Connection;

		public virtual int Insert(TModel model)
		{
			if (!model.Encrypt ()) {
				return 0;
			}

			return Connection.Insert (model);
		}

		public virtual int Insert(List<TModel> models)
		{
			// If any model fails to encrypt, nothing is inserted and 0 is returned; models
			// encrypted before that point keep their new values.
			var encryptResults = models.Select(model => model.Encrypt()).AsParallel();
			if (!encryptResults.All(result => result)) {
				return 0;
			}
			return Connection.InsertAll (models);
		}

		public virtual void Delete(TModel model)
		{
			Connection.Delete<TModel> (model.ID);
		}

		/// <summary>
		/// Delete the specified primaryKey.
		/// Caveat: It will not work with tables with composite keys
		/// </summary>
		public virtual void Delete(TKey primaryKey)
		{
			// Deletes by key alone, so the row does not need to be loaded first.
			Connection.Delete<TModel> (primaryKey);
		}

		public TableQuery<TModel> GetTable()
		{
			return Connection.Table<TModel> ();
		}

		public TableQuery<TModel> GetTableWithMaxEntries(int maxEntries)
		{
			return GetTable ().Take (maxEntries);
		}
		
		/// <summary>
		/// When encryption fails, the update is skipped silently and the caller is not told.
		/// </summary>
		public void Update(TModel model)
		{
			//in some cases, like the LogModel, ProfilePicture, and PostDraft, we encrypt before updating
			if (model.Encrypt ()) {
				Connection.Update (model);
			}
		}

		public void DeleteAll()
		{
			// Deletes row by row through Delete, which uses each model's ID.
			foreach (var model in GetTable ()) {
				Delete (model);
			}
		}
	}
}
