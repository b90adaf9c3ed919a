/*
 * Binds one translator to its output box and its enable checkbox, and keeps the last request it
 * handled.
 */
using System.Windows.Controls;
using BeltaZo.Core;

namespace BeltaZo.UI
{
    internal class TranslatorUi
    {
        public ATranslator Translator { get; set; }
        public RichTextBox cOutputText { get; set; }
        public CheckBox cTranslatorEnabler { get; set; }
        public TranslationRequest ActualTranslationRequest { get; set; }

        public TranslatorUi(ATranslator translator, RichTextBox cOutputText, CheckBox cTranslatorEnabler)
        {
            this.Translator = translator;
            this.cOutputText = cOutputText;
            this.cTranslatorEnabler = cTranslatorEnabler;
            // Starts out non-null, as an empty-text request with no languages and no translator.
            this.ActualTranslationRequest = new TranslationRequest("");
        }

        /// <summary>
        /// IsChecked is a nullable bool, so the indeterminate null state counts as inactive, just
        /// like false.
        /// </summary>
        public bool IsActive { get { return cTranslatorEnabler.IsChecked == true; } }
        
    }
}
