using System;
using System.Reflection;
using System.Windows.Forms;

namespace Brarovo.Tests.Framework.UI
{
    /// <summary>
    /// Drives WinForms controls the way the user's input reaches them.
    /// </summary>
    internal static class Ui
    {
        public static void Raise(Control control, string method, EventArgs args) =>
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)
                .Invoke(control, new object[] { args });

        public static void Press(Control control, Keys keys) => Raise(control, "OnKeyDown", new KeyEventArgs(keys));

        public static void Click(Control control, MouseButtons button, System.Drawing.Point at) =>
            Raise(control, "OnMouseDown", new MouseEventArgs(button, 1, at.X, at.Y, 0));

        /// <summary>
        /// Runs the test with the message loop's synchronization context, as on the program's UI thread:
        /// forms that post to the context they were created in then post to their own loop.
        /// </summary>
        public static void OnUiThread(Action test)
        {
            var previous = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            try
            {
                test();
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        /// <summary>Runs the action and closes the message box that it shows, returning its caption and buttons.</summary>
        public static string CloseMessageBox(Action action)
        {
            string text = null;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.GetType().Name.Contains("MessageBox"))
                    {
                        timer.Stop();
                        text = form.Text + ": " + string.Join(" ", Array.ConvertAll(Controls(form), c => c.Text));
                        form.Close();
                        return;
                    }
                }
            };
            timer.Start();
            action();
            timer.Stop();
            return text;
        }

        private static Control[] Controls(Control control)
        {
            var all = new System.Collections.Generic.List<Control>();
            foreach (Control child in control.Controls)
            {
                all.Add(child);
                all.AddRange(Controls(child));
            }
            return all.ToArray();
        }
    }
}
