using System.Linq;
using TorriNo.Utils.Cache;
using BeltaZo.Core;

namespace BeltaZo.UI
{
    /// <summary>
    /// Holds the translators and their output panes, and fans work out to the enabled ones.
    /// </summary>
    internal class TranslatorsManager
    {
        public TranslatorUi[] TranslatorsUi
        {
            get;
            private set;
        }

        private readonly ATranslator[] translators;
        private readonly FileCache cache;
        private readonly ProgressService progressService;
        private readonly string systemLanguageTwoLetter;

        public TranslatorsManager(ProgressService progressService, FileCache cache, string systemLanguageTwoLetter, TranslatorUi[] translatorsUi)
        {
            this.TranslatorsUi = translatorsUi;
            // Snapshot taken once; later changes to TranslatorUi.Translator reach ForActiveAsync
            // but not GetLanguages.
            this.translators = translatorsUi.Select(tui => tui.Translator).ToArray();
            this.cache = cache;
            this.progressService = progressService;
            this.systemLanguageTwoLetter = systemLanguageTwoLetter;
        }

        /// <summary>
        /// Maps each language to the translators that support it, in TranslatorsUi order.
        /// </summary>
        public async System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<Language, System.Collections.Generic.List<ATranslator>>> GetLanguages()
        {
            var languages = new System.Collections.Generic.Dictionary<Language, System.Collections.Generic.List<ATranslator>>();
            foreach (var translator in translators)
            {
                var cacheKey = @"languages-" + translator.GetName();
                // Entries older than seven days are cleared first, so the list is fetched again
                // about weekly.
                cache.Clear(cacheKey, System.TimeSpan.FromDays(7));

                var langs = await cache.LoadAsync(cacheKey, () => translator.GetLangauges(systemLanguageTwoLetter, progressService));
                foreach (var lang in langs)
                {
                    // Language equality uses Code only, so the same code from several translators
                    // merges into one entry.
                    if (!languages.ContainsKey(lang))
                        languages.Add(lang, new System.Collections.Generic.List<ATranslator> { translator });
                    else
                        languages[lang].Add(translator);
                }
            }

            return languages;
        }

        public System.Threading.Tasks.Task ForActiveAsync(System.Func<ATranslator, System.Threading.Tasks.Task> function)
        {
            var tasks = new System.Collections.Generic.List<System.Threading.Tasks.Task>();
            // IsActive is read at call time, and each function starts before the next is called,
            // so they run concurrently; with none active the result completes at once.
            foreach (var ui in TranslatorsUi)
                if (ui.IsActive)
                    tasks.Add(function(ui.Translator));

            return System.Threading.Tasks.Task.WhenAll(tasks);
        }
    }
}
