// Stands in for Noah's Privevex.Noah.ReportTemplatesRelease3 assembly: the report template
// administrators record that BusinessAPI.DataAccessNoLogin of Privevex.Noah reads back.
using System;
using System.Collections.Generic;
using System.Text;

namespace Privevex.Noah.ReportTemplatesRelease3
{
    /// <summary>
    /// The login names of the report template administrators, serialised one per line in UTF-8.
    /// </summary>
    [Serializable]
    public class ReportTemplateAdmins
    {
        public ReportTemplateAdmins(IEnumerable<string> admins)
        {
            Admins = admins == null ? new List<string>() : new List<string>(admins);
        }

        public List<string> Admins { get; private set; }

        public void Deserialize(ref byte[] data)
        {
            Admins = new List<string>(Encoding.UTF8.GetString(data).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
