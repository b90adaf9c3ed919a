/*
 * Checks the core value types. Languages match by code and sort by it, translation requests
 * compare by text, both languages and translator, and language combo items name their translators.
 */
using System.Collections.Generic;
using BeltaZo.Core;
using Xunit;

namespace BeltaZo.Tests
{
    public class CoreTests
    {
        private static readonly Language Czech = new Language("cs", "čeština");
        private static readonly Language German = new Language("de", "němčina");

        [Fact]
        public void LanguagesAreTheSameByCodeAndSortByCode()
        {
            var languages = new Dictionary<Language, int> { { Czech, 1 } };

            // The lookup finds Czech even though the name differs, so only the code counts.
            Assert.Equal(1, languages[new Language("cs", "Czech")]);
            Assert.False(Czech.Equals(German));
            Assert.False(Czech.Equals((object)null));
            var list = new List<Language> { new Language("en", "angličtina"), German, Czech };
            list.Sort();
            // Sorting orders by code, not by insertion order.
            Assert.Equal(new[] { "cs", "de", "en" }, list.ConvertAll(l => l.Code));
        }

        [Fact]
        public void TranslationRequestsMatchByTextLanguagesAndTranslator()
        {
            var translator = new Azure.Translator();

            Assert.True(new TranslationRequest("dobrý den").Equals(new TranslationRequest("dobrý den")));
            // Languages with the same codes and empty names still match when the translator is the
            // same object.
            Assert.True(new TranslationRequest("den", Czech, German, translator).Equals(new TranslationRequest("den", new Language("cs", ""), new Language("de", ""), translator)));
            Assert.False(new TranslationRequest("den").Equals(new TranslationRequest("noc")));
            Assert.False(new TranslationRequest("den", Czech, German).Equals(new TranslationRequest("den", German, Czech)));
            Assert.False(new TranslationRequest("den", Czech, German).Equals(new TranslationRequest("den")));
            // A request without languages does not equal one with them, in either direction.
            Assert.False(new TranslationRequest("den").Equals(new TranslationRequest("den", Czech, German)));
            // Two separately built Microsoft translators count as different translators.
            Assert.False(new TranslationRequest("den", Czech, German, translator).Equals(new TranslationRequest("den", Czech, German, new Azure.Translator())));
        }

        [Fact]
        public void LanguageComboItemNamesItsTranslators()
        {
            Assert.Equal("němčina", new LanguageComboItem(German).ToString());
            // Each translator adds its name, joined by ", " inside parentheses, with repeats kept.
            Assert.Equal("němčina (Microsoft, Microsoft)", new LanguageComboItem(German, new List<ATranslator> { new Azure.Translator(), new Azure.Translator() }).ToString());
            Assert.Equal("de", new LanguageComboItem(German).Code);
        }
    }
}
