/*
 * Tests the editor's plug-in support in two parts: the Tools menu plug-ins that rewrite
 * indentation in the active editor, and V2 plug-in assemblies placed in the plug-in folder. The V2
 * test checks that those assemblies are loaded, given the host's context, reported when they fail,
 * and unloaded. Each test builds an EditorHost over a fresh database file and runs its UI steps
 * inside Ui.Run. The V2 test compiles V2Plugins at run time and copies the result, with a file
 * that isn't an assembly, into PluginLoader.PluginPath. It then re-runs the presenter's type
 * initializer so loading happens again. Its finally block deletes both files and reloads, so the
 * plug-ins they held don't stay loaded for later tests.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.CSharp;
using SoldaNor.DerivedControls;
using SoldaNor.Helpers;
using SoldaNor.Interfaces;
using SoldaNor.Presenters;
using SoldaNor.Properties;
using Xunit;

namespace SoldaNor.Tests
{
    public class PluginTests : TestBase
    {
        /// <summary>
        /// Compiled during the test. MenuPlugin stores its context and its unloading in AppDomain
        /// data, so the test can inspect both from outside the plug-in, and it adds a "From V2"
        /// button to the main menu. FailingPlugin throws from Initialize so its name and message
        /// can be looked for in the status text.
        /// </summary>
        private const string V2Plugins = @"
using System;
using System.Windows.Forms;
using SoldaNor.Interfaces;

public class MenuPlugin : IPlugin2
{
    public string Name { get { return ""Menu Plugin""; } }
    public void Initialize(IPluginContext2 context)
    {
        AppDomain.CurrentDomain.SetData(""V2Context"", context);
        context.MainMenu.Items.Add(new ToolStripButton(""From V2""));
    }
    public void Unload() { AppDomain.CurrentDomain.SetData(""V2Unloaded"", true); }
}

public class FailingPlugin : IPlugin2
{
    public string Name { get { return ""Failing Plugin""; } }
    public void Initialize(IPluginContext2 context) { throw new InvalidOperationException(""No menu for me.""); }
    public void Unload() { }
}";

        /// <summary>
        /// Returns the plug-in objects behind the Tools menu by reading each item's Tag; items
        /// whose Tag isn't an IPlugin are left out. Single throws unless exactly one top-level item
        /// is titled "Tools".
        /// </summary>
        private static IPlugin[] ToolsMenuPlugins(EditorHost host)
        {
            ToolStrip menu = (ToolStrip)host.Editor.Controls.Find("MainMenu", true)[0];
            return menu.Items.OfType<ToolStripDropDownItem>().Single(i => i.Text == "Tools").DropDownItems.Cast<ToolStripItem>()
                .Select(i => i.Tag).OfType<IPlugin>().ToArray();
        }

        /// <summary>
        /// Loads the plug-ins again as a new process does on first use of the editor's presenter.
        /// </summary>
        private static void ReloadPlugins()
        {
            // Invoking the type initializer directly runs the static constructor again, which the
            // runtime otherwise runs only once per application domain.
            typeof(Editor2Presenter).TypeInitializer.Invoke(null, null);
        }

        [Fact]
        public void ToolsMenuPluginsConvertTheActiveEditorsIndentation()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    // Sorted by name so load order doesn't matter; the differing case of "to" and
                    // "To" is part of the expected names.
                    Assert.Equal(new[] { "Convert Spaces to Tabs", "Convert Tabs To Spaces" }, ToolsMenuPlugins(host).Select(p => p.Name).OrderBy(n => n));
                    host.Menu("New");
                    SQLEditorControl editor = host.Editors[0].Editor;
                    editor.Text = "SELECT *\n\tFROM Customers\n\t\tWHERE ID = 1";
                    string tabbed = editor.Text;
                    editor.Focus();
                    editor.CurrentPos = editor.GetFirstCharIndexFromLine(2) + 3;
                    Ui.Pump();

                    host.Menu("Convert Tabs To Spaces");
                    // Each tab here becomes four spaces, and converting back must restore the
                    // exact original text.
                    Assert.Equal(tabbed.Replace("\t", "    "), editor.Text);
                    Assert.Equal(2, editor.GetLineFromCharIndex(editor.CurrentPos));

                    host.Menu("Convert Spaces to Tabs");
                    Assert.Equal(tabbed, editor.Text);
                    Assert.Equal(2, editor.GetLineFromCharIndex(editor.CurrentPos));
                });
            }
        }

        [Fact]
        public void ConversionRewritesOnlyTheIndentInWholeTabWidths()
        {
            using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
            {
                Ui.Run(() =>
                {
                    IPlugin[] plugins = ToolsMenuPlugins(host);
                    host.Menu("New");
                    host.Editors[0].Editor.Focus();
                    Ui.Pump();
                    Func<string, string, int, string> convert = (name, text, width) =>
                    {
                        host.Editors[0].Editor.Text = text;
                        // Calls PerformAction directly with an EditorContext built with an
                        // explicit tab width, so each case below picks its own width.
                        plugins.Single(p => p.Name == name).PerformAction(new EditorContext(host.Presenter.GetActiveEditor(), width));
                        return host.Editors[0].Editor.Text;
                    };

                    // Only leading indentation changes, and each tab becomes a full width of
                    // spaces whatever its column: " \t" at width 4 becomes 1 + 4 = 5 spaces. The
                    // tabs after "a" and "c" stay as they are.
                    Assert.Equal("     a\tb\n    c\t", convert("Convert Tabs To Spaces", " \ta\tb\n\tc\t", 4));
                    Assert.Equal("    x", convert("Convert Tabs To Spaces", "\t\tx", 2));
                    // The indent's width is spaces plus tabs times the width, rewritten as whole
                    // tabs plus leftover spaces. Six spaces at width 4 give one tab and two
                    // spaces. "\t  \t" gives 4 + 2 + 4 = 10, which is two tabs and two spaces.
                    Assert.Equal("\t  a  b\n\t\t  c", convert("Convert Spaces to Tabs", "      a  b\n\t  \tc", 4));
                    // " \t " at width 2 measures 1 + 2 + 1 = 4, which is two tabs; the tab inside
                    // "x\ty" is kept.
                    Assert.Equal("\t\tx\ty", convert("Convert Spaces to Tabs", " \t x\ty", 2));
                });
            }
        }

        [Fact]
        public void PluginsFolderLoadsV2PluginsAndReportsThoseThatFail()
        {
            // References the editor's assembly and the docking library along with the framework
            // ones, so IPlugin2 and the context types resolve when V2Plugins is compiled.
            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", "System.Drawing.dll", "System.Windows.Forms.dll", typeof(Editor2).Assembly.Location, typeof(WeifenLuo.WinFormsUI.Docking.DockPanel).Assembly.Location },
                Path.Combine(TempRoot, "V2Plugins.dll"));
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, V2Plugins);
            // An empty error list confirms V2Plugins still compiles against the current plug-in
            // interfaces before any files are copied.
            Assert.Empty(compiled.Errors);
            string v2 = Path.Combine(PluginLoader.PluginPath, "V2Plugins.dll");
            string broken = Path.Combine(PluginLoader.PluginPath, "Broken.dll");
            try
            {
                File.Copy(compiled.PathToAssembly, v2, true);
                // A file that isn't an assembly; its load failure must be reported by path without
                // stopping the other plug-ins from loading.
                File.WriteAllText(broken, "not an assembly");
                Ui.Run(ReloadPlugins);
                using (EditorHost host = new EditorHost(NewDatabaseFile(Customers)))
                {
                    Ui.Run(() =>
                    {
                        Assert.Contains(broken, host.StatusText);
                        Assert.Contains("Failing Plugin", host.StatusText);
                        Assert.Contains("No menu for me.", host.StatusText);
                        ToolStrip menu = (ToolStrip)host.Editor.Controls.Find("MainMenu", true)[0];
                        Assert.Contains("From V2", menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                        // The context that MenuPlugin stored lets the test check that it exposes
                        // the host's proxy as Database and the presenter as Command.
                        IPluginContext2 context = (IPluginContext2)AppDomain.CurrentDomain.GetData("V2Context");
                        Assert.Same(host.Proxy, context.Database);
                        Assert.Same(host.Presenter, context.Command);
                        // The V2 plug-ins add nothing to Tools, so only the two indentation
                        // plug-ins remain there.
                        Assert.Equal(2, ToolsMenuPlugins(host).Length);
                    });
                }
                // Read only after the host's using block has ended, so Unload must have been
                // called while the host was disposed.
                Assert.Equal(true, AppDomain.CurrentDomain.GetData("V2Unloaded"));
            }
            finally
            {
                File.Delete(v2);
                File.Delete(broken);
                // Reloading after the files are deleted leaves the plug-ins as they were before
                // this test.
                Ui.Run(ReloadPlugins);
            }
        }
    }
}
