using System;
using System.Collections.Generic;

namespace Talneto.BaselineZ.Platform.Core.PropertyTemplates
{
    /// <summary>
    /// Finds property templates by name, ignoring case.
    /// </summary>
    public class JewelPropertyTemplateMapper
    {
        private static readonly Dictionary<string, JewelPropertyTemplate> s_templates = new Dictionary<string, JewelPropertyTemplate>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Adds a template under its name; a later template of the same name replaces the earlier.
        /// </summary>
        public static void Register(JewelPropertyTemplate template)
        {
            lock (s_templates)
            {
                s_templates[template.Name] = template;
            }
        }

        /// <summary>
        /// The template of that name, or the fallback when there is none.
        /// </summary>
        public JewelPropertyTemplate FindPropertyTemplate(string name, JewelPropertyTemplate fallback)
        {
            if (string.IsNullOrEmpty(name))
            {
                return fallback;
            }

            lock (s_templates)
            {
                return s_templates.TryGetValue(name, out var template) ? template : fallback;
            }
        }
    }
}
