using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace LiveUpdate.Tests
{
    // Answers the message boxes and dialogs that a call shows, as a user would: a timer finds each modal form and
    // clicks the button that `answer` names for it (null leaves the form open). The texts seen are kept in order.
    internal sealed class Dialogs : IDisposable
    {
        public readonly List<string> Seen = new List<string>();
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private readonly Timer timer = new Timer { Interval = 50 };

        public Dialogs(Func<Form, string, string> answer)
        {
            timer.Tick += (sender, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !answered.Contains(f)).ToList())
                {
                    var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string ?? form.Text;
                    var button = answer(form, text);
                    if (button == null)
                        continue;
                    answered.Add(form);
                    Seen.Add(text);
                    var target = Buttons(form).FirstOrDefault(b => b.Text.Replace("&", "") == button);
                    if (target == null)
                        form.Close();
                    else
                        target.PerformClick();
                }
            };
            timer.Start();
        }

        // Answers every message box with its first button: OK, Yes or Retry.
        public Dialogs() : this((form, text) => FirstButton(form))
        {
        }

        public static string FirstButton(Form form) => Buttons(form).First().Text.Replace("&", "");

        public bool Saw(string text) => Seen.Any(seen => seen.Contains(text));

        private static IEnumerable<Button> Buttons(Control control) =>
            control.Controls.OfType<Button>().Concat(control.Controls.Cast<Control>().SelectMany(Buttons));

        public void Dispose() => timer.Dispose();
    }
}
