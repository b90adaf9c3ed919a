/*
 * An immutable snapshot of one translation request (text, source and target languages, and
 * translator), with field-by-field equality.
 */
using System;

namespace BeltaZo.Core
{
    internal class TranslationRequest : IEquatable<TranslationRequest>
    {
        public string InputText { get; }
        public Language From { get; }
        public Language To { get; }
        public ATranslator Translator { get; }

        public TranslationRequest(string inputText, Language from = null, Language to = null, ATranslator translator = null)
        {
            InputText = inputText;
            From = from;
            To = to;
            Translator = translator;
        }

        /// <summary>
        /// The translator is compared by reference, while From and To go through Language.Equals,
        /// which compares by Code. Two null languages count as equal.
        /// </summary>
        public bool Equals(TranslationRequest other)
        {
            if (InputText != other.InputText)
                return false;

            if (Translator != other.Translator)
                return false;

            if ((From == null && other.From != null) || (From != null && other.From == null) || (From != null && !From.Equals(other.From)))
                return false;

            if ((To == null && other.To != null) || (To != null && other.To == null) || (To != null && !To.Equals(other.To)))
                return false;

            return true;
        }

        /// <summary>
        /// For example, this gives "TranslationRequest(hello: English-&gt;German
        /// BeltaZo.Google.Translator)", since Language prints its Name and ATranslator prints its
        /// full type name.
        /// </summary>
        public override string ToString() { return $"{GetType().Name}({InputText}: {From}->{To} {Translator})"; }
    }
}
