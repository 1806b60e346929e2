/*
 * Checks MainForm's tab layout. A TabGrid splits its area into one to four sections by
 * TabGridMode, and the FloatManager moves pages into floating windows and docks them back. Layouts
 * are written with SaveConfiguration and read back with OpenConfiguration or the MainForm(file)
 * constructor, and the tests compare section, floating and shown state on both sides. AddPage puts
 * a new named page into the form and into section 0. AssertSelectedPagesShown checks that every
 * section's selected page and every floating page is visible. ViewMenu clicks View menu items by
 * their text, and the temporary configuration file is removed in Dispose.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MainProgram;
using Xunit;

namespace MainProgram.Tests
{
    public class TabLayoutTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps each test's configuration file apart; Dispose deletes it afterwards.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "layout" + Guid.NewGuid().ToString("N") + ".cantrace");

        public void Dispose()
        {
            File.Delete(_file);
        }

        private static TabPage AddPage(MainForm form, string name)
        {
            TabPage page = new TabPage(name) { Name = name };
            form.TabPages.Add(page);
            // New pages start in section 0 of the grid, as well as in the form's page list.
            form.Grid.InsertTab(page, 0, false);
            return page;
        }

        private static void AssertSelectedPagesShown(MainForm form)
        {
            // Pending messages are processed first, so visibility changes from docking or opening
            // have applied before Visible is read.
            Application.DoEvents();
            foreach (TabControl section in form.Grid.Sections)
                Assert.True(section.SelectedTab == null || section.SelectedTab.Visible, section.SelectedTab + " hidden");
            foreach (TabPage page in form.TabPages)
                Assert.True(!form.FloatManager.IsFloating(page) || page.Visible, page + " hidden");
        }

        [Fact]
        public void LayoutOfSectionsAndFloatingWindowsSurvivesSaveAndOpen()
        {
            // The first form puts Extra into section 1 of a two-section layout and floats the
            // trace page. It saves while marked modified. The second form adds the same Extra page
            // before opening, then expects the mode, the section, the floating state and the trace
            // page's dock section 0 back.
            using (MainForm form = new MainForm())
            {
                form.Show();
                TabPage extra = AddPage(form, "Extra");
                TabPage trace = form.TabPages[0];
                form.SetGridMode(TabGridMode.Two);
                form.Grid.InsertTab(extra, 1, false);
                form.FloatManager.Float(trace);
                Assert.True(form.FloatManager.IsFloating(trace));
                Assert.True(form.IsModified);
                form.SaveConfiguration(_file);
            }
            using (MainForm form = new MainForm())
            {
                form.Show();
                TabPage extra = AddPage(form, "Extra");
                TabPage trace = form.TabPages[0];
                form.OpenConfiguration(_file);
                Assert.Equal(TabGridMode.Two, form.Grid.Mode);
                Assert.Equal(1, form.Grid.SectionIndexOf(extra));
                Assert.True(form.FloatManager.IsFloating(trace));
                Assert.Equal(0, form.FloatManager.GetDockSection(trace));
                // Opening a configuration must leave the form unmodified.
                Assert.False(form.IsModified);
                AssertSelectedPagesShown(form);
                form.FloatManager.DockAll();
                // DockAll returns the trace page to the section it was floated from.
                Assert.Equal(0, form.Grid.SectionIndexOf(trace));
                AssertSelectedPagesShown(form);
            }
        }

        [Fact]
        public void DropTargetsFollowTheMode()
        {
            // The grid is 400×300. Points near an edge of the current layout open one more
            // section, and inner points pick an existing one. A point outside the grid, such as
            // (500, 10), gives no drop at all.
            using (TabGrid grid = new TabGrid { Size = new Size(400, 300) })
            {
                TabPage page = new TabPage("p");
                Assert.Null(grid.GetDrop(page, new Point(500, 10)));
                TabGridDrop drop = grid.GetDrop(page, new Point(200, 150));
                Assert.Equal(TabGridMode.One, drop.Mode);
                Assert.Equal(0, drop.Section);
                // In mode One, x 390 lies at the right edge, so the drop switches to Two and
                // targets the new right section 1.
                drop = grid.GetDrop(page, new Point(390, 150));
                Assert.Equal(TabGridMode.Two, drop.Mode);
                Assert.Equal(1, drop.Section);

                grid.Mode = TabGridMode.Two;
                Assert.Equal(0, grid.GetDrop(page, new Point(100, 100)).Section);
                Assert.Equal(1, grid.GetDrop(page, new Point(300, 100)).Section);
                // In mode Two, the bottom edge of the right half opens a third section, numbered
                // 2.
                drop = grid.GetDrop(page, new Point(300, 290));
                Assert.Equal(TabGridMode.Three, drop.Mode);
                Assert.Equal(2, drop.Section);

                grid.Mode = TabGridMode.Three;
                // In mode Three, the right column is split: section 1 is on top at y 100 and
                // section 2 is below at y 200.
                Assert.Equal(1, grid.GetDrop(page, new Point(300, 100)).Section);
                Assert.Equal(2, grid.GetDrop(page, new Point(300, 200)).Section);
                drop = grid.GetDrop(page, new Point(100, 290));
                Assert.Equal(TabGridMode.Four, drop.Mode);
                Assert.Equal(2, drop.Section);

                grid.Mode = TabGridMode.Four;
                Assert.Equal(3, grid.GetDrop(page, new Point(300, 200)).Section);
                // In mode Four, section 0 is the top-left quarter, 2 pixels short of half the
                // width and of half the height.
                Assert.Equal(new Rectangle(0, 0, 198, 148), grid.SectionBounds(TabGridMode.Four)[0]);

                // A drop that opens a section changes the mode; fewer sections gather the pages.
                grid.Mode = TabGridMode.One;
                // A real drop at the right edge changes the mode to Two and moves the page into
                // section 1. Switching back to One gathers it into section 0.
                grid.Drop(page, new Point(390, 150));
                Assert.Equal(TabGridMode.Two, grid.Mode);
                Assert.Equal(1, grid.SectionIndexOf(page));
                grid.Mode = TabGridMode.One;
                Assert.Equal(0, grid.SectionIndexOf(page));
            }
        }

        [Fact]
        public void DockingReturnsToTheSectionAndHiddenTabsStayHidden()
        {
            // Floating takes a page out of the grid, so SectionIndexOf returns -1, and Dock puts
            // it back in section 1. Hiding a floating page ends its floating. The hidden state
            // survives a save and a reopen, and SetTabShown(true) brings the page back.
            using (MainForm form = new MainForm())
            {
                form.Show();
                TabPage extra = AddPage(form, "Extra");
                TabPage trace = form.TabPages[0];
                form.SetGridMode(TabGridMode.Two);
                form.Grid.InsertTab(trace, 1, false);
                form.FloatManager.Float(trace);
                Assert.Equal(-1, form.Grid.SectionIndexOf(trace));
                form.FloatManager.Dock(trace);
                Assert.Equal(1, form.Grid.SectionIndexOf(trace));

                form.FloatManager.Float(trace);
                form.SetTabShown(trace, false);
                Assert.False(form.IsTabShown(trace));
                Assert.False(form.FloatManager.IsFloating(trace));
                form.SaveConfiguration(_file);
            }
            using (MainForm form = new MainForm(_file))
            {
                Assert.False(form.IsTabShown(form.TabPages[0]));
                form.SetTabShown(form.TabPages[0], true);
                Assert.True(form.IsTabShown(form.TabPages[0]));
            }
        }

        /// <summary>
        /// A View menu item, clicked.
        /// </summary>
        private static void ViewMenu(MainForm form, string item)
        {
            // The menu items are found by their text, ampersand mnemonics included. First throws
            // if an item is missing.
            ToolStripMenuItem view = (ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "&View");
            view.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == item).PerformClick();
        }

        [Fact]
        public void DockTabAfterAClickInTheFloatingWindowDocksThePage()
        {
            // With focus left on the Send view inside the floating window, "Dock tab" must still
            // find the Send page and dock it, here into section 0.
            using (MainForm form = new MainForm())
            {
                form.Show();
                TabPage send = form.TabPages.First(p => p.Name == "Send");
                FloatingTabForm window = form.FloatManager.Float(send);
                // A click into the window's grid leaves the focus in the page.
                window.ActiveControl = form.SendView;
                ViewMenu(form, "D&ock tab");
                Assert.Equal(0, form.Grid.SectionIndexOf(send));
            }
        }

        [Fact]
        public void FloatTabTakesTheTabWhoseHeadingWasClickedLast()
        {
            // The graph page goes into section 3 of four. The trace page is hidden and shown again
            // after that. The float command must then still pick graph, because graph's heading
            // gets the last click.
            using (MainForm form = new MainForm())
            {
                form.Show();
                TabPage trace = form.TabPages[0];
                TabPage graph = form.TabPages.First(p => p.Name == "Graph");
                form.SetGridMode(TabGridMode.Four);
                form.Grid.InsertTab(graph, 3, true);
                form.SetTabShown(trace, false);
                form.SetTabShown(trace, true);

                TabControl section = form.Grid.Sections.ElementAt(3);
                // Graph is the only page in section 3, so its heading is tab 0. The press lands 5
                // pixels inside that heading.
                Rectangle heading = section.GetTabRect(0);
                Ui.MouseDown(section, heading.X + 5, heading.Y + 5);
                ViewMenu(form, "&Float tab");
                Assert.True(form.FloatManager.IsFloating(graph));
                Assert.False(form.FloatManager.IsFloating(trace));
            }
        }
    }
}
