using System.Windows.Forms;

namespace Utils
{
    /// <summary>
    /// A message box that closes itself after the timeout: the caption as title, the text and an
    /// OK button, shown modally.
    /// </summary>
    public class AutoClosingMessageBox
    {
        public static void Show(string text, string caption, int timeout, MessageBoxButtons buttons) {
            using (Form box = new Form { Text = caption, AutoSize = true })
            using (Timer timer = new Timer { Interval = timeout }) {
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                box.Controls.Add(new Label { Text = text, AutoSize = true, Padding = new Padding(10) });
                box.Controls.Add(ok);
                box.AcceptButton = ok;
                timer.Tick += (s, e) => box.Close();
                timer.Start();
                box.ShowDialog();
            }
        }
    }
}
