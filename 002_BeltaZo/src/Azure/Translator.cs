/*
 * Implements the translator contract against a web translation service. Every service call goes
 * through ProcessRequest, which adds the API version, fetches a bearer token from AzureAuthToken,
 * sends a GET or a JSON POST, and deserializes the reply into the requested type. GetLangauges and
 * Translate build their request addresses from ServiceUri. PreloadToken fills the token cache
 * ahead of time so that the first real request need not wait for it. Both the service and token
 * addresses can be redirected through environment variables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using BeltaZo.Core;
using BeltaZo.Localization;
using Newtonsoft.Json;

namespace BeltaZo.Azure
{
    public class Translator : ATranslator
    {
        #region Constants

        private const string TEXT_TRANSLATION_API_SUBSCRIPTION_KEY = "YOUR_TRANSLATOR_SUBSCRIPTION_KEY";
        private const string URI = "https://api.cognitive.microsofttranslator.com/";

        // BELTAZO_MICROSOFT_URL, when set, points the translator at another address.
        private static string ServiceUri
        {
            // Read on each access, so a changed variable applies to the next request; a set value
            // must end with '/' because paths are appended directly.
            get { return Environment.GetEnvironmentVariable("BELTAZO_MICROSOFT_URL") ?? URI; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// One provider per Translator, so its cached token is shared by every request this
        /// instance makes.
        /// </summary>
        private readonly AzureAuthToken tokenProvider;

        #endregion

        #region Constructors

        public Translator()
        {
            tokenProvider = new AzureAuthToken(TEXT_TRANSLATION_API_SUBSCRIPTION_KEY);
        }

        #endregion

        #region Methods

        public override string GetName()
        {
            return "Microsoft";
        }

        private async Task<T> ProcessRequest<T>(
            string uri, 
            object body = null, 
            string acceptLanguage = null)
        {
            // Picks the separator from the existing query: ".../languages?scope=translation" gets
            // "&api-version=3.0", while a bare path gets "?api-version=3.0".
            uri += uri.Contains("?") ? "&" : "?";
            uri += "api-version=3.0";

            // Fetched before the request is built, so a stale token is refreshed first; a token
            // service failure throws here and nothing is sent.
            var token = await tokenProvider.GetAccessTokenAsync();

            var request = WebRequest.Create(uri);
            // Goes direct, matching the token client, which also skips any proxy.
            request.Proxy = null;
            request.Headers.Add("Authorization", token);

            if (!string.IsNullOrWhiteSpace(acceptLanguage))
            {
                request.Headers.Add("Accept-Language", acceptLanguage);
            }

            // Without a body the request keeps its default GET method.
            if (body != null)
            {
                request.ContentType = "application/json";
                request.Method = "POST";
                // Disposing the writer closes the request stream, which must happen before the
                // response is requested.
                using (var writer = new StreamWriter(request.GetRequestStream()))
                {
                    writer.Write(JsonConvert.SerializeObject(body));
                }
            }

            WebResponse response = null;
            try
            {
                // Get the response.
                response = await request.GetResponseAsync();
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    var content = await reader.ReadToEndAsync();
                    return JsonConvert.DeserializeObject<T>(content);
                }
            }
            finally
            {
                // Closed in finally so the connection is released even when reading or
                // deserializing throws.
                if (response != null) response.Close();
            }
        }

        public override async Task<List<Language>> GetLangauges(
            string targetLanguageCode, 
            ProgressService progress)
        {
            // Progress is optional here; a null service is skipped.
            progress?.Start(Locale.LoadingLanguages, 1);
            var uri = ServiceUri + "languages?scope=translation";
            // Sending the target code as Accept-Language asks for the language names in that
            // language.
            var languagesDto = await ProcessRequest<Dtos.LanguagesResult>(uri, null, targetLanguageCode);
            progress?.Stop();

            // Keys become codes and names are lowercased, so key "de" with name "German" becomes
            // Language("de", "german"); Sort then uses Language's default comparison.
            var languages = languagesDto.Translation
                .Select(l => new Language(l.Key, l.Value.Name.ToLower())).ToList();
            languages.Sort();
            return languages;
        }

        public override string Translate(string text, Language fromLanguage, Language toLanguage)
        {
            var uri = ServiceUri + "translate?from=" + fromLanguage.Code + "&to=" + toLanguage.Code;
            // Serializes to a one-element JSON array holding an object with a Text field, with
            // surrounding whitespace trimmed from the input.
            var body = new object[] { new { Text = text.Trim() } };
            // Blocks on the async request; an error surfaces as thrown, not wrapped in an
            // AggregateException.
            Dtos.TranslationResult[] result = ProcessRequest<Dtos.TranslationResult[]>(uri, body).GetAwaiter().GetResult();

            // One text and one target are sent, so only the first item's first translation is
            // read.
            return result[0].Translations[0].Text;
        }

        public override async Task PreloadToken(ProgressService progressService)
        {
            // Unlike in GetLangauges, the progress service here must not be null.
            progressService.Start(Locale.ConnectingToServer, 1);
            try
            {
                await tokenProvider.GetAccessTokenAsync();
                progressService.Stop();
            }
            catch (Exception e)
            {
                // The failure is reported rather than thrown; no token is cached, so the next
                // request tries again.
                progressService.SetError(Locale.ConnectionError + ": " + e.Message);
            }
        }

        public override string GetIcon()
        {
            return "bing-translate.ico";
        }

        public override string GetUrl(TranslationResult translationResult)
        {
            // Each part is URL-encoded, so an input of "a b" is sent as "a+b".
            return string.Format("https://www.bing.com/translator?from={0}&to={1}&text={2}", 
                HttpUtility.UrlEncode(translationResult.From.Code),
                HttpUtility.UrlEncode(translationResult.To.Code),
                HttpUtility.UrlEncode(translationResult.InputText));
        }

        #endregion
    }

    /// <summary>
    /// Gets access tokens for a subscription key from the token service, and reuses each until
    /// shortly before it expires.
    /// </summary>
    public class AzureAuthToken
    {
        private const string SERVICE_URL = "https://api.cognitive.microsoft.com/sts/v1.0/issueToken";

        // BELTAZO_MICROSOFT_TOKEN_URL, when set, points the token service at another address.
        private static string ServiceUrl
        {
            get { return Environment.GetEnvironmentVariable("BELTAZO_MICROSOFT_TOKEN_URL") ?? SERVICE_URL; }
        }

        // A token is valid for ten minutes; a new one is asked for after nine.
        private static readonly TimeSpan TOKEN_LIFETIME = TimeSpan.FromMinutes(9);

        private readonly string subscriptionKey;
        private string token;
        /// <summary>
        /// UTC time at which the cached token was received.
        /// </summary>
        private DateTime tokenTime;

        public AzureAuthToken(string subscriptionKey)
        {
            this.subscriptionKey = subscriptionKey;
        }

        /// <summary>
        /// Returns the Authorization header value: "Bearer " and the token.
        /// </summary>
        public async Task<string> GetAccessTokenAsync()
        {
            // A token received at 12:00:00 is reused through 12:08:59; from 12:09:00 a new one is
            // requested.
            if (token != null && DateTime.UtcNow - tokenTime < TOKEN_LIFETIME)
                return token;

            using (var client = new HttpClient(new HttpClientHandler { UseProxy = false }))
            using (var request = new HttpRequestMessage(HttpMethod.Post, ServiceUrl))
            {
                request.Headers.Add("Ocp-Apim-Subscription-Key", subscriptionKey);
                var response = await client.SendAsync(request);
                // A failed status throws, leaving any previous token and its time unchanged.
                response.EnsureSuccessStatusCode();
                // Stored with its "Bearer " prefix, ready for the Authorization header.
                token = "Bearer " + await response.Content.ReadAsStringAsync();
                tokenTime = DateTime.UtcNow;
                return token;
            }
        }
    }
}
