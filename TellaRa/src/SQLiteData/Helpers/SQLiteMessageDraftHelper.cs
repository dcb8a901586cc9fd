/*
 * Maps the four recipient view model types to their draft recipient models for storage, and back
 * again, one type to one type. Each direction tests the runtime type with pattern checks in a
 * fixed order, and the first match builds the counterpart from the matched object. Null or any
 * unlisted type yields null.
 */
using TellaRa.CustomViews.AutoCompleteControl.SearchRecipients;
using TellaRa.SQLiteData.Models.MessageDrafts;
using TellaRa.SQLiteData.Models.MessageDrafts.MessageDraftRecipientModels;
using TellaRa.ViewModels;

namespace TellaRa.SQLiteData.Helpers
{
	public static class SQLiteMessageDraftHelper
	{
		/// <summary>
		/// Because the checks run in order, if one listed type derives from another, the earlier
		/// check wins.
		/// </summary>
		public static IDraftRecipient MapRecipientToSQLiteModel(ISearchRecipientCellData recipient)
		{
			if (recipient is GroupRecipientViewModel groupRecipient)
			{
				return new DraftGroupRecipient(groupRecipient);
			}

			if (recipient is RecipientRoleGroupingViewModel groupRoleRecipient)
			{
				return new DraftGroupWithPortalRoleRecipient(groupRoleRecipient);
			}

			if (recipient is ProfileRecipientViewModel profileRecipient)
			{
				return new DraftProfileRecipient(profileRecipient);
			}

			if (recipient is CommonInboxRecipientViewModel commonInboxRecipient)
			{
				return new DraftCommonInboxRecipient(commonInboxRecipient);
			}

			// this should never happen
			return null;
		}

		/// <summary>
		/// This is the inverse of MapRecipientToSQLiteModel; each draft type maps back to the view
		/// model type it was built from.
		/// </summary>
		public static ISearchRecipientCellData MapSQLiteModelToRecipient(IDraftRecipient draftRecipient)
		{
			if (draftRecipient is DraftGroupRecipient groupRecipient)
			{
				return new GroupRecipientViewModel(groupRecipient);
			}

			if (draftRecipient is DraftGroupWithPortalRoleRecipient groupRoleRecipient)
			{
				return new RecipientRoleGroupingViewModel(groupRoleRecipient);
			}

			if (draftRecipient is DraftProfileRecipient profileRecipient)
			{
				return new ProfileRecipientViewModel(profileRecipient);
			}

			if (draftRecipient is DraftCommonInboxRecipient commonInboxRecipient)
			{
				return new CommonInboxRecipientViewModel(commonInboxRecipient);
			}

			// this should never happen
			return null;
		}
	}
}
