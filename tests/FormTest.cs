using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Controls;
using Torvoza.Core;
using Torvoza.Eip;
using Torvoza.Fgs.Agent;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torvoza.Tests
{
    /// <summary>
    /// Opens SetPackageForm on freshly loaded seed data, as Program does, and drives it like a user.
    /// Modal dialogs are answered from a queue by a timer; their texts are kept in Messages.
    /// </summary>
    public abstract class FormTest : IDisposable
    {
        protected SetPackageForm Form;
        protected readonly List<string> Messages = new List<string>();
        private readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
        private readonly Timer timer = new Timer { Interval = 50 };
        private Form answered;

        protected FormTest(string user = "admin")
        {
            Reload();
            GlobalObject.UserID = user;
            timer.Tick += AnswerDialog;
            timer.Start();
            Form = new SetPackageForm();
            Form.Show();
            WaitFor(() => Get<SelectControl>("selSupply").DataSource != null);
        }

        /// <summary>Loads db/schema.sql and db/seed.sql again.</summary>
        public static void Reload()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "db", "schema.sql"))) dir = Path.GetDirectoryName(dir);
            DbHelper.Execute(File.ReadAllText(Path.Combine(dir, "db", "schema.sql")) + File.ReadAllText(Path.Combine(dir, "db", "seed.sql")));
        }

        public void Dispose()
        {
            answers.Clear();
            if (!Form.IsDisposed) Form.Close();
            timer.Stop();
            Assert.Empty(answers);
        }

        protected T Get<T>(string field)
        {
            for (Type type = Form.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (info != null) return (T)info.GetValue(Form);
            }
            throw new ArgumentException(field);
        }

        protected object Call(string method, params object[] args)
        {
            return Form.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static).Invoke(Form, args);
        }

        protected static void WaitFor(Func<bool> done, int ms = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>Queues answers for the next dialogs: a button name (Yes, No, OK, Cancel, btnOK...) or an action.</summary>
        protected void Answer(params object[] items)
        {
            foreach (object item in items)
            {
                string button = item as string;
                answers.Enqueue(button != null ? (Action<Form>)(f => Click(f, button)) : (Action<Form>)item);
            }
        }

        protected static void Click(Control parent, string name)
        {
            ((Button)parent.Controls.Find(name, true)[0]).PerformClick();
        }

        private void AnswerDialog(object sender, EventArgs e)
        {
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (dialog == null || dialog == answered) return;
            answered = dialog;
            Messages.Add(string.Join(" ", dialog.Controls.Find("lblMessage", true).Select(c => c.Text)));
            if (answers.Count > 0) answers.Dequeue()(dialog);
            else dialog.Close();
        }

        protected void Toolbar(ToolbarItems item)
        {
            Get<ToolbarManager>("_BarManager").GetBarItem(item).PerformClick();
            Application.DoEvents();
        }

        /// <summary>Raises a key in a grid view as the keyboard does.</summary>
        protected static void Key(GridView view, Keys keys)
        {
            typeof(GridView).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { new KeyEventArgs(keys) });
        }

        /// <summary>The first row of a dialog's grid, as text.</summary>
        protected static string FirstRow(Form dialog)
        {
            DataGridView grid = (DataGridView)dialog.Controls.Find("grid", true)[0];
            return string.Join(" ", grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)));
        }

        protected GridView View(string name)
        {
            return Get<GridView>(name);
        }

        protected void Query()
        {
            Get<Button>("btnQuery").PerformClick();
        }

        /// <summary>Focuses the list row of a slip and checks or unchecks its Select box.</summary>
        protected void ListRow(string id, bool check = false)
        {
            GridView list = Get<Torvoza.Report.Core.ReportControl>("reportControl1").GridView;
            for (int i = 0; i < list.RowCount; i++)
            {
                if (list.GetRowCellValue(i, "单号").ToString() != id) continue;
                list.FocusedRowHandle = i;
                if (check) list.SetRowCellValue(i, "Select", true);
                return;
            }
            throw new ArgumentException(id);
        }

        /// <summary>Types a value into a grid cell as a user does: open the editor, type, post (or end the edit only, as Tab does).</summary>
        protected void Type(GridView view, string field, string text, bool post = true)
        {
            view.FocusedColumn = view.Columns[field];
            view.ShowEditor();
            view.GridControl.InnerGrid.EditingControl.Text = text;
            if (post) view.PostEditor();
            else view.GridControl.InnerGrid.EndEdit();
            Application.DoEvents();
        }

        /// <summary>Picks warehouse and supplier by typing their codes into the selectors.</summary>
        protected void Header(string warehouse, string supply)
        {
            foreach (KeyValuePair<string, string> item in new Dictionary<string, string> { { "selWarehouse_No", warehouse }, { "selSupply", supply } })
            {
                SelectControl select = Get<SelectControl>(item.Key);
                select.Focus();
                select.Text = item.Value;
                Get<Control>("txtManual_ID").Focus();
                Application.DoEvents();
            }
        }

        /// <summary>Double-clicks Quantity and fills the size dialog by pasting one line per colour.</summary>
        protected void Sizes(GridView view, string paste)
        {
            Answer(new Action<Form>(f =>
            {
                f.GetType().GetMethod("PasteText").Invoke(f, new object[] { paste });
                Click(f, "btnOK");
            }));
            DoubleClickQuantity(view);
        }

        protected void DoubleClickQuantity(GridView view)
        {
            view.FocusedColumn = view.Columns["Quantity"];
            Call(view == View("gvParentGoods") ? "gvParentGoods_DoubleClick" : "gvChildGoods_DoubleClick", null, EventArgs.Empty);
        }

        /// <summary>New slip with one bundle and its components: goods numbers each followed by the pasted sizes.</summary>
        protected void NewSlip(string warehouse, string supply, params string[] goodsAndSizes)
        {
            Toolbar(ToolbarItems.New);
            Header(warehouse, supply);
            GridView parent = View("gvParentGoods"), child = View("gvChildGoods");
            Type(parent, "Goods_No", goodsAndSizes[0]);
            Sizes(parent, goodsAndSizes[1]);
            for (int i = 2; i < goodsAndSizes.Length; i += 2)
            {
                if (i > 2) child.AddNewRow();
                Type(child, "Goods_No", goodsAndSizes[i]);
                Sizes(child, goodsAndSizes[i + 1]);
            }
        }

        /// <summary>Pieces of a goods in a warehouse's stock.</summary>
        protected static int Stock(string warehouse, string goods)
        {
            return Convert.ToInt32(Scalar("SELECT COALESCE(SUM(S1 + S2 + S3 + S4 + S5 + S6), 0) FROM Stock WHERE Warehouse_No = @p0 AND Goods_No = @p1", warehouse, goods));
        }

        protected static object Scalar(string sql, params object[] values)
        {
            return DbHelper.Scalar(sql, values);
        }
    }
}
