/*
 * A plain data holder for one translation outcome. DoTranslate fills it, and Translation holds
 * either the translated text or an error message.
 */
namespace BeltaZo.Core
{
    public class TranslationResult
    {
        public TranslationResult() { }
        public string InputText { get; set; }
        public string Translation { get; set; }
        public ATranslator Translator { get; set; }
        public Language From { get; set; }
        public Language To { get; set; }
    }
}
