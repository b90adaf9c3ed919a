/*
 * Shapes one translate reply item: its translated texts, each with a target language code.
 */
namespace BeltaZo.Azure.Dtos
{
    public class TranslationResult
    {
        public Translation[] Translations { get; set; }
    }

    public class Translation
    {
        public string Text { get; set; }
        public string To { get; set; }
    }
}
