using Newtonsoft.Json;
using Telnenia.Norrevan.Api.Extension.ConverterModule;
using Telnenia.Norrevan.Api.Extension.ResponseModule;
using Telnenia.Norrevan.Api.Model.FeatureModule.Entities;
using Telnenia.Norrevan.Api.Model.FileModule.Entities;
using Telnenia.Norrevan.Api.Model.GeometryModule.Entities;
using Telnenia.Norrevan.Api.Model.LinkModule.Entities;
using Telnenia.Norrevan.Api.Model.PhotoModule.Entities;
using Telnenia.Norrevan.Api.Model.UserModule.Entities;
using Telnenia.Norrevan.Sync.Lib.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Telnenia.Norrevan.Sync.Lib
{
	/// <summary>
	/// This is a static wrapper over the sync API. One HttpClient and one active session are shared
	/// by all callers.
	/// </summary>
	internal static class WebAPI
	{
		#region GLOBALS

		const int MAX_TRIES = 3;

		/// <summary>
		/// Shared across calls with a five-minute timeout. File downloads use their own client with
		/// a longer timeout.
		/// </summary>
		private static readonly HttpClient client = new HttpClient
		{
			Timeout = new TimeSpan(0, 0, 5, 0)
		};

		/// <summary>
		/// StartSession sets this and EndSession clears it. While it is null, requests are sent
		/// without a session parameter.
		/// </summary>
		private static SessionInfo _activeSession;

		static JsonSerializerSettings _jSettings;
		/// <summary>
		/// Built on first use and then reused, so CustomDateConverter is added once.
		/// </summary>
		static JsonSerializerSettings jsonSettings
		{
			get
			{
				if (_jSettings == null)
				{
					_jSettings = new JsonSerializerSettings
					{
						NullValueHandling = NullValueHandling.Include,
						DateTimeZoneHandling = DateTimeZoneHandling.Utc,
						ReferenceLoopHandling = ReferenceLoopHandling.Ignore
					};
					_jSettings.Converters.Add(new CustomDateConverter());
				}
				return _jSettings;
			}
		}

		#endregion

		#region PRIVATE

		/// <summary>
		/// Up to four attempts are made: maxTries takes the values 3, 2, 1 and 0, with no pause
		/// between them. A timeout surfaces as TaskCanceledException, which is not caught here and
		/// ends the loop at once.
		/// </summary>
		private static async Task<HttpResponseMessage> TryGetAsync(HttpClient httpClient, string url)
		{
			HttpResponseMessage response = null;
			int maxTries = MAX_TRIES;
			do
			{
				try
				{
					response = await httpClient.GetAsync(new Uri(url));
					// On the attempt made with maxTries at 0, a failed status is returned rather
					// than retried, so the caller can read its error body.
					if (response.IsSuccessStatusCode || maxTries == 0)
						break;
				}
				catch (HttpRequestException ex)
				{
					// Earlier HttpRequestExceptions are swallowed and retried. Only one on the
					// last attempt becomes a WebAPIException.
					if (maxTries == 0)
					{
						throw new WebAPIException(ex.Message, new RequestData(url, RequestDataType.GET, null));
					}
				}
			} while (maxTries-- > 0);

			return response;
		}

		private static async Task<HttpResponseMessage> TryPostAsync(HttpClient httpClient, string url, string contentString)
		{
			HttpResponseMessage response = null;
			int maxTries = MAX_TRIES;
			do
			{
				try
				{
					// A null or empty body posts no content at all.
					HttpContent content = null;
					if (!string.IsNullOrEmpty(contentString))
					{
						content = new StringContent(contentString, Encoding.UTF8, "application/json");
					}
					response = await httpClient.PostAsync(new Uri(url), content);
					if (response.IsSuccessStatusCode || maxTries == 0)
						break;
				}
				catch (HttpRequestException ex)
				{
					if (maxTries == 0)
					{
						throw new WebAPIException(ex.Message, new RequestData(url, RequestDataType.POST, contentString));
					}
				}
			} while (maxTries-- > 0);

			return response;
		}

		/// <summary>
		/// Returns the Code of the first error. An empty or null list gives "", and text that does
		/// not parse gives a fixed generic message.
		/// </summary>
		private static string GetGCErrorMessage(string contentString)
		{
			string message = string.Empty;
			try
			{
				List<GCError> errors = JsonConvert.DeserializeObject<List<GCError>>(contentString, jsonSettings);
				if (errors != null && errors.Count > 0)
				{
					message = errors[0].Code;
				}
			}
			catch
			{
				message = "Ocorreu um erro inesperado!";
			}

			return message;
		}

		private static async Task<string> GetAsync(HttpClient httpClient, string url)
		{
			HttpResponseMessage response = await TryGetAsync(httpClient, url);

			if (response.IsSuccessStatusCode)
			{
				string responseString = await response.Content.ReadAsStringAsync();
				// Unwraps the envelope by text. {"Content":[1,2],"Success":true} gives the content
				// "[1,2]" and the success value "true".
				string pattern = @"^{""Content"":(.*?),""Success"":(.*?)}$";
				Match match = Regex.Match(responseString, pattern, RegexOptions.CultureInvariant);
				var groups = match.Groups;
				if (groups.Count == 3)
				{
					string content = groups[1].Value;
					string success = groups[2].Value;
					// Only the exact text true counts as success. Anything else is read as an
					// error list.
					if (success == "true")
					{
						return content;
					}
					else
					{
						throw new WebAPIException(GetGCErrorMessage(content), new RequestData(url, RequestDataType.GET, null));
					}
				}
				else
				{
					return responseString;
				}
			}
			else
			{
				// For a non-success status, the message is taken from the response body.
				throw new WebAPIException(await GetResponseErrorMessage(response), new RequestData(url, RequestDataType.GET, null));
			}
		}

		private static async Task<string> PostAsync(HttpClient httpClient, string url, string contentString)
		{
			HttpResponseMessage response = await TryPostAsync(httpClient, url, contentString);

			if (response.IsSuccessStatusCode)
			{
				string responseString = await response.Content.ReadAsStringAsync();
				string pattern = @"^{""Content"":(.*?),""Success"":(.*?)}$";
				Match match = Regex.Match(responseString, pattern, RegexOptions.CultureInvariant);
				var groups = match.Groups;
				if (groups.Count == 3)
				{
					string content = groups[1].Value;
					string success = groups[2].Value;
					if (success == "true")
					{
						return content;
					}
					else
					{
						throw new WebAPIException(GetGCErrorMessage(content), new RequestData(url, RequestDataType.POST, contentString));
					}
				}
				else
				{
					return responseString;
				}
			}
			else
			{
				throw new WebAPIException(await GetResponseErrorMessage(response), new RequestData(url, RequestDataType.POST, contentString));
			}
		}

		/// <summary>
		/// Picks a message by the body's first character. { reads Message, and [ reads the first
		/// item's Mensagem. Anything else is parsed as JSON and printed, falling back to the reason
		/// phrase when parsing fails. An empty body also gives the reason phrase.
		/// </summary>
		private static async Task<string> GetResponseErrorMessage(HttpResponseMessage response)
		{
			if (response == null || response.IsSuccessStatusCode)
			{
				return "";
			}
			else
			{
				string r = await response.Content.ReadAsStringAsync();
				if (r == "")
				{
					return response.ReasonPhrase;
				}
				else
				{
					switch (r.Substring(0, 1))
					{
						case "{":
							r = JsonConvert.DeserializeObject<DefaultJSONError>(r, jsonSettings).Message;
							break;

						case "[":
							List<CustomJSONError> errors = JsonConvert.DeserializeObject<List<CustomJSONError>>(r, jsonSettings);
							r = errors.Count > 0 ? errors[0].Mensagem : "";
							break;
						default:
							try
							{
								r = JsonConvert.DeserializeObject(r, jsonSettings).ToString();
							}
							catch
							{
								r = response.ReasonPhrase;
							}
							break;
					}

					return r;
				}
			}
		}

		#endregion

		#region INSTALLATION

		public static async Task<string> GetLastInstallVersion()
		{
			// Read from the API server and returned raw, without unwrapping the envelope.
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Misc/AppVersion/sync";
			HttpResponseMessage response = await TryGetAsync(client, url);
			if (response.IsSuccessStatusCode)
			{
				string r = await response.Content.ReadAsStringAsync();
				return r;
			}
			else
			{
				throw new WebAPIException("Falha ao verificar atualização: " + await GetResponseErrorMessage(response), new RequestData(url, RequestDataType.GET, null));
			}
		}

		public static async Task<Stream> DownloadInstaller()
		{
			// The installer comes from the app server, not the API server.
			string url = EnvironmentSettings.GetAppServerUrl() + "/sync/NorrevanSyncInstall.exe";
			HttpResponseMessage response = await TryGetAsync(client, url);
			if (response.IsSuccessStatusCode)
			{
				Stream r = await response.Content.ReadAsStreamAsync();
				return r;
			}
			else
			{
				throw new WebAPIException(await GetResponseErrorMessage(response), new RequestData(url, RequestDataType.GET, null));
			}
		}

		#endregion

		#region LOGIN

		/// <summary>
		/// Uses a throwaway client for the sign-in, then starts a logoff for that session without
		/// waiting, before returning.
		/// </summary>
		public static async Task<SessionInfo> GetStandAloneSessionInfo(string login, string password)
		{
			SessionInfo sessionInfo;
			using (var httpClient = new HttpClient())
			{
				sessionInfo = await Authenticate(login, password, httpClient);
			}
			Logoff(sessionInfo.SessionId);
			return sessionInfo;
		}

		public static async Task<SessionInfo> StartSession(string login, string password)
		{
			// Any earlier session is ended first, so at most one is active.
			EndSession();
			_activeSession = await Authenticate(login, password, client);
			return _activeSession;
		}

		private static async Task<SessionInfo> Authenticate(string login, string password, HttpClient httpClient)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Authentication/Login";
			var auth = new AuthenticationParams
			{
				Login = login,
				Password = password,
				App = "sync",
				ApiVersion = EnvironmentSettings.GetApiVersion()
			};
			var authJson = JsonConvert.SerializeObject(auth);
			var authentication = await PostAsync(httpClient, url, authJson);
			// Login answers with a JSON string. Deserializing it and calling ToString drops the
			// quotes, leaving the bare session id.
			authentication = JsonConvert.DeserializeObject(authentication, jsonSettings).ToString();
			string urlSessionInfo = EnvironmentSettings.GetApiServerUrl() + "/api/Session/Get?session=" + authentication;
			string sessionInfoJson = await GetAsync(httpClient, urlSessionInfo);

			SessionInfo sessionInfo = JsonConvert.DeserializeObject<SessionInfo>(sessionInfoJson, jsonSettings);

			return sessionInfo;
		}

		public static void EndSession()
		{
			if (_activeSession != null)
			{
				Logoff(_activeSession.SessionId);
				_activeSession = null;
			}
		}

		/// <summary>
		/// async void, so callers cannot await it or see its failures. Every exception is caught
		/// below, so none escapes.
		/// </summary>
		private async static void Logoff(string sessionId)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Authentication/Logoff?session=" + sessionId;
			try
			{
				await PostAsync(client, url, null);
			}
			catch (Exception)
			{
				// Nothing awaits a logoff, so a failed one is let go; the session expires by itself.
			}
		}

		#endregion

		#region FEATURES

		public static async Task<FeatureDTO> GetFeature(int id)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Feature/Get";
			url += "?id=" + id;
			// The session goes on with & because id already opened the query string.
			if (_activeSession != null)
			{
				url += "&session=" + _activeSession.SessionId;
			}
			string json = await GetAsync(client, url);
			FeatureDTO feature = JsonConvert.DeserializeObject<FeatureDTO>(json, jsonSettings);

			return feature;
		}

		public static async Task<List<FeatureSTO>> GetFeatures()
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Feature/Get";
			if (_activeSession != null)
			{
				// Here the session goes on with ? because no parameter comes before it.
				url += "?session=" + _activeSession.SessionId;
			}
			string json = await GetAsync(client, url);
			List<FeatureSTO> featureList = JsonConvert.DeserializeObject<List<FeatureSTO>>(json, jsonSettings);

			return featureList;
		}

		#endregion

		#region CELLS

		public static async Task<List<List<long>>> GetDataChanges(int feature, long epochstamp, bool deleted)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetDataChanges";
			// bool prints as True or False in the query string.
			url += "?feature=" + feature + "&epochstamp=" + epochstamp + "&deleted=" + deleted;
			if (_activeSession != null)
			{
				url += "&session=" + _activeSession.SessionId;
			}
			string json = await PostAsync(client, url, null);
			List<List<long>> data = JsonConvert.DeserializeObject<List<List<long>>>(json, jsonSettings);

			return data;
		}

		public static async Task<List<ShortCellData>> GetData(int feature, List<long> requestedIds)
		{
			// An empty or null id list returns a new empty list without sending a request.
			if (requestedIds == null || requestedIds.Count == 0)
			{
				return new List<ShortCellData>();
			}
			else
			{
				string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetData";
				url += "?feature=" + feature;
				if (_activeSession != null)
				{
					url += "&session=" + _activeSession.SessionId;
				}

				// The ids are posted as a JSON array, for example [3,8].
				string jsonRequestedIds = JsonConvert.SerializeObject(requestedIds);
				string json = await PostAsync(client, url, jsonRequestedIds);
				List<ShortCellData> data = JsonConvert.DeserializeObject<List<ShortCellData>>(json, jsonSettings);

				return data;
			}
		}

		#endregion

		#region PHOTO FOLDERS

		public static async Task<List<List<long>>> GetPhotoFolderChanges(int feature, long epochstamp, bool deleted)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetPhotoFolderChanges";
			url += "?feature=" + feature + "&epochstamp=" + epochstamp + "&deleted=" + deleted;
			if (_activeSession != null)
			{
				url += "&session=" + _activeSession.SessionId;
			}
			string json = await PostAsync(client, url, null);
			List<List<long>> changes = JsonConvert.DeserializeObject<List<List<long>>>(json, jsonSettings);

			return changes;
		}

		public static async Task<List<PhotoFolderDTO>> GetPhotoFolders(List<long> requestedIds)
		{
			if (requestedIds == null || requestedIds.Count == 0)
			{
				return new List<PhotoFolderDTO>();
			}
			else
			{

				string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetPhotoFolders";
				if (_activeSession != null)
				{
					url += "?session=" + _activeSession.SessionId;
				}

				string jsonRequestedIds = JsonConvert.SerializeObject(requestedIds);

				string json = await PostAsync(client, url, jsonRequestedIds);
				List<PhotoFolderDTO> photoFolderList = JsonConvert.DeserializeObject<List<PhotoFolderDTO>>(json, jsonSettings);

				return photoFolderList;
			}
		}
		#endregion

		#region FILE FOLDERS

		public static async Task<List<List<long>>> GetFileFolderChanges(int feature, long epochstamp, bool deleted)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetFileFolderChanges";
			url += "?feature=" + feature + "&epochstamp=" + epochstamp + "&deleted=" + deleted;
			if (_activeSession != null)
			{
				url += "&session=" + _activeSession.SessionId;
			}
			string json = await PostAsync(client, url, null);
			List<List<long>> changes = JsonConvert.DeserializeObject<List<List<long>>>(json, jsonSettings);

			return changes;
		}

		public static async Task<List<FileFolderDTO>> GetFileFolders(List<long> requestedIds)
		{
			if (requestedIds == null || requestedIds.Count == 0)
			{
				return new List<FileFolderDTO>();
			}
			else
			{
				string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetFileFolders";
				if (_activeSession != null)
				{
					url += "?session=" + _activeSession.SessionId;
				}

				string jsonRequestedIds = JsonConvert.SerializeObject(requestedIds);

				string json = await PostAsync(client, url, jsonRequestedIds);
				List<FileFolderDTO> fileFolderList = JsonConvert.DeserializeObject<List<FileFolderDTO>>(json, jsonSettings);

				return fileFolderList;
			}
		}
		#endregion

		#region LINKS

		public static async Task<List<List<long>>> GetLinkChanges(int feature, long epochstamp, bool deleted)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetLinkChanges";
			url += "?feature=" + feature + "&epochstamp=" + epochstamp + "&deleted=" + deleted;
			if (_activeSession != null)
			{
				url += "&session=" + _activeSession.SessionId;
			}
			string json = await PostAsync(client, url, null);
			List<List<long>> changes = JsonConvert.DeserializeObject<List<List<long>>>(json, jsonSettings);

			return changes;
		}

		public static async Task<List<LinkDTO>> GetLinks(List<long> requestedIds)
		{
			if (requestedIds == null || requestedIds.Count == 0)
			{
				return new List<LinkDTO>();
			}
			else
			{
				string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetLinks";
				if (_activeSession != null)
				{
					url += "?session=" + _activeSession.SessionId;
				}

				string jsonRequestedIds = JsonConvert.SerializeObject(requestedIds);

				string json = await PostAsync(client, url, jsonRequestedIds);
				List<LinkDTO> linkList = JsonConvert.DeserializeObject<List<LinkDTO>>(json, jsonSettings);

				return linkList;
			}
		}

		#endregion

		#region FILES

		public static async Task<List<List<long>>> GetFileChanges(int feature, long epochstamp, bool deleted)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetFileChanges";
			url += "?feature=" + feature + "&epochstamp=" + epochstamp + "&deleted=" + deleted;
			if (_activeSession != null)
			{
				url += "&session=" + _activeSession.SessionId;
			}
			string json = await PostAsync(client, url, null);
			List<List<long>> changes = JsonConvert.DeserializeObject<List<List<long>>>(json, jsonSettings);

			return changes;
		}

		public static async Task<List<FileDTO>> GetFiles(List<long> requestedIds)
		{
			if (requestedIds == null || requestedIds.Count == 0)
			{
				return new List<FileDTO>();
			}
			else
			{
				string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetFiles";
				if (_activeSession != null)
				{
					url += "?session=" + _activeSession.SessionId;
				}

				string jsonRequestedIds = JsonConvert.SerializeObject(requestedIds);

				string json = await PostAsync(client, url, jsonRequestedIds);
				List<FileDTO> fileList = JsonConvert.DeserializeObject<List<FileDTO>>(json, jsonSettings);

				return fileList;
			}
		}

		/// <summary>
		/// Fetched in two steps through DownloadStream.
		/// </summary>
		public static async Task<Stream> DownloadFile(long requestedId)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/File/DownloadFile";
			url += "?id=" + requestedId;
			if (_activeSession != null)
			{
				url += "&session=" + _activeSession.SessionId;
			}
			Stream stream = await DownloadStream(url);

			return stream;
		}
		#endregion

		#region PHOTOS

		public static async Task<List<List<long>>> GetPhotoChanges(int feature, long epochstamp, bool deleted)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetPhotoChanges";
			url += "?feature=" + feature + "&epochstamp=" + epochstamp + "&deleted=" + deleted;
			if (_activeSession != null)
			{
				url += "&session=" + _activeSession.SessionId;
			}
			string json = await PostAsync(client, url, null);
			List<List<long>> changes = JsonConvert.DeserializeObject<List<List<long>>>(json, jsonSettings);

			return changes;
		}

		public static async Task<List<PhotoDTO>> GetPhotos(List<long> requestedIds)
		{
			if (requestedIds == null || requestedIds.Count == 0)
			{
				return new List<PhotoDTO>();
			}
			else
			{
				string url = EnvironmentSettings.GetApiServerUrl() + "/api/Sync/GetPhotos";
				if (_activeSession != null)
				{
					url += "?session=" + _activeSession.SessionId;
				}

				string jsonRequestedIds = JsonConvert.SerializeObject(requestedIds);

				string json = await PostAsync(client, url, jsonRequestedIds);
				List<PhotoDTO> photoList = JsonConvert.DeserializeObject<List<PhotoDTO>>(json, jsonSettings);

				return photoList;
			}
		}

		public static async Task<Stream> DownloadPhoto(long requestedId)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Photo/DownloadPhoto";
			url += "?id=" + requestedId;
			if (_activeSession != null)
			{
				url += "&session=" + _activeSession.SessionId;
			}
			Stream stream = await DownloadStream(url);
			return stream;
		}
		#endregion

		/// <summary>
		/// The API first answers with the file's URL, and that URL is then fetched.
		/// </summary>
		private static async Task<Stream> DownloadStream(string url)
		{
			string json = await GetAsync(client, url);
			// The first reply is a JSON string holding the download URL.
			url = JsonConvert.DeserializeObject(json, jsonSettings).ToString();

			using (HttpClient httpClient = new HttpClient())
			{
				// The file itself gets a one-hour timeout, and the same retry loop applies to it.
				httpClient.Timeout = new TimeSpan(1, 0, 0);
				HttpResponseMessage response = await TryGetAsync(httpClient, url);
				if (response.IsSuccessStatusCode)
				{
					Stream stream = await response.Content.ReadAsStreamAsync();
					return stream;
				}
				else
				{
					throw new WebAPIException(await GetResponseErrorMessage(response), new RequestData(url, RequestDataType.GET, null));
				}
			}
		}

		#region GEOMETRIES

		public static async Task<List<string>> CreateGeometry(int layerId, List<ShortCellData> data)
		{
			// Empty or null data returns an empty list without sending a request.
			if (data == null || data.Count == 0)
			{
				return new List<string>();
			}
			else
			{
				string url = EnvironmentSettings.GetApiServerUrl() + "/api/Geometry/Post";
				url += "?targetLayer=" + layerId;
				if (_activeSession != null)
				{
					url += "&session=" + _activeSession.SessionId;
				}

				string jsonData = JsonConvert.SerializeObject(data);

				string json = await PostAsync(client, url, jsonData);
				List<string> ret = JsonConvert.DeserializeObject<List<string>>(json, jsonSettings);

				return ret;
			}
		}

		/// <summary>
		/// Needs an active session, since _activeSession is read without a null check. It is posted
		/// once, outside the retry loop.
		/// </summary>
		public static async Task<string> UploadPhoto(int rowid, int feature, string filepath, string filename)
		{
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Photo/UploadPhoto";
			url += "?session=" + _activeSession.SessionId;
			url += "&feature=" + feature;
			url += "&rowid=" + rowid;
			url += "&parent=0";
			url += "&description=Enviado pelo Norrevan PhotoView";
			url += "&rotate=0";
			url += "&client=" + _activeSession.Client.Id;

			byte[] imageContent = System.IO.File.ReadAllBytes(filepath);

			var multiContent = new MultipartFormDataContent();

			var imagePart = new ByteArrayContent(imageContent);
			imagePart.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
			// Sent as JPEG in the form field image, named filename plus .jpg.
			multiContent.Add(imagePart, "image", filename + ".jpg");

			var response = await client.PostAsync(url, multiContent);
			if (!response.IsSuccessStatusCode)
			{
				throw new WebAPIException(await GetResponseErrorMessage(response), new RequestData(url, RequestDataType.POST, null));
			}
			// The envelope is parsed as a GCResponse here rather than by the regex.
			var answer = JsonConvert.DeserializeObject<GCResponse>(await response.Content.ReadAsStringAsync(), jsonSettings);
			if (!answer.Success)
			{
				throw new WebAPIException(GetGCErrorMessage(answer.Content.ToString()), new RequestData(url, RequestDataType.POST, null));
			}
			return "OK";
		}

		/// <summary>
		/// Posts to the same endpoint as CreateGeometry and reads the reply as one string. Empty or
		/// null data returns "" without a request.
		/// </summary>
		public static async Task<string> GetWMSInfo(int layerId, List<ShortCellData> data)
		{
			if (data == null || data.Count == 0)
			{
				return string.Empty;
			}
			string url = EnvironmentSettings.GetApiServerUrl() + "/api/Geometry/Post";
			url += "?targetLayer=" + layerId;
			if (_activeSession != null)
			{
				url += "&session=" + _activeSession.SessionId;
			}

			string jsonData = JsonConvert.SerializeObject(data);

			string json = await PostAsync(client, url, jsonData);
			string ret = JsonConvert.DeserializeObject<string>(json, jsonSettings);

			return ret;
		}

		#endregion
	}
}
