using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace WebInfoExtracter.Tests
{
    /// <summary>
    /// Drives the program's forms as a user would: finds controls by name and answers the modal
    /// file and message dialogs (Mono's own forms) that the code opens.
    /// </summary>
    public static class UiDriver
    {
        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Each file dialog gets the next path and its Save/Open button; each message box its
        /// OK/Yes button. The returned timer is to be disposed after the clicks.
        /// </summary>
        public static Timer AnswerDialogs(params string[] paths)
        {
            Queue<string> queue = new Queue<string>(paths);
            HashSet<Form> answered = new HashSet<Form>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Clicks go through BeginInvoke: Mono fires no tick while a tick handler waits
                    // in a nested modal loop.
                    if (form.GetType().Name == "DialogForm" && queue.Count > 0 && answered.Add(form))
                    {
                        form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = queue.Dequeue();
                        form.BeginInvoke((MethodInvoker)form.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick);
                    }
                    else if (form.GetType().Name == "MessageBoxForm" && answered.Add(form))
                    {
                        form.BeginInvoke((MethodInvoker)form.Controls.OfType<Button>().First(b => b.Text == "OK" || b.Text == "Yes").PerformClick);
                    }
                }
            };
            timer.Start();
            return timer;
        }
    }
}
