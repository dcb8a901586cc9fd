/*
 * Describes a widget's placement and display mode for a profile, and the widget itself. The
 * configuration picks an icon by the user's role and decides whether the widget opens in a
 * browser. The widget builds its mobile URL from the portal URL and, for SSO widgets, a URL
 * carrying a token fetched from the widget service.
 */
using System;
using System.Threading.Tasks;
using TellaRa.Configuration;
using TellaRa.Enums;
using TellaRa.Enums.Widget;
using TellaRa.Models.Widgets;
using TellaRa.Services.Singleton;
using TellaRa.Services.WebUtils;
using TellaRa.Utils;
using TellaRa.ViewModels;

namespace TellaRa.Models.ProfileModels
{
    public class WidgetConfigurationDto
    {

        public int Id { get; set; }

        public WidgetDto Widget { get; set; }

        public WidgetPlacementEnum Placement { get; set; }

        public string AggregatedDisplayMode { get; set; }

        public int Order { get; set; }

        /// <summary>
        /// The match is exact and case-sensitive, so any other value, including null, counts as not
        /// shown.
        /// </summary>
        public bool Shown => AggregatedDisplayMode == "Shown";

        /// <summary>
        /// True only when a widget exists, its Url is a well-formed absolute URI and its Type is
        /// exactly "sso".
        /// </summary>
        public bool ShouldOpenBrowser => Widget != null && Uri.IsWellFormedUriString(Widget.Url, UriKind.Absolute) && Widget.Type == "sso";

        public override int GetHashCode()
        {
            return ViewModelUtils.Instance.GenerateHashCode(Id,
                Placement, AggregatedDisplayMode, Widget);
        }


        public string GetImage()
        {
            // With no loaded profile the result is an empty string, before Widget is touched.
            // Otherwise Widget must be non-null.
            if (ProfileManager.Instance.Profile == null)
            {
                return string.Empty;
            }

            if (ProfileManager.Instance.IsEmployee())
            {
                return Widget.IconEmployee;
            }

            return Widget.Icon;
        }


        public string GetSelectedImage()
        {
            return Widget.IconHover;
        }
    }

    public class WidgetDto
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Icon { get; set; }

        public string IconEmployee { get; set; }

        public string IconHover { get; set; }

        public string Url { get; set; }

        public string Type { get; set; }

        public bool UsableForGroups { get; set; }

        public int Ordering { get; set; }

        public string WidgetId { get; set; }

        public string WidgetVersion { get; set; }

        public bool CanAccessOnMobile { get; set; }

        /// <summary>
        /// For example, WidgetId 12 and version 3 give PortalUrl + "widgetMobile/W12V3?" followed
        /// by the query built from fresh mobile widget arguments. It is rebuilt on each read.
        /// </summary>
        public string WidgetMobileUrl => Conf.PortalUrl + "widgetMobile/W" + WidgetId + "V" + WidgetVersion + "?" + SimpleService.ConvertObjectToQueryUrl(new MobileWidgetArguments(), true, false);

        public async Task<string> GetSsoWidgetUrlAsync()
        {
            try
            {
                var ssoToken = await ServiceManagers.WidgetServiceManager.Instance.GetAulaToken(WidgetId);
                var widgetUrl = string.Empty;
                // The token arguments are appended with "&" if Url already has a query, otherwise
                // with "?". Url must be non-null.
                if (Url.Contains("?"))
                {
                    widgetUrl = Url + "&" + SimpleService.ConvertObjectToQueryUrl(new SsoWidgetDirectLinkArguments(ssoToken), true, false);
                }
                else
                {
                    widgetUrl = Url + "?" + SimpleService.ConvertObjectToQueryUrl(new SsoWidgetDirectLinkArguments(ssoToken), true, false);
                }

                // Every occurrence of "csrfpToken" anywhere in the final URL is renamed. This
                // includes the key produced by the query conversion.
                widgetUrl = widgetUrl.Replace("csrfpToken", "Csrfp-Token");

                return widgetUrl;
            }
            catch (Exception ex)
            {
                // Any failure, from the token fetch or the URL building, is logged as a warning
                // with the widget id. The caller then gets an empty string instead of an
                // exception.
                LogUtils.LogExceptionForReport(ex,
                    $"Something went wrong when generating URL for SSO widget. Widget ID: {WidgetId}", LogLevel.Warning, null, null, null);
                return string.Empty;
            }
        }

        /// <summary>
        /// The hash uses Id and the computed mobile URL, so it also changes with PortalUrl,
        /// WidgetId and WidgetVersion.
        /// </summary>
        public override int GetHashCode()
        {
            return ViewModelUtils.Instance.GenerateHashCode(Id, WidgetMobileUrl);
        }
    }
}
