// The framework's WinForms controls in one window: a tab workspace whose pages open from a main-menu
// model, with the multi-select drop-down, the check-box tree, the flat button, the progress dialog and a grid
// with its Excel export button.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brarovo.Framework.UI.Common;
using Brarovo.Framework.UI.Common.Tree;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using DevExpress.XtraTreeList.Nodes;
using MenuItem = Brarovo.Framework.UI.Common.MenuItem;

namespace FrameworkExample
{
    /// <summary>
    /// Builds one window with a menu tree on the left and a tab workspace, then fills the tree from
    /// a MenuGroup whose entries each wrap a page factory.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// WinForms requires the UI thread to run in a single-threaded apartment, which this
        /// attribute sets for Main.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var form = new Form { Text = "Brarovo.Framework", ClientSize = new Size(820, 480) };
            MainFormInstance.MainForm = form;
            var tabs = new XtraTabControl { Dock = DockStyle.Fill };
            var menu = new TreeView { Dock = DockStyle.Left, Width = 200 };
            // The Fill control is added first. WinForms docks from the back of the z-order, so the
            // later-added menu takes its 200 pixels on the left and the tabs fill what remains.
            form.Controls.Add(tabs);
            form.Controls.Add(menu);
            var manager = new TabManager(tabs);

            var group = new MenuGroup("Пример", new BaseMenuItem[]
            {
                new MenuSubGroupLabel("Выбор"),
                new MenuItem(new ControlPage("Выпадающий список", Selector)),
                new MenuItem(new ControlPage("Дерево с флажками", Tree)),
                new MenuSeparator(),
                new MenuItem(new ControlPage("Кнопки", Buttons)),
                new MenuItem(new ControlPage("Таблица и выгрузка в Excel", Grid))
            }, "example");
            var root = menu.Nodes.Add(group.Name);
            foreach (var item in group.Items)
            {
                // A MenuItem shows its name and a subgroup label shows its name in brackets, e.g.
                // [Выбор]. Anything else, here the separator, shows a dash.
                var label = item is MenuItem m ? m.Name : item is MenuSubGroupLabel l ? "[" + l.Name + "]" : "—";
                // Tag keeps the menu entry for the double-click handler; the tooltip is the
                // MenuItem Id, or null for other entries.
                root.Nodes.Add(new TreeNode(label) { Tag = item, ToolTipText = (item as MenuItem)?.Id });
            }
            root.Expand();
            menu.NodeMouseDoubleClick += (s, e) =>
            {
                // Only nodes whose Tag is a MenuItem carrying a BaseTabPage open a page; the root
                // node, whose Tag is unset, falls through.
                if ((e.Node.Tag as MenuItem)?.Tag is BaseTabPage page)
                {
                    manager.AddOrSelectPage(page);
                }
            };
            // These casts rely on entries 1 and 5 of the array, the drop-down and grid pages,
            // being MenuItems; reordering so another kind lands there throws InvalidCastException.
            manager.AddOrSelectPage((BaseTabPage)((MenuItem)group.Items[1]).Tag);
            manager.AddOrSelectPage((BaseTabPage)((MenuItem)group.Items[5]).Tag);
            // Runs the message loop and returns only after the form closes.
            Application.Run(form);
        }

        private static UserControl Selector()
        {
            var control = new UserControl();
            var selector = new DropDownListSelector { Caption = "Склады", Location = new Point(12, 12), Width = 260 };
            selector.Data = new[] { "Основной", "Бар", "Кухня", "Кондитерский цех" };
            var label = new Label { Location = new Point(12, 48), AutoSize = true };
            // The label shows GetSelectedData<string> comma-joined, so results Бар and Кухня give
            // "Выбрано: Бар, Кухня".
            selector.Changed += (s, e) => label.Text = "Выбрано: " + string.Join(", ", selector.GetSelectedData<string>());
            control.Controls.Add(selector);
            control.Controls.Add(label);
            return control;
        }

        private static UserControl Tree()
        {
            var control = new UserControl();
            var tree = new BrarovoTreeList { Dock = DockStyle.Fill, EnableChecking = true };
            // Each tuple yields a group node and its child nodes, giving two groups with three and
            // two children.
            foreach (var (groupName, children) in new[] { ("Напитки", new[] { "Кофе", "Чай", "Сок" }), ("Блюда", new[] { "Суп", "Салат" }) })
            {
                var node = new TreeListNode(groupName);
                foreach (var child in children)
                {
                    node.Nodes.Add(new TreeListNode(child));
                }
                tree.Nodes.Add(node);
            }
            tree.ExpandAll();
            // Nodes[0].Nodes[0] is Кофе under Напитки, so that one leaf starts checked.
            tree.SetCheckState((TreeListNode)tree.Nodes[0].Nodes[0], CheckState.Checked);
            control.Controls.Add(tree);
            return control;
        }

        private static UserControl Buttons()
        {
            var control = new UserControl();
            var flat = new BorderlessSimpleButton { Text = "Плоская кнопка", Location = new Point(12, 12), Size = new Size(160, 30) };
            var progress = new SimpleButton { Text = "Показать прогресс", Location = new Point(12, 56), Size = new Size(160, 30) };
            progress.Click += (s, e) =>
            {
                var dialog = new ProgressBarForm();
                // The loop runs on a pool thread and is started before ShowDialog, which blocks
                // until the dialog closes. Started after it, the loop that calls CloseProgress
                // would begin only once the dialog was gone.
                Task.Run(() =>
                {
                    // A hundred steps of 30 ms keep the dialog up for about three seconds.
                    for (int i = 1; i <= 100; i++)
                    {
                        Thread.Sleep(30);
                        dialog.SetProgress(i);
                    }
                    dialog.CloseProgress();
                });
                dialog.ShowDialog(control);
            };
            control.Controls.Add(flat);
            control.Controls.Add(progress);
            return control;
        }

        /// <summary>
        /// The grid columns bind to these public properties by FieldName.
        /// </summary>
        public class Dish
        {
            public string Name { get; set; }
            public decimal Price { get; set; }
        }

        private static UserControl Grid()
        {
            var control = new UserControl();
            var grid = new GridControl { Dock = DockStyle.Fill };
            var view = new GridView { GridControl = grid };
            // FieldName must match a Dish property name exactly, here Name and Price; Name is the
            // column's own identifier.
            view.Columns.Add(new GridColumn { Name = "colName", FieldName = "Name", Caption = "Блюдо", Width = 200 });
            view.Columns.Add(new GridColumn { Name = "colPrice", FieldName = "Price", Caption = "Цена" });
            grid.MainView = view;
            grid.DataSource = new List<Dish>
            {
                new Dish { Name = "Борщ", Price = 320 }, new Dish { Name = "Пельмени", Price = 410 }, new Dish { Name = "Морс", Price = 150 }
            };
            // Added after the Fill grid, the Top-docked export bar docks first and takes 28 pixels
            // above it.
            var export = new ExcelExportControl(grid, "Меню") { Dock = DockStyle.Top, Height = 28 };
            control.Controls.Add(grid);
            control.Controls.Add(export);
            return control;
        }

        /// <summary>A page that shows a control.</summary>
        private sealed class ControlPage : BaseTabPage
        {
            private readonly Func<UserControl> create;

            public ControlPage(string name, Func<UserControl> create) : base(name)
            {
                this.create = create;
            }

            /// <summary>
            /// Calls the factory each time, and each factory here returns a new UserControl.
            /// </summary>
            public override UserControl CreateControl() => create();

            public override string GetTabPageId() => TabBaseName;
        }
    }
}
