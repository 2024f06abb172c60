using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SoldaNor.Tests
{
    public class EditorTests : TestBase
    {
        [Fact]
        public void NewQueryOpensTabsNamedQueryN()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    host.Menu("New");
                    host.Menu("New");
                    Assert.Equal(new[] { "Query1", "Query2" }, host.Editors.Select(e => e.Title));
                    Assert.Same(host.Editors[1], host.Editor.GetActiveWindow());
                });
            }
        }
    }
}
