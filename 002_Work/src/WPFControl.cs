/*
 * Platform helpers: detects the WPF host by its runtime name, reads the app version through
 * DependencyService, and probes connectivity with a blocking request to the API version endpoint.
 */
using System;
using System.IO;
using System.Net;
using Xamarin.Forms;

namespace Work
{
	public static class WPFControl
	{
		public static bool IsWPF
		{
			get
			{
				return Device.RuntimePlatform == "WPF";
			}
		}

		public static string SystemVersion
		{
			get
			{
				return DependencyService.Get<IVersionService>().GetVersion();
			}
		}

		public static bool CheckConnectivity()
		{
			try
			{
				var request = WebRequest.Create(ClientConstants.BaseEndpoint.BaseVersionApi) as HttpWebRequest;
				// The probe blocks for up to 5000 ms; a 404 response or any exception while
				// connecting or reading counts as offline.
				request.Timeout = 5000;
				request.Credentials = CredentialCache.DefaultNetworkCredentials;
				using (var response = (HttpWebResponse)request.GetResponse())
				{
					if (response.StatusCode == HttpStatusCode.NotFound)
						return false;
					else
						return true;
				}
			}
			catch (WebException webEx)
			{
				Console.WriteLine("CheckConnectivity - WebException: " + webEx);
				return false;
			}
			catch (Exception ex)
			{
				Console.WriteLine("CheckConnectivity - Exception: " + ex);
				return false;
			}
		}

	}
}
