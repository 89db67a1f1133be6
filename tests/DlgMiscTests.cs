using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace TAHM.Tests
{
    public class DlgMiscTests
    {
        [Fact]
        public void LanguageDictionariesLieWhereTheDialogsReadThem()
        {
            // ReadLanguageDicts(language, "DlgMiscLoc") loads "/DlgMisc;component/DlgMiscLoc/de/<property>.xaml",
            // which WPF finds as this lower-case key of the compiled resources (WPF itself does not run here).
            Assembly dialogs = Assembly.ReflectionOnlyLoadFrom(Path.Combine(Path.GetDirectoryName(typeof(DlgMiscTests).Assembly.Location), "DlgMisc.dll"));
            using (var reader = new ResourceReader(dialogs.GetManifestResourceStream("DlgMisc.g.resources")))
            {
                string[] keys = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToArray();
                foreach (string property in new[] { "DlgErrorMessage", "DlgProgress", "DlgTProgress" })
                {
                    Assert.Contains(("DlgMiscLoc/de/" + property + ".baml").ToLowerInvariant(), keys);
                }
            }
        }
    }
}
