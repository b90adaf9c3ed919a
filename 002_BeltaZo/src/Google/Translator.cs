/*
 * Implements the translator base on top of the Google Cloud Translation v2 client. The constructor
 * builds a single TranslationClient from credentials and an optional base address. Every later
 * call goes through that client: language listing runs asynchronously and translation
 * synchronously. PreloadToken has nothing to do. Building a link needs no client; it encodes the
 * two codes and the input text into the public site's address fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Google.Apis.Auth.OAuth2;
using Google.Cloud.Translation.V2;

using Language = BeltaZo.Core.Language; // To avoid ambiguity

namespace BeltaZo.Google
{
    internal class Translator : BeltaZo.Core.ATranslator
    {
        private readonly TranslationClient client;

        public Translator()
        {
            string json = @"{
              ""type"": ""service_account"",
              ""project_id"": ""YOUR_PROJECT_ID"",
              ""private_key_id"": ""YOUR_PRIVATE_KEY_ID"",
              ""private_key"": ""YOUR_PRIVATE_KEY"",
              ""client_email"": ""YOUR_SERVICE_ACCOUNT@YOUR_PROJECT_ID.iam.gserviceaccount.com"",
              ""client_id"": ""YOUR_CLIENT_ID"",
              ""auth_uri"": ""https://accounts.google.com/o/oauth2/auth"",
              ""token_uri"": ""https://accounts.google.com/o/oauth2/token"",
              ""auth_provider_x509_cert_url"": ""https://www.googleapis.com/oauth2/v1/certs"",
              ""client_x509_cert_url"": ""https://www.googleapis.com/robot/v1/metadata/x509/YOUR_SERVICE_ACCOUNT%40YOUR_PROJECT_ID.iam.gserviceaccount.com""
            } ";
            
            // The credential is parsed from the inline service-account JSON, so malformed JSON
            // makes the constructor throw.
            // GOOGLE_APPLICATION_CREDENTIALS, when set, names a service-account file used instead.
            var credentialsFile = Environment.GetEnvironmentVariable("GOOGLE_APPLICATION_CREDENTIALS");
            var credentials = credentialsFile != null ? GoogleCredential.FromFile(credentialsFile) : GoogleCredential.FromJson(json);

            // BELTAZO_GOOGLE_URL, when set, points the client at another address.
            var baseUri = Environment.GetEnvironmentVariable("BELTAZO_GOOGLE_URL");
            // TranslationClient.Create uses the default endpoint; the builder is used only when a
            // base address override is given.
            client = baseUri == null
                ? TranslationClient.Create(credentials)
                : new TranslationClientBuilder { BaseUri = baseUri, GoogleCredential = credentials }.Build();
        }

        public override string GetName() { return "Google"; }

        public override Task<List<Language>> GetLangauges(string targetLanguageCode, ProgressService progress)
        {
            Console.WriteLine("Google: list of langauges");
            // The continuation reads prevTask.Result, so a failed listing faults the returned task
            // with an AggregateException. Each Name comes back in the language given by
            // targetLanguageCode.
            return client.ListLanguagesAsync(targetLanguageCode).ContinueWith(prevTask => prevTask.Result.Select(l => new Language(l.Code, l.Name)).ToList());
        }

        public override Task PreloadToken(ProgressService progressService)
        {
            // Returns a task that completes after running an empty action on the thread pool.
            return Task.Run(() => { });
        }

        public override string Translate(string text, Language fromLanguage, Language toLanguage)
        {
            // This call blocks, and TranslateText takes the target code before the source code.
            var result = client.TranslateText(text, toLanguage.Code, fromLanguage.Code);
            return result.TranslatedText;
        }

        public override string GetIcon() { return @"google-translate.ico"; }

        /// <summary>
        /// For example, From "en", To "de" and input "good day" give the fragment en/de/good+day,
        /// since UrlEncode turns spaces into plus signs.
        /// </summary>
        public override string GetUrl(Core.TranslationResult translationResult)
        {
            return string.Format(@"https://translate.google.com/#{0}/{1}/{2}",
                HttpUtility.UrlEncode(translationResult.From.Code),
                HttpUtility.UrlEncode(translationResult.To.Code),
                HttpUtility.UrlEncode(translationResult.InputText));
        }
    }
}
