/*
 * Represents a language identified by its Code: ordering, equality and hashing all use Code only,
 * while Name is just the display text returned by ToString. It also reads the selected language
 * out of a WPF ComboBox whose items are LanguageComboItem entries, treating an empty Code as no
 * selection.
 */
using System.Windows.Controls;

// NOTE: it is very advisable to use Codes only for Languages, not Names.
namespace BeltaZo.Core
{
    public class Language : System.IComparable<Language>, System.IEquatable<Language>
    {
        public string Code { get; set; }
        public string Name { get; set; }

        public Language(string code, string name)
        {
            Code = code;
            Name = name;
        }
        /// <summary>
        /// string.CompareTo is culture-sensitive, and two languages with the same Code but
        /// different Names sort as equal.
        /// </summary>
        public int CompareTo(Language other) { return Code.CompareTo(other.Code); }

        public override string ToString() { return Name; }

        public bool Equals(Language other) { return Code == other.Code; }

        /// <summary>
        /// Returns false rather than throwing when nothing is selected or when the selected item is
        /// not a LanguageComboItem.
        /// </summary>
        public bool Equals(ComboBox combobox)
        {
            if (combobox == null || combobox.SelectedItem == null)
                return false;

            var item = combobox.SelectedItem as LanguageComboItem;
            if (item == null)
                return false;

            return item.Language.Equals(this);
        }

        public override int GetHashCode() { return Code.GetHashCode(); }
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // An exact runtime type match is required, so an instance of a subclass never equals a
            // plain Language, even with the same Code.
            if (obj.GetType() != GetType())
                return false;

            return Equals((Language)obj);
        }

        public static Language GetFromCombo(ComboBox comboBox)
        {
            var selectedItem = LanguageComboItem.GetFromCombo(comboBox);
            if (selectedItem == null)
                return null;

            return selectedItem.Language.Code != string.Empty ? selectedItem.Language : null;
        }
    }
}
