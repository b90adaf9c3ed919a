/*
 * Wraps a Language as a ComboBox entry, optionally with the translators that support it, whose
 * names are appended to the display text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

// NOTE: it is very advisable to use Codes only for Languages, not Names.
namespace BeltaZo.Core
{
    public class LanguageComboItem
    {
        public Language Language { get; set; }

        public List<ATranslator> Translators { get; private set; }

        public string Code => Language.Code;

        public LanguageComboItem(Language language, List<ATranslator> translators = null)
        {
            this.Language = language;
            Translators = translators;
        }

        public override string ToString()
        {
            if (Translators == null)
                return Language.Name;
            // For example, a language named German offered by one translator named Google shows as
            // "German (Google)".
            return Language.Name + " (" + string.Join(", ", Translators.Select(t => t.GetName())) + ")";
        }

        public static LanguageComboItem GetFromCombo(ComboBox comboBox)
        {
            if (comboBox.SelectedItem == null)
                return null;

            // This is a direct cast, so a selected item of any other type throws here.
            var selectedItem = (LanguageComboItem)comboBox.SelectedItem;
            return selectedItem.Language.Code != string.Empty ? selectedItem : null;
        }
    }
}
