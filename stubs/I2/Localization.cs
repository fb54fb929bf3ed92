// Stand-in for I2 Localization: a LocalizedString turns into the translation of its term.
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static readonly Dictionary<string, string> Terms = new(); // the current language's translations
        public static string GetTranslation(string Term) => Terms.TryGetValue(Term ?? "", out var text) ? text : Term;
    }

    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;
        public LocalizedString(string term) => mTerm = term;
        public static implicit operator string(LocalizedString s) => LocalizationManager.GetTranslation(s.mTerm);
        public override string ToString() => this;
    }
}
