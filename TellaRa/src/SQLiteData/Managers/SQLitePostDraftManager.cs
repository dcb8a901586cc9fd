using System.Linq;
using TellaRa.SQLiteData.Encryption;
using TellaRa.SQLiteData.Models;
using TellaRa.ViewModels.Post;
using Newtonsoft.Json;

namespace TellaRa.SQLiteData.Managers
{
	/// <summary>
	/// Post drafts are stored as JSON with type names, keyed as {thread id}_{0 or 1}.
	/// </summary>
	public class SQLitePostDraftManager : SqliteManager<PostDraft, string>
	{
		/// <summary>
		/// Gets the draft of the post
		/// </summary>
		/// <returns>The draft.</returns>
		/// <param name="key">Key associated with editing and posting. format should be {thread id}_{0 or 1}</param>
		public EditPostViewModel GetDraft(string key)
		{
			var model = GetTable().FirstOrDefault(x => x.ID == key);

			// A missing draft or a failed decrypt returns null. After a failed decrypt the
			// database has already been wiped.
			if (model == null || !model.Decrypt()) {
				return null;
			}
			
			try {
				// TypeNameHandling.All must match the setting used in SaveDraft; without it the
				// $type data written there cannot be resolved.
				return JsonConvert.DeserializeObject<EditPostViewModel> (model.PostJsonContent, new JsonSerializerSettings {
					/*
						Automagically serialization and deserialization of the actual ListItems wouldn't work before I added TypeNameHandling.All. 
						Json.NET stores the type in a $type variable which is useful if you have inheritance in your code or you have different object in your list that implement the same interface.
						Json.NET is smart enough to guess the correct type when it sees possible inheritance but not prevent issues with polymorphism issues.
					*/
					TypeNameHandling = TypeNameHandling.All
				});
			} catch (JsonSerializationException) {
				// If the json cannot be deserialized anymore, then it probably is invalid to begin with, and should be removed
				Delete (model);
			}

			return null;
		}
		
		
		/// <summary>
		/// Returns the stored row without decrypting it, so encrypted fields are still ciphertext.
		/// </summary>
		public PostDraft GetDraftPure(string key) => GetTable().FirstOrDefault(x => x.ID == key);

		/// <summary>
		/// saves the draft of the post
		/// </summary>
		/// <param name="key">Key associated with editing and posting. format should be {thread id}_{0 or 1}</param>
		/// <param name="draft">Draft.</param>
		public void SaveDraft(string key, EditPostViewModel draft)
		{
			var model = GetTable().FirstOrDefault(x => x.ID == key);
			// This setting has to stay in step with the one in GetDraft, or saved drafts stop
			// deserializing.
			var jsonString = JsonConvert.SerializeObject (draft, new JsonSerializerSettings {
				/*
				 	Automagically serialization and deserialization of the actual ListItems wouldn't work before I added TypeNameHandling.All. 
					Json.NET stores the type in a $type variable which is useful if you have inheritance in your code or you have different object in your list that implement the same interface.
					Json.NET is smart enough to guess the correct type when it sees possible inheritance but not prevent issues with polymorphism issues.
				*/
				TypeNameHandling = TypeNameHandling.All
			});

			if (model == null) {
				model = new PostDraft {
					ID = key,
					PostJsonContent = jsonString
				};
				Insert(model);
			} else {
				model.PostJsonContent = jsonString;
				// Update encrypts the model in place before writing.
				Update(model);
			}
		}
	}
}
