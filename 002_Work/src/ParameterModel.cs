/*
 * Holds the backend's parameter list and its reported app version. Both response classes inherit
 * the request base, so constructing one also copies the token and app path from ClientConstants.
 * AppDataModel decides whether that version and build are newer than the installed app.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Work
{
    public class ParameterModelResponse : BaseActionModelRequest
    {
        [JsonProperty("toDevice")]
        public ParameterListDataModel Root;
    }

    public class AppModelResponse : BaseActionModelRequest
    {
        [JsonProperty("toDevice")]
        public AppDataModel Root;
    }

    public class ParameterListDataModel
    {
        [JsonProperty("parameter")]
        public List<ParameterDataModel> ParameterList { get; set; }
    }

    public class ParameterDataModel
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonIgnore]
        public EN_PARAMETER_CODE CODE
        {
            get
            {
                // Parses Code through ToEnum with EN_PARAMETER_CODE.NULL as the default; the
                // setter writes the enum name back to Code.
                return Code.ToEnum(EN_PARAMETER_CODE.NULL);
            }
            set
            {
                Code = value.ToString();
            }
        }
    }

    public class AppDataModel
    {
        [JsonProperty("version")]
        public string Version { get; set; }
        [JsonProperty("build")]
        public string Build { get; set; }
      

        [JsonIgnore]
        public bool IsNewerThanCurrent
        {
            get
            {
                // A malformed version string throws, goes to App.TrackError and yields false, as
                // does an empty Version or Build.
                try
                {
                    if (!string.IsNullOrWhiteSpace(Version) && !string.IsNullOrWhiteSpace(Build))
                    {
                        var versionCurrent = new Version(Xamarin.Essentials.AppInfo.VersionString);
                        var versionBackend = new Version(Version);

                        if (versionCurrent.CompareTo(versionBackend) < 0) return true;
                        else if (versionCurrent.CompareTo(versionBackend) == 0)
                        {
                            // Builds count only when the versions match, and unparsable text
                            // counts as 0. Example: both versions 1.4, backend build 12 against
                            // installed build 11 gives true.
                            var buildCurrent = Xamarin.Essentials.AppInfo.BuildString;
                            var buildBackendInt = 0;
                            int.TryParse(Build, out buildBackendInt);
                            var buildCurrentInt = 0;
                            int.TryParse(buildCurrent, out buildCurrentInt);

                            return buildBackendInt > buildCurrentInt;
                        }
                    }
                }
                catch (Exception e)
                {
                    App.TrackError(e);
                }

                return false;
            }
        }
    }
}
