using System.Drawing;
using System.Windows.Forms;

namespace LiveUpdateEXE.Forms;
/// <summary>
/// Asks for one line of text: ShowDialog gives OK or Cancel, and inputValue holds the text typed on OK.
/// </summary>
public class TextInputBox : Form
{
    /// <summary>
    /// The text typed, set when OK is clicked.
    /// </summary>
    public string inputValue = "";
    private readonly TextBox InputText = new TextBox();

    public TextInputBox(string prompt, string title)
    {
        var PromptLabel = new Label { Text = prompt, Location = new Point(12, 9), Size = new Size(360, 28) };
        InputText.Location = new Point(12, 40);
        InputText.Size = new Size(360, 20);
        var OKButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(216, 72) };
        OKButton.Click += (sender, e) => inputValue = InputText.Text;
        var CancelInputButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(297, 72) };
        Controls.AddRange(new Control[] { PromptLabel, InputText, OKButton, CancelInputButton });
        AcceptButton = OKButton;
        CancelButton = CancelInputButton;
        ClientSize = new Size(384, 107);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = title;
    }
}
