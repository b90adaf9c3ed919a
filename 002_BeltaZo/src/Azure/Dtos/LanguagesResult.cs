/*
 * Maps each language code in the reply's translation section to its name entry.
 */
using System.Collections.Generic;

namespace BeltaZo.Azure.Dtos
{
    public class LanguagesResult
    {
        public Dictionary<string, Language> Translation { get; set; }
    }
}
