/*
 * Holds the read-only help-page addresses used by the app, each built by interpolating a path
 * under the base help site address. The entries are grouped by topic: onboarding and profile,
 * calendar, messages, come-and-go, secure files and gallery. Most entries add a fragment after '#'
 * that targets a section within a page, while the calendar overview and come-and-go entries point
 * at a whole page.
 */
namespace TellaRa.Configuration
{
    public static class AulaInfoUrls
    {
        /// <summary>
        /// Every other field interpolates this base. Static readonly initializers run in textual
        /// order, so it must stay declared above them; otherwise they would read null and lose the
        /// prefix.
        /// </summary>
        public static readonly string AulaInfoUrl = "https://aulainfo.dk/";
        
        /// <summary>
        /// The three onboarding entries share one profile-and-contact page and differ only in the
        /// fragment that selects a section of it.
        /// </summary>
        public static readonly string AulaInfoOnboardingPrimaryInstitutionUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/min-profil-og-kontaktoplysninger#83ef48af-7d87-42b8-83f5-cdab2152e2b0";
        public static readonly string AulaInfoOnboardingShareSelfContactUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/min-profil-og-kontaktoplysninger#4eb7dbe4-af41-45bf-a5dc-f5913557ba0c";
        public static readonly string AulaInfoOnboardingShareChildContactUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/min-profil-og-kontaktoplysninger#6a26fc9c-92a1-4c67-9e5d-7836cb9e4426";

        /// <summary>
        /// Unlike its calendar siblings, this overview has no fragment, so it opens the top of the
        /// calendar page.
        /// </summary>
        public static readonly string AulaInfoCalendarOverviewUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/kalender";
        public static readonly string AulaInfoCalendarLocationAndSendReminderUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/kalender#926101eb-6885-42a7-834e-bfbab824d9b2";
        public static readonly string AulaInfoCalendarSendNotificationUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/kalender#11ebcc48-938e-4f76-b745-8777c556813e";
        public static readonly string AulaInfoCalendarMultiplePeopleInSameTimeSlotUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/kalender#bbf42904-6933-4dae-bbb4-7a0b4b15f4fe";
        public static readonly string AulaInfoCalendarLessonNotesUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/kalender#11be7bb7-de17-47df-ac23-5836996cd960";

        public static readonly string AulaInfoMessageOverviewUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/beskeder#3cf5ea9d-70d5-4822-a377-761a44d07b98";
        public static readonly string AulaInfoMessageBccRecipientUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/beskeder#dd651117-6bd0-4c04-b7a4-319f0574d670";
        public static readonly string AulaInfoSensitiveMessageUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/beskeder#b209bb49-946a-4e5b-a008-4774e4bbcbe0";

        public static readonly string AulaInfoComeGoGuardianOverviewUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/kommegaa";

        public static readonly string AulaInfoSecureFilesOverviewUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/sikre-filer#40eea903-82c2-47a8-a94a-cb437f296ee5";
        public static readonly string AulaInfoSecureFilesConcerningChildrenUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/sikre-filer#5575d640-26b3-4c33-b2ff-663486f4ecab";
        public static readonly string AulaInfoSecureFilesSharedWithUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/sikre-filer#fe3c2f4f-80f9-4638-bf8d-6950efc6b357";
        public static readonly string AulaInfoSecureFilesRemoveAssociationUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/sikre-filer#d5bf7c4e-8a8a-493f-9eb1-14f743f6267d";

        public static readonly string AulaInfoGalleryMediaConversionUrl = $"{AulaInfoUrl}hjaelp-og-vejledninger/galleri#74bd2348-0649-419e-8825-44bfbd83c3e8";
    }
}
