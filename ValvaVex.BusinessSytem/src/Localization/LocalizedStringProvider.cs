/*
 * Base for the per-language string tables: derived constructors fill _labels, and
 * GetLocalizedString returns the entry for an exact key, or an empty string when the key is
 * absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvaVex.BusinessSytem.Localization
{
    public abstract class LocalizedStringProvider : IStringProvider
    {
        protected Dictionary<string, string> _labels;

        public string GetLocalizedString(string Label)
        {
            if (_labels.Keys.Contains(Label))
                return _labels[Label];

            return "";
        }
    }
}
