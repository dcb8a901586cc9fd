/*
 * Converts document category names to DocumentCategoryEnum and back. Two dictionaries hold the
 * names. CategoryDictionary drives parsing and ToCategoryString, while FriendlyCategoryDictionary
 * is used only for display names. They differ only in the keys for OpenTemplate and
 * OpenTemplateAllUser, so those two categories format to different strings for display than for
 * parsing.
 */
namespace TellaRa.Enums.Document {
    public static class DocumentCategoryEnumHelpers  {
        /// <summary>
        /// Keys are matched exactly and case-sensitively, including the parenthesised suffix, so an
        /// incoming name must equal a key character for character.
        /// </summary>
        private static readonly Dictionary<String, DocumentCategoryEnum> CategoryDictionary = new Dictionary<string, DocumentCategoryEnum>() {
            { "Dagsorden", DocumentCategoryEnum.Agenda},
            { "Dagsorden (Alle brugere)", DocumentCategoryEnum.AgendaAllUser},
            { "Handleplan", DocumentCategoryEnum.PlanOfAction},
            { "Indstilling", DocumentCategoryEnum.Setting},
            { "Magtanvendelsesskema", DocumentCategoryEnum.ForCableSchedule},
            { "Observation", DocumentCategoryEnum.Observation},
            { "Pædagogisk note", DocumentCategoryEnum.EducationalNote},
            { "Referat", DocumentCategoryEnum.Summary},
            { "Referat (Alle brugere)", DocumentCategoryEnum.SummaryAllUser},
            { "Rive/kradseskema", DocumentCategoryEnum.ScratchScheme},
            { "Åben skabelon", DocumentCategoryEnum.OpenTemplate},
            { "Åben skabelon (Alle brugere)", DocumentCategoryEnum.OpenTemplateAllUser},
            { "Note", DocumentCategoryEnum.Note}
        };
        
        /// <summary>
        /// Display-only counterpart. Its two OpenTemplate keys are absent from CategoryDictionary,
        /// so passing them to ToCategoryEnum gives Unknown.
        /// </summary>
        private static readonly Dictionary<String, DocumentCategoryEnum> FriendlyCategoryDictionary = new Dictionary<string, DocumentCategoryEnum>() {
            { "Dagsorden", DocumentCategoryEnum.Agenda},
            { "Dagsorden (Alle brugere)", DocumentCategoryEnum.AgendaAllUser},
            { "Handleplan", DocumentCategoryEnum.PlanOfAction},
            { "Indstilling", DocumentCategoryEnum.Setting},
            { "Magtanvendelsesskema", DocumentCategoryEnum.ForCableSchedule},
            { "Observation", DocumentCategoryEnum.Observation},
            { "Pædagogisk note", DocumentCategoryEnum.EducationalNote},
            { "Referat", DocumentCategoryEnum.Summary},
            { "Referat (Alle brugere)", DocumentCategoryEnum.SummaryAllUser},
            { "Rive/kradseskema", DocumentCategoryEnum.ScratchScheme},
            { "Standard skabelon", DocumentCategoryEnum.OpenTemplate},
            { "Standard skabelon (Alle brugere)", DocumentCategoryEnum.OpenTemplateAllUser},
            { "Note", DocumentCategoryEnum.Note}
        };
        
        /// <summary>
        /// Not an extension method. Null and unmatched names both give Unknown.
        /// </summary>
        public static DocumentCategoryEnum ToCategoryEnum(String category) {
            if (category == null) {
                return DocumentCategoryEnum.Unknown;
            }
            
            return !CategoryDictionary.ContainsKey(category) ? DocumentCategoryEnum.Unknown : CategoryDictionary[category];
        }
        
        public static String ToCategoryString(this DocumentCategoryEnum category) {
            // Reverse lookup by linear scan. Unknown and any category without an entry give null.
            return !CategoryDictionary.ContainsValue(category) ? null : CategoryDictionary.FirstOrDefault(x => { return x.Value == category; } ).Key;
        }
        
        public static String ToFriendlyCategoryString(this DocumentCategoryEnum category) {
            return !FriendlyCategoryDictionary.ContainsValue(category) ? null : FriendlyCategoryDictionary.FirstOrDefault(x => { return x.Value == category; } ).Key;
        }
    }
}
