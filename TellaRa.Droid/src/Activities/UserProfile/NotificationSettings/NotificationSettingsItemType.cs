/*
 * Row kinds for the notification settings list, including headlines, radio options, email views
 * and validatable items.
 */
namespace TellaRa.Droid.Activities.UserProfile.NotificationSettings
{
    public enum NotificationSettingsItemType
    {
        Headline,
        SubHeadline,
        ViewItem,
        EmptySpace,
        AppNotAvailable,
        RegularText,
        RadioButtonOption,
        OnboardingHeader,
        EmailViews,
        ValidatableViewItem
    }
}
