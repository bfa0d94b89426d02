/*
 * Tests of the program's start: the main window.
 */
using Xunit;

namespace MailIndexer.Tests
{
    [Collection("Engine")]
    public class MainFormTests
    {
        [Fact]
        public void MainWindowCarriesItsTitle()
        {
            EngineMail.Fresh();
            using (var form = new MainForm())
                Assert.Equal("Index Emails", form.Text);
        }
    }
}
