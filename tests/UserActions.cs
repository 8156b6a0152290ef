using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

/// <summary>What a user does to the controls, done from a test.</summary>
static class UserActions
{
    public static IEnumerable<Control> All(Control parent) =>
        parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    /// <summary>
    /// Mono's file dialogs are modal forms: a timer fills in the file name of the next one that
    /// opens and presses its button. Dispose the result once the dialog has been used.
    /// </summary>
    public static IDisposable Answer(string fileName, string button)
    {
        var answer = new Timer { Interval = 50 };
        answer.Tick += (s, e) =>
        {
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
            if (box == null)
                return;
            answer.Stop();
            All(box).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
            All(box).OfType<Button>().First(b => b.Text == button).PerformClick();
        };
        answer.Start();
        return answer;
    }

    /// <summary>
    /// A timer that answers each message box that opens with the result and keeps its caption.
    /// Dispose it once the boxes have been answered.
    /// </summary>
    public static IDisposable AnswerBoxes(DialogResult result, List<string> captions)
    {
        var answer = new Timer { Interval = 50 };
        answer.Tick += (s, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.GetType().Name == "MessageBoxForm").ToList())
            {
                captions.Add(box.Text);
                box.DialogResult = result;
            }
        };
        answer.Start();
        return answer;
    }

    /// <summary>Calls a control's protected On... or Process... method, as its window does on a mouse or key event.</summary>
    public static object Raise(object target, string method, params object[] args) =>
        target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
            .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);
}
