/*
 * Builds the payload for an error log entry from a LogErrorAdditionalParameterDto. The constructor
 * first writes profile details of the logged-in user into that dto. It then takes platform,
 * message and log level as top-level fields and serializes the whole dto, new profile data
 * included, into AdditionalData. The passed dto is changed in place.
 */
using System;
using System.Collections.Generic;
using CommonServiceLocator;
using Newtonsoft.Json;

namespace TellaRa.DTOs
{
    public class LogErrorParameterDto
    {
        public string Platform { get; set; }
        public string Message { get; set; }
        public int LogLevel { get; set; }
        public string AdditionalData { get; set; }

        public LogErrorParameterDto(Logging.LogErrorAdditionalParameterDto dto)
        {
            var profileManager = Services.Singleton.ProfileManager.Instance;

            // Without a profile, ProfileData stays as the caller left it. Each role check below is
            // a separate if that adds only its own fields.
            if (profileManager.Profile != null)
            {
                dto.ProfileData = new Logging.LogErrorProfileDto() { PortalRole = profileManager.PortalRole.ToString() };

                if (profileManager.IsChild())
                {
                    if (profileManager.Profile.InstitutionProfile?.Birthday != null)
                    {
                        dto.ProfileData.ChildAge = Utils.DateUtils.CalculateAge(profileManager.Profile.InstitutionProfile.Birthday.Value).ToString();
                    }
                }

                if (profileManager.IsGuardian())
                {
                    // A null child list gives an empty string, not a count.
                    dto.ProfileData.ChildCount = profileManager.Profile.Children?.Count.ToString() ?? "";
                }

                if (profileManager.IsEmployee())
                {
                    if (profileManager.Profile.InstitutionProfile?.InstitutionRole != null)
                    {
                        dto.ProfileData.InstitutionCount = profileManager.Profile.Institutions?.Count.ToString() ?? "";
                        dto.ProfileData.InstitutionRole = Enums.InstitutionRoleUtils.ToInstitutionRoleString(profileManager.Profile.InstitutionProfile.InstitutionRole);
                    }
                }
            }
            // Placeholder texts are used so Platform and Message are not null when the lookups
            // return null.
            this.Platform = ServiceLocator.Current.GetInstance<Services.CrossPlatform.IConfigureDeviceService>().GetDeviceDescription() ?? "[unknown]";
            this.Message = dto.Message ?? "[empty]";
            this.LogLevel = (int)dto.LogLevel;
            
            var customProperties = new List<string> { "Message", "LogLevel" };
            
            // The names Message and LogLevel are handed to the contract resolver for this
            // serialization. Afterwards every escaped newline sequence, a backslash followed by n,
            // is stripped from the JSON text.
            AdditionalData = JsonConvert.SerializeObject(
                dto,
                new JsonSerializerSettings { ContractResolver = new DynamicContractResolver(customProperties) })
                .Replace("\\n", "");
        }
    }
}
