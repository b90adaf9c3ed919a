/*
 * Coordinates all configured translators. It builds one merged language map from each translator's
 * cached language list, and it runs work on the translators whose checkbox is ticked. The
 * translator array is fixed at construction from the UI entries. GetLanguages queries every
 * translator, while ForActiveAsync reads IsActive at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorriNo.Utils.Cache;
using BeltaZo.Core;

namespace BeltaZo.UI
{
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
            this.translators = translatorsUi.Select(tui => tui.Translator).ToArray();
            this.cache = cache;
            this.progressService = progressService;
            this.systemLanguageTwoLetter = systemLanguageTwoLetter;
        }

        /// <summary>
        /// Translators are queried one after another, not in parallel. A language offered by
        /// several of them ends up as one key whose list names them in array order. Keys match by
        /// Code, so the Language object from the first translator, with its Name, is the key kept.
        /// </summary>
        public async Task<Dictionary<Language, List<ATranslator>>> GetLanguages()
        {
            var languages = new Dictionary<Language, List<ATranslator>>();
            foreach (var translator in translators)
            {
                // There is one cache key per translator name, for example "languages-Google".
                var cacheKey = @"languages-" + translator.GetName();
                cache.Clear(cacheKey, TimeSpan.FromDays(7));

                // The fetch is wrapped in a lambda, so the translator is called only when
                // LoadAsync invokes it.
                var langs = await cache.LoadAsync(cacheKey, () => translator.GetLangauges(systemLanguageTwoLetter, progressService));
                foreach (var lang in langs)
                {
                    if (!languages.ContainsKey(lang))
                        languages.Add(lang, new List<ATranslator> { translator });
                    else
                        languages[lang].Add(translator);
                }
            }

            return languages;
        }

        /// <summary>
        /// Starts the function for each active translator at once and returns one task that
        /// finishes when all of them finish. With no translator active, the task completes
        /// immediately. Awaiting it rethrows the first failure.
        /// </summary>
        public Task ForActiveAsync(Func<ATranslator, Task> function)
        {
            var tasks = new List<Task>();
            foreach (var ui in TranslatorsUi)
                if (ui.IsActive)
                    tasks.Add(function(ui.Translator));

            return Task.WhenAll(tasks);
        }
    }
}
