/*
 * Holds the endpoint addresses, buffer size, action names and expected status codes that Client
 * and the remote services read. They are grouped as nested structs whose members are all static or
 * const. BaseEndpoint supplies the base addresses. Every action group except Version points its
 * ResourcePath at the same request path and differs only in its Action string.
 */
using System;

namespace Work
{
    public class ClientConstants
    {
        /// <summary>
        /// Instances carry no data; every value is reached through the nested type names.
        /// </summary>
        public ClientConstants() { }
        
        public struct BaseEndpoint
        {
            /// <summary>
            /// Read from the WORK_BASE_API environment variable when it is set, otherwise the
            /// built-in address; Client uses it as its base URI unless constructed with versionApi
            /// true.
            /// </summary>
            public static readonly string BaseApi = Environment.GetEnvironmentVariable("WORK_BASE_API") ?? "https://ims.example/api/work";
            /// <summary>
            /// Relative path that callers pass as urlResource; Client joins it to the base URI by
            /// plain string concatenation.
            /// </summary>
            public static readonly string BaseRequestApi = "/api.php?";
            public static readonly string appPath = "grt";
            public static readonly string token = "YOUR_API_TOKEN";
            /// <summary>
            /// Used both as Client's base URI in version mode and as Version.Resource.ResourcePath.
            /// </summary>
            public static readonly string BaseVersionApi = "https://ims-app.example/api/app.php";
        }


        public struct Configuration
        {
            /// <summary>
            /// 4096 * 1000 = 4,096,000 bytes; Client sets it as
            /// HttpClient.MaxResponseContentBufferSize, so a buffered response larger than this
            /// fails.
            /// </summary>
            public static readonly Int64 DefaultBufferSize = 4096 * 1000;
        }

        public struct DateTimeSync
        {
            /// <summary>
            /// Action strings travel in the request body (ParameterRemote sets them on
            /// BaseActionModelRequest.Action); since all groups share one ResourcePath, the action
            /// is what tells the requests apart.
            /// </summary>
            public const string Action = "getDateTime";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    /// <summary>
                    /// For the groups used by LoginRemote and ParameterRemote, Ok is the only
                    /// status accepted as success, and Malformed is the status the typed exceptions
                    /// map to invalidData; any other code becomes generic.
                    /// </summary>
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct Data
        {
            public const string Action = "getData";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct Login
        {
            /// <summary>
            /// Same value as the literal LoginRemote passes to GenerateLoginRequest.
            /// </summary>
            public const string Action = "getUser";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct Processing
        {
            public const string Action = "getProcessing";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct Scan
        {
            public const string Action = "getProcessingProjectDetail";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct UpdateScan
        {
            public const string Action = "updateProcessingProjectDetail";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct Project
        {
            public const string Action = "getProject";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct TechnicianProject
        {
            public const string Action = "sendTechinicianProject";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct TechnicianProjectUpdate
        {
            public const string Action = "updateTechinicianProject";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct TechnicianProjectHistory
        {
            public const string Action = "getTechinicianProject";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct Parameter
        {
            public const string Action = "getParameter";
            /// <summary>
            /// Second action on the same resource: GetAppInfo sends this one, while GetParameter
            /// sends Action.
            /// </summary>
            public const string ActionAppInfo = "getAppInfo";
            public struct Resource
            {
                public static readonly string ResourcePath = BaseEndpoint.BaseRequestApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
        public struct Version
        {
            /// <summary>
            /// Header name and scheme prefix for HTTP Basic authentication; the prefix already ends
            /// with the separating space, so the encoded credentials are appended directly.
            /// </summary>
            public struct HeaderKey
            {
                public static readonly string Authorization = "Authorization";
                public static readonly string AuthorizationPrefix = "Basic ";
            }
            public struct Resource
            {
                /// <summary>
                /// Unlike the other groups, this is an absolute address rather than a path relative
                /// to the base URI.
                /// </summary>
                public static readonly string ResourcePath = BaseEndpoint.BaseVersionApi;

                public struct StatusCode
                {
                    public const int Ok = 200;
                    public const int Malformed = 400;
                }

            }
        }
    }
}
