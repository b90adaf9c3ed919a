/*
 * Defines the base every translation backend fills in: its name, icon, language list, token
 * preload, a synchronous Translate and a link for a result. DoTranslate wraps Translate so that
 * failures do not escape. A web error, a Google API error or any other exception becomes text in
 * the result's Translation field. The returned TranslationResult always carries the inputs and
 * this translator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeltaZo.Localization;
using BeltaZo.UI;

using static System.String;

namespace BeltaZo.Core
{
    public abstract class ATranslator
    {
        public abstract string GetName();
        public abstract Task<List<Language>> GetLangauges(string targetLanguageCode, ProgressService progress);

        public abstract Task PreloadToken(ProgressService progressService);

        public abstract string Translate(string text, Language fromLanguage, Language toLanguage);

        public abstract string GetIcon();

        public abstract string GetUrl(TranslationResult translationResult);

        /// <summary>
        /// Callers can tell success from failure only by reading the text, because an error message
        /// lands in Translation just as a translation would.
        /// </summary>
        public TranslationResult DoTranslate(Language fromLanguage, Language toLanguage, string text)
        {
            string output = Empty;
            try
            {
                output = Translate(text, fromLanguage, toLanguage);
            }
            catch (System.Net.WebException e)
            {
                output = Locale.ConnectionError + @": " + e.Message;
                // When the server sent a response, its body is read as UTF-8 and appended straight
                // after the message with no separator.
                if (e.Response != null)
                    using (var sr = new System.IO.StreamReader(e.Response.GetResponseStream(), System.Text.Encoding.UTF8))
                        output += sr.ReadToEnd();
            }
            catch (global::Google.GoogleApiException e)
            {
                // Only the first listed error is explained. When the list is empty, ExplainError
                // gets null, returns null, and the API's top-level message is used.
                var firstError = e.Error.Errors.FirstOrDefault();
                var message = ExplainError(firstError);

                output = message ?? e.Error.Message;
            }
            catch (System.Exception e)
            {
                output = Locale.ConnectionError + @": " + e.Message;
            }

            return new TranslationResult { Translator = this, InputText = text, From = fromLanguage, To = toLanguage, Translation = output };
        }

        private string ExplainError(global::Google.Apis.Requests.SingleError error)
        {
            if (error == null)
                return null;

            // Both quota reasons map to one localized text; any other reason falls back to the
            // error's own message.
            switch (error.Reason)
            {
                case "dailyLimitExceeded":
                case "userRateLimitExceeded":
                    return Locale.DailyLimitExceeded;
                default:
                    return error.Message;
            }
        }

        public override string ToString() { return GetType().FullName; }
    }
}
