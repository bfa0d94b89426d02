/*
 * Tests of the program's start: the main window.
 */
using Xunit;

namespace MailIndexer.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void MainWindowCarriesItsTitle()
        {
            using (var form = new MainForm())
                Assert.Equal("Index Emails", form.Text);
        }
    }
}
