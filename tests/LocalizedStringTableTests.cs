/*
 * Checks that LocalizedStringTable.ReloadLocale chooses its string provider from the thread's UI
 * culture. It compares the table's ZipCodeLabel with what each provider returns when asked
 * directly.
 */
using System.Globalization;
using System.Threading;
using ValvaVex.BusinessSytem;
using ValvaVex.BusinessSytem.Localization;
using Xunit;

namespace NoahSync4.Tests
{
    public class LocalizedStringTableTests
    {
        static string LabelIn(string culture)
        {
            // The UI culture is restored in finally, so later code on the thread is not left in
            // the switched culture. The table itself stays loaded for the culture last set.
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
                LocalizedStringTable.ReloadLocale();
                return LocalizedStringTable.ZipCodeLabel;
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }

        [Fact]
        public void ReloadLocalePicksTheProviderTheUiCultureNames()
        {
            Assert.Equal(new GBStringProvider().GetLocalizedString("ZipCodeLabel"), LabelIn("en-GB"));
            Assert.Equal(new USStringProvider().GetLocalizedString("ZipCodeLabel"), LabelIn("en-US"));
            Assert.Equal(new SPStringProvider().GetLocalizedString("ZipCodeLabel"), LabelIn("es-ES"));
            // ES wins over US.
            Assert.Equal(new SPStringProvider().GetLocalizedString("ZipCodeLabel"), LabelIn("es-US"));
            // This literal pins the GB label, so a match between the table and the GB provider
            // cannot pass with some other text.
            Assert.Equal("Postcode", LabelIn("en-GB"));
        }
    }
}
