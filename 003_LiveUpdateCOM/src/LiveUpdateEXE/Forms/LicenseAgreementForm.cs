/*
 * Shows license.rtf from CompanyUtils.currentDirectory read-only, above a bottom panel with two
 * buttons whose DialogResult values close a modal ShowDialog with OK or Cancel.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LiveUpdateCOM;

namespace LiveUpdateEXE.Forms;
/// <summary>
/// Shows the licence agreement license.rtf from the program's folder: Accept gives OK, Decline or closing gives Cancel.
/// </summary>
public class LicenseAgreementForm : Form
{
    public LicenseAgreementForm()
    {
        var LicenseText = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true };
        // Loading throws when the file is missing or isn't RTF, so the window can't be built
        // without it.
        LicenseText.LoadFile(Path.Combine(CompanyUtils.currentDirectory, "license.rtf"));
        var AcceptLicenseButton = new Button { Text = "Accept", DialogResult = DialogResult.OK, Location = new Point(376, 8) };
        var DeclineButton = new Button { Text = "Decline", DialogResult = DialogResult.Cancel, Location = new Point(457, 8) };
        var ButtonPanel = new Panel { Dock = DockStyle.Bottom, Height = 40 };
        ButtonPanel.Controls.AddRange(new Control[] { AcceptLicenseButton, DeclineButton });
        Controls.Add(LicenseText);
        Controls.Add(ButtonPanel);
        // The Escape key then acts like Decline and gives Cancel.
        CancelButton = DeclineButton;
        ClientSize = new Size(544, 361);
        StartPosition = FormStartPosition.CenterParent;
        Text = "License Agreement";
    }
}
