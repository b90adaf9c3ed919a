/*
 * Pairs a WPF key with modifier flags and converts keys between WPF Key and WinForms Keys through
 * lookup tables filled once in the static constructor. Conversions throw
 * ArgumentOutOfRangeException for keys missing from the tables. Equality and the hash code use
 * both Key and ModifierKeys, so instances work as dictionary keys only if they are not changed
 * after insertion.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Keys = System.Windows.Forms.Keys;

namespace TorriNo.Utils
{
    public class KeyDefinition
    {
        public ModifierKeys ModifierKeys { get; set; }
        public Key Key { get; set; }

        private static Dictionary<Keys, Key> formKeyToWpfKey;
        private static Dictionary<Key, Keys> wpfKeyToFormKey;
        private static Dictionary<Key, string> wpfKeyToString;

        static KeyDefinition()
        {
            formKeyToWpfKey = new Dictionary<Keys, Key>();
            wpfKeyToFormKey = new Dictionary<Key, Keys>();
            wpfKeyToString = new Dictionary<Key, string>();

            // Both enums list A to Z contiguously, so an offset maps them: Key.C is Key.A + 2,
            // which gives Keys.A + 2, which is Keys.C.
            for (Key key = Key.A; key <= Key.Z; key++)
            {
                Keys formKey = (Keys)(key - Key.A + Keys.A);
                wpfKeyToFormKey.Add(key, formKey);
                formKeyToWpfKey.Add(formKey, key);
                wpfKeyToString.Add(key, key.ToString());
            }

            wpfKeyToFormKey.Add(Key.Space, Keys.Space);
            formKeyToWpfKey.Add(Keys.Space, Key.Space);
            wpfKeyToString.Add(Key.Space, Keys.Space.ToString());

            wpfKeyToFormKey.Add(Key.Divide, Keys.Divide);
            formKeyToWpfKey.Add(Keys.Divide, Key.Divide);
            // Divide and Oem2 both display as "/", so two different keys can show the same text.
            wpfKeyToString.Add(Key.Divide, "/");

            wpfKeyToFormKey.Add(Key.Oem2, Keys.OemQuestion);
            formKeyToWpfKey.Add(Keys.OemQuestion, Key.Oem2);
            wpfKeyToString.Add(Key.Oem2, "/");

            // These mappings are not symmetric: both Alt keys map to Keys.Alt, which maps back to
            // LeftAlt, and the generic Shift and Control values map to the left-hand keys. That
            // lets Keys.Shift, Keys.Control and Keys.Alt convert to WPF keys, but modifier keys
            // get no display text.
            wpfKeyToFormKey.Add(Key.LeftAlt, Keys.Alt);
            wpfKeyToFormKey.Add(Key.RightAlt, Keys.Alt);
            formKeyToWpfKey.Add(Keys.Alt, Key.LeftAlt);

            wpfKeyToFormKey.Add(Key.LeftShift, Keys.LShiftKey);
            wpfKeyToFormKey.Add(Key.RightShift, Keys.RShiftKey);
            formKeyToWpfKey.Add(Keys.LShiftKey, Key.LeftShift);
            formKeyToWpfKey.Add(Keys.Shift, Key.LeftShift);
            formKeyToWpfKey.Add(Keys.ShiftKey, Key.LeftShift);
            formKeyToWpfKey.Add(Keys.RShiftKey, Key.LeftShift);

            wpfKeyToFormKey.Add(Key.LeftCtrl, Keys.LControlKey);
            wpfKeyToFormKey.Add(Key.RightCtrl, Keys.RControlKey);
            formKeyToWpfKey.Add(Keys.LControlKey, Key.LeftCtrl);
            formKeyToWpfKey.Add(Keys.RControlKey, Key.RightCtrl);
            formKeyToWpfKey.Add(Keys.Control, Key.LeftCtrl);
            formKeyToWpfKey.Add(Keys.ControlKey, Key.LeftCtrl);
        }

        public KeyDefinition() { }

        public KeyDefinition(ModifierKeys modifierKeys, Key key)
        {
            this.Key = key;
            ModifierKeys = modifierKeys;
        }

        public override string ToString()
        {
            return String.Format("{0} ({1}, {2})", GetType().Name, ModifierKeys, Key);
        }

        public static Key FormKeyToWpfKey(Keys key)
        {
            Key result;

            if (formKeyToWpfKey.TryGetValue(key, out result))
                return result;
            else
                throw new ArgumentOutOfRangeException(string.Format("Key {0} is not supported. Inform author.", key));
        }

        public static Keys WpfKeyToFormKey(Key key)
        {
            Keys result;

            if (wpfKeyToFormKey.TryGetValue(key, out result))
                return result;
            else
                throw new ArgumentOutOfRangeException(string.Format("Key {0} is not supported. Inform author.", key));
        }


        /// <summary>
        /// Only the WPF-to-WinForms table is checked, so modifier keys count as supported even
        /// though KeyAsString has no text for them.
        /// </summary>
        public static bool IsSupported(Key key)
        {
            return wpfKeyToFormKey.ContainsKey(key);
        }

        public string KeyAsString()
        {
            // The table is indexed directly, so a key without a display entry throws
            // KeyNotFoundException.
            return wpfKeyToString[Key];
        }

        public bool IsValid
        {
            get
            {
                // The flags' binary form, with zeros stripped from both ends, must be longer than
                // one digit, which needs at least two flags: Control|Alt is 3, "11", and passes;
                // Control alone is 2, "10", which trims to "1" and fails.
                return Convert.ToString((int)ModifierKeys, 2).Trim('0').Length > 1 && Key != Key.None;
            }
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode() ^ ModifierKeys.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // This is a reference comparison, since the class defines no == operator.
            if (this == obj)
                return true;

            if (obj.GetType() != GetType())
                return false;

            return Equals((KeyDefinition)obj);
        }

        public bool Equals(KeyDefinition other)
        {
            return Key == other.Key && other.ModifierKeys == ModifierKeys;
        }
    }
}
