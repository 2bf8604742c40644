/*
 * Runs the updater's main window: it downloads the license file and the list of posted updates,
 * lets the user download those updates or named special files into the program folder, and
 * installs every downloaded .PGM file when the window closes. The Load handler does the setup in a
 * fixed order (temp directory, write check, license, company data, update list, toolbar), then
 * writes a lockout string to the settings INI. Toolbar clicks call DownloadAvailableUpdates or
 * HandleDownloadSpecialFile, and both use SetToolbar, DisplayUpdateList and the status bar
 * helpers. Closing the form clears the lockout and runs InstallUpdates, which sets the lockout
 * again while it works and can cancel the close. State is shared through the SystemEscapeFlag and
 * RestartFlag fields, the download flag on downloadUtils, and the INI file.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LiveUpdateCOM;
using LiveUpdateEXE.Forms;

namespace LiveUpdateEXE;
/// <summary>
/// The form holds the updater's own state in the fields below, and reaches shared paths and INI
/// data through the static CompanyUtils, IniUtils and FileUtils classes.
/// </summary>
public class LiveUpdateForm : Form
{
    /// <summary>
    /// Mutable struct field. Assigning SystemData.VBRunFlag in the constructor changes it in place
    /// because the field is not readonly.
    /// </summary>
    private SystemDataType SystemData;
    /// <summary>
    /// Name of the agreement file, relative to CompanyUtils.currentDirectory. LicenseEULAIsOld
    /// checks its age and the install step downloads it before showing the agreement.
    /// </summary>
    private readonly string licenseEULAFileName = "license.rtf";
    /// <summary>
    /// The STR file path
    /// </summary>
    private readonly string strFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.FriendlyName);
    /// <summary>
    /// The STR file name
    /// </summary>
    private readonly string strFileName = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName).ToLower();
    /// <summary>
    /// The update utils
    /// </summary>
    private readonly UpdateUtils updateUtils = new UpdateUtils();
    /// <summary>
    /// The download utils
    /// </summary>
    private DownloadUtils downloadUtils => updateUtils.downloadUtils;

    /// <summary>
    /// The system escape flag
    /// </summary>
    private bool SystemEscapeFlag;
    /// <summary>
    /// The restart flag
    /// </summary>
    private bool RestartFlag;

    /// <summary>
    /// The previous belsano version
    /// </summary>
    private string PreviousBelsanoVersion;

    /// <summary>
    /// Container that owns ToolTip1; Dispose releases it together with the form.
    /// </summary>
    private IContainer components = null;
    /// <summary>
    /// Created with the components container, so it is disposed along with the form.
    /// </summary>
    public ToolTip ToolTip1;
    /// <summary>
    /// Hidden, sorted list box with no visible role in the layout; it stays invisible from
    /// InitializeComponent on.
    /// </summary>
    private ListBox List1;
    /// <summary>
    /// The only item in StatusBar. UpdateStatusBar and ClearStatusBar reach it as
    /// StatusBar.Items[0], so it must stay first.
    /// </summary>
    private ToolStripStatusLabel _StatusBar_Panel1;
    private StatusStrip StatusBar;
    private ToolStrip ToolStrip1;
    /// <summary>
    /// Shown by SetToolbar only when some posted update is not yet installed.
    /// SpecialFileButton_Click reads its visibility to decide whether special files may be
    /// downloaded.
    /// </summary>
    private ToolStripButton _DownloadButton;
    private ToolStripButton _SpecialFileButton;
    /// <summary>
    /// Visible only while downloadUtils.DownloadInProgressFlag is set, so a cancel can only be
    /// asked for during a download.
    /// </summary>
    private ToolStripButton _CancelDownloadButton;
    private ToolStripButton _LoginsButton;
    /// <summary>
    /// Drop-down holding the special-file items. It is not visible on its own;
    /// SpecialFileButton_Click opens it in code.
    /// </summary>
    private ToolStripDropDownButton SpecialFileMenuButton;
    private ToolStripMenuItem _MEFilesToolStripMenuItem;
    private ToolStripMenuItem _AllFilesToolStripMenuItem;
    private ToolStripMenuItem _FeatureRecognition2DToolStripMenuItem;
    private ToolStripMenuItem _FeatureRecognition3DToolStripMenuItem;
    private ToolStripMenuItem _TutorialToolStripMenuItem;
    private ToolStripMenuItem _ClientSetupToolStripMenuItem;
    private ToolStripMenuItem _DriversToolStripMenuItem;
    private ToolStripMenuItem _SamplesToolStripMenuItem;
    private ToolStripMenuItem _LicenseToolStripMenuItem;
    private ToolStripMenuItem _OtherFilesToolStripMenuItem;
    private Panel Panel1;
    /// <summary>
    /// Read-only multiline text box that shows the text built by updateUtils.CreateUpdateListText
    /// in DisplayUpdateList.
    /// </summary>
    private TextBox UpdateList;

    /// <summary>
    /// cmdLineRun ends up in SystemData.VBRunFlag, which later picks the ".RUNTIME" title suffix
    /// and is passed to every license download.
    /// </summary>
    public LiveUpdateForm(bool cmdLineRun = false)
    {
        // Builds the controls and wires their events first, so the Load handler finds every button
        // and menu item in place.
        InitializeComponent();
        SystemData.VBRunFlag = cmdLineRun;
    }

    // Form overrides dispose to clean up the component list.
    protected override void Dispose(bool disposing)
    {
        // Only runs on an explicit dispose. The components container, and the ToolTip inside it,
        // is released here before the base form disposes its child controls.
        if (disposing && components is not null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates every control, sets its layout and wires all click and form events straight onto the
    /// backing fields. SuspendLayout and ResumeLayout group the property changes so layout runs
    /// once at the end.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        components = new Container();
        var resources = new ComponentResourceManager(typeof(LiveUpdateForm));
        ToolTip1 = new ToolTip(components);
        List1 = new ListBox();
        StatusBar = new StatusStrip();
        _StatusBar_Panel1 = new ToolStripStatusLabel();
        ToolStrip1 = new ToolStrip();
        _DownloadButton = new ToolStripButton();
        _SpecialFileButton = new ToolStripButton();
        _CancelDownloadButton = new ToolStripButton();
        _LoginsButton = new ToolStripButton();
        SpecialFileMenuButton = new ToolStripDropDownButton();
        _MEFilesToolStripMenuItem = new ToolStripMenuItem();
        _AllFilesToolStripMenuItem = new ToolStripMenuItem();
        _FeatureRecognition2DToolStripMenuItem = new ToolStripMenuItem();
        _FeatureRecognition3DToolStripMenuItem = new ToolStripMenuItem();
        _TutorialToolStripMenuItem = new ToolStripMenuItem();
        _ClientSetupToolStripMenuItem = new ToolStripMenuItem();
        _DriversToolStripMenuItem = new ToolStripMenuItem();
        _SamplesToolStripMenuItem = new ToolStripMenuItem();
        _LicenseToolStripMenuItem = new ToolStripMenuItem();
        _OtherFilesToolStripMenuItem = new ToolStripMenuItem();
        Panel1 = new Panel();
        UpdateList = new TextBox();
        StatusBar.SuspendLayout();
        ToolStrip1.SuspendLayout();
        Panel1.SuspendLayout();
        SuspendLayout();
        // 
        // List1
        // 
        List1.BackColor = SystemColors.Window;
        List1.Cursor = Cursors.Default;
        List1.ForeColor = SystemColors.WindowText;
        List1.Location = new Point(417, 265);
        List1.Name = "List1";
        List1.RightToLeft = RightToLeft.No;
        List1.Size = new Size(82, 17);
        List1.Sorted = true;
        List1.TabIndex = 3;
        List1.Visible = false;
        // 
        // StatusBar
        // 
        StatusBar.Items.AddRange(new ToolStripItem[] { _StatusBar_Panel1 });
        StatusBar.Location = new Point(0, 264);
        StatusBar.Name = "StatusBar";
        StatusBar.Size = new Size(568, 22);
        StatusBar.TabIndex = 0;
        // 
        // _StatusBar_Panel1
        // 
        _StatusBar_Panel1.AutoSize = false;
        _StatusBar_Panel1.BorderSides = ToolStripStatusLabelBorderSides.All;
        _StatusBar_Panel1.BorderStyle = Border3DStyle.SunkenOuter;
        _StatusBar_Panel1.Margin = new Padding(0);
        _StatusBar_Panel1.Name = "_StatusBar_Panel1";
        _StatusBar_Panel1.Size = new Size(553, 22);
        _StatusBar_Panel1.Spring = true;
        _StatusBar_Panel1.TextAlign = ContentAlignment.MiddleLeft;
        // 
        // ToolStrip1
        // 
        ToolStrip1.Items.AddRange(new ToolStripItem[] { _DownloadButton, _SpecialFileButton, _CancelDownloadButton, _LoginsButton, SpecialFileMenuButton });
        ToolStrip1.Location = new Point(0, 0);
        ToolStrip1.Name = "ToolStrip1";
        ToolStrip1.Size = new Size(568, 25);
        ToolStrip1.TabIndex = 6;
        ToolStrip1.Text = "ToolStrip1";
        // 
        // _DownloadButton
        // 
        _DownloadButton.Image = My.Resources.Resources.download;
        _DownloadButton.ImageTransparentColor = Color.Magenta;
        _DownloadButton.Name = "_DownloadButton";
        _DownloadButton.Size = new Size(81, 22);
        _DownloadButton.Text = "Download";
        _DownloadButton.Click += DownloadButton_Click;
        // 
        // _SpecialFileButton
        // 
        _SpecialFileButton.Image = My.Resources.Resources.specialFile;
        _SpecialFileButton.ImageTransparentColor = Color.Magenta;
        _SpecialFileButton.Name = "_SpecialFileButton";
        _SpecialFileButton.Size = new Size(85, 22);
        _SpecialFileButton.Text = "Special File";
        _SpecialFileButton.Click += SpecialFileButton_Click;
        // 
        // _CancelDownloadButton
        // 
        _CancelDownloadButton.Image = My.Resources.Resources.cancel;
        _CancelDownloadButton.ImageTransparentColor = Color.Magenta;
        _CancelDownloadButton.Name = "_CancelDownloadButton";
        _CancelDownloadButton.Size = new Size(120, 22);
        _CancelDownloadButton.Text = "Cancel Download";
        _CancelDownloadButton.Click += CancelDownloadButton_Click;
        // 
        // _LoginsButton
        // 
        _LoginsButton.Image = My.Resources.Resources.logins;
        _LoginsButton.ImageTransparentColor = Color.Magenta;
        _LoginsButton.Name = "_LoginsButton";
        _LoginsButton.Size = new Size(62, 22);
        _LoginsButton.Text = "Logins";
        _LoginsButton.Click += LoginsButton_Click;
        // 
        // SpecialFileMenuButton
        // 
        SpecialFileMenuButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
        SpecialFileMenuButton.DropDownItems.AddRange(new ToolStripItem[] { _MEFilesToolStripMenuItem, _AllFilesToolStripMenuItem, _FeatureRecognition2DToolStripMenuItem, _FeatureRecognition3DToolStripMenuItem, _TutorialToolStripMenuItem, _ClientSetupToolStripMenuItem, _DriversToolStripMenuItem, _SamplesToolStripMenuItem, _LicenseToolStripMenuItem, _OtherFilesToolStripMenuItem });
        SpecialFileMenuButton.Image = (Image)resources.GetObject("SpecialFileMenuButton.Image");
        SpecialFileMenuButton.ImageTransparentColor = Color.Magenta;
        SpecialFileMenuButton.Name = "SpecialFileMenuButton";
        SpecialFileMenuButton.Size = new Size(83, 22);
        SpecialFileMenuButton.Text = "Special Files";
        // 
        // _MEFilesToolStripMenuItem
        // 
        _MEFilesToolStripMenuItem.Image = My.Resources.Resources.mes;
        _MEFilesToolStripMenuItem.Name = "_MEFilesToolStripMenuItem";
        _MEFilesToolStripMenuItem.Size = new Size(197, 22);
        _MEFilesToolStripMenuItem.Text = "VelveVel";
        _MEFilesToolStripMenuItem.Click += MEFilesToolStripMenuItem_Click;
        // 
        // _AllFilesToolStripMenuItem
        // 
        _AllFilesToolStripMenuItem.Image = My.Resources.Resources.mes;
        _AllFilesToolStripMenuItem.Name = "_AllFilesToolStripMenuItem";
        _AllFilesToolStripMenuItem.Size = new Size(197, 22);
        _AllFilesToolStripMenuItem.Text = "All Files";
        _AllFilesToolStripMenuItem.Click += AllFilesToolStripMenuItem_Click;
        // 
        // _FeatureRecognition2DToolStripMenuItem
        // 
        _FeatureRecognition2DToolStripMenuItem.Image = My.Resources.Resources.AFR;
        _FeatureRecognition2DToolStripMenuItem.Name = "_FeatureRecognition2DToolStripMenuItem";
        _FeatureRecognition2DToolStripMenuItem.Size = new Size(197, 22);
        _FeatureRecognition2DToolStripMenuItem.Text = "Feature Recognition 2D";
        _FeatureRecognition2DToolStripMenuItem.Click += FeatureRecognition2DToolStripMenuItem_Click;
        // 
        // _FeatureRecognition3DToolStripMenuItem
        // 
        _FeatureRecognition3DToolStripMenuItem.Image = My.Resources.Resources.AFR;
        _FeatureRecognition3DToolStripMenuItem.Name = "_FeatureRecognition3DToolStripMenuItem";
        _FeatureRecognition3DToolStripMenuItem.Size = new Size(197, 22);
        _FeatureRecognition3DToolStripMenuItem.Text = "Feature Recognition 3D";
        _FeatureRecognition3DToolStripMenuItem.Click += FeatureRecognition3DToolStripMenuItem_Click;
        // 
        // _TutorialToolStripMenuItem
        // 
        _TutorialToolStripMenuItem.Image = My.Resources.Resources.question;
        _TutorialToolStripMenuItem.Name = "_TutorialToolStripMenuItem";
        _TutorialToolStripMenuItem.Size = new Size(197, 22);
        _TutorialToolStripMenuItem.Text = "Tutorial";
        _TutorialToolStripMenuItem.Click += TutorialToolStripMenuItem_Click;
        // 
        // _ClientSetupToolStripMenuItem
        // 
        _ClientSetupToolStripMenuItem.Image = My.Resources.Resources.clientSetup;
        _ClientSetupToolStripMenuItem.Name = "_ClientSetupToolStripMenuItem";
        _ClientSetupToolStripMenuItem.Size = new Size(197, 22);
        _ClientSetupToolStripMenuItem.Text = "Client Setup";
        _ClientSetupToolStripMenuItem.Click += ClientSetupToolStripMenuItem_Click;
        // 
        // _DriversToolStripMenuItem
        // 
        _DriversToolStripMenuItem.Image = My.Resources.Resources.driver;
        _DriversToolStripMenuItem.Name = "_DriversToolStripMenuItem";
        _DriversToolStripMenuItem.Size = new Size(197, 22);
        _DriversToolStripMenuItem.Text = "Drivers";
        _DriversToolStripMenuItem.Click += DriversToolStripMenuItem_Click;
        // 
        // _SamplesToolStripMenuItem
        // 
        _SamplesToolStripMenuItem.Image = My.Resources.Resources.folder;
        _SamplesToolStripMenuItem.Name = "_SamplesToolStripMenuItem";
        _SamplesToolStripMenuItem.Size = new Size(197, 22);
        _SamplesToolStripMenuItem.Text = "Samples";
        _SamplesToolStripMenuItem.Click += SamplesToolStripMenuItem_Click;
        // 
        // _LicenseToolStripMenuItem
        // 
        _LicenseToolStripMenuItem.Image = My.Resources.Resources.license;
        _LicenseToolStripMenuItem.Name = "_LicenseToolStripMenuItem";
        _LicenseToolStripMenuItem.Size = new Size(197, 22);
        _LicenseToolStripMenuItem.Text = "License";
        _LicenseToolStripMenuItem.Click += LicenseToolStripMenuItem_Click;
        // 
        // _OtherFilesToolStripMenuItem
        // 
        _OtherFilesToolStripMenuItem.Image = My.Resources.Resources.disk;
        _OtherFilesToolStripMenuItem.Name = "_OtherFilesToolStripMenuItem";
        _OtherFilesToolStripMenuItem.Size = new Size(197, 22);
        _OtherFilesToolStripMenuItem.Text = "Other File";
        _OtherFilesToolStripMenuItem.Click += OtherFilesToolStripMenuItem_Click;
        // 
        // Panel1
        // 
        Panel1.Controls.Add(UpdateList);
        Panel1.Dock = DockStyle.Fill;
        Panel1.Location = new Point(0, 25);
        Panel1.Name = "Panel1";
        Panel1.Size = new Size(568, 239);
        Panel1.TabIndex = 7;
        // 
        // UpdateList
        // 
        UpdateList.AcceptsReturn = true;
        UpdateList.BackColor = Color.FromArgb(224, 224, 224);
        UpdateList.Cursor = Cursors.IBeam;
        UpdateList.Dock = DockStyle.Fill;
        UpdateList.Font = new Font("Arial", 8F);
        UpdateList.ForeColor = SystemColors.WindowText;
        UpdateList.Location = new Point(0, 0);
        UpdateList.MaxLength = 0;
        UpdateList.Multiline = true;
        UpdateList.Name = "UpdateList";
        UpdateList.ReadOnly = true;
        UpdateList.RightToLeft = RightToLeft.No;
        UpdateList.ScrollBars = ScrollBars.Vertical;
        UpdateList.Size = new Size(568, 239);
        UpdateList.TabIndex = 2;
        // 
        // LiveUpdateForm
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(224, 224, 224);
        ClientSize = new Size(568, 286);
        Controls.Add(Panel1);
        Controls.Add(ToolStrip1);
        Controls.Add(List1);
        Controls.Add(StatusBar);
        Cursor = Cursors.Default;
        Icon = (Icon)resources.GetObject("$this.Icon");
        KeyPreview = true;
        Location = new Point(425, 153);
        Name = "LiveUpdateForm";
        RightToLeft = RightToLeft.No;
        StartPosition = FormStartPosition.CenterScreen;
        Text = "VelveVel Live Update";
        FormClosing += LiveUpdateForm_FormClosing;
        Load += LiveUpdateForm_Load;
        KeyDown += LiveUpdateForm_KeyDown;
        Resize += LiveUpdateForm_Resize;
        StatusBar.ResumeLayout(false);
        StatusBar.PerformLayout();
        ToolStrip1.ResumeLayout(false);
        ToolStrip1.PerformLayout();
        Panel1.ResumeLayout(false);
        Panel1.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Wrapper used if the button is replaced: the setter detaches DownloadButton_Click from the
    /// old instance and attaches it to the new one, so the handler stays subscribed exactly once. A
    /// null value just drops the subscription.
    /// </summary>
    internal ToolStripButton DownloadButton
    {
        get => _DownloadButton;
        set
        {
            if (_DownloadButton != null)
                _DownloadButton.Click -= DownloadButton_Click;
            _DownloadButton = value;
            if (_DownloadButton != null)
                _DownloadButton.Click += DownloadButton_Click;
        }
    }

    /// <summary>
    /// Same detach-then-attach wrapper, bound to SpecialFileButton_Click.
    /// </summary>
    internal ToolStripButton SpecialFileButton
    {
        get => _SpecialFileButton;
        set
        {
            if (_SpecialFileButton != null)
                _SpecialFileButton.Click -= SpecialFileButton_Click;
            _SpecialFileButton = value;
            if (_SpecialFileButton != null)
                _SpecialFileButton.Click += SpecialFileButton_Click;
        }
    }

    /// <summary>
    /// Same wrapper for the cancel button. Its handler only sets SystemEscapeFlag, which the
    /// download loop reads.
    /// </summary>
    internal ToolStripButton CancelDownloadButton
    {
        get => _CancelDownloadButton;
        set
        {
            if (_CancelDownloadButton != null)
                _CancelDownloadButton.Click -= CancelDownloadButton_Click;
            _CancelDownloadButton = value;
            if (_CancelDownloadButton != null)
                _CancelDownloadButton.Click += CancelDownloadButton_Click;
        }
    }

    /// <summary>
    /// Same wrapper; its click opens the login list read from login.mdb.
    /// </summary>
    internal ToolStripButton LoginsButton
    {
        get => _LoginsButton;
        set
        {
            if (_LoginsButton != null)
                _LoginsButton.Click -= LoginsButton_Click;
            _LoginsButton = value;
            if (_LoginsButton != null)
                _LoginsButton.Click += LoginsButton_Click;
        }
    }

    /// <summary>
    /// Same wrapper for the first special-file item. Load rewrites its Text with the size of
    /// BELSANO.PGM.
    /// </summary>
    internal ToolStripMenuItem MEFilesToolStripMenuItem
    {
        get => _MEFilesToolStripMenuItem;
        set
        {
            if (_MEFilesToolStripMenuItem != null)
                _MEFilesToolStripMenuItem.Click -= MEFilesToolStripMenuItem_Click;
            _MEFilesToolStripMenuItem = value;
            if (_MEFilesToolStripMenuItem != null)
                _MEFilesToolStripMenuItem.Click += MEFilesToolStripMenuItem_Click;
        }
    }

    /// <summary>
    /// Same wrapper; the item downloads ALLFILES.PGM.
    /// </summary>
    internal ToolStripMenuItem AllFilesToolStripMenuItem
    {
        get => _AllFilesToolStripMenuItem;
        set
        {
            if (_AllFilesToolStripMenuItem != null)
                _AllFilesToolStripMenuItem.Click -= AllFilesToolStripMenuItem_Click;
            _AllFilesToolStripMenuItem = value;
            if (_AllFilesToolStripMenuItem != null)
                _AllFilesToolStripMenuItem.Click += AllFilesToolStripMenuItem_Click;
        }
    }

    /// <summary>
    /// Same wrapper; the item downloads PROCAM.PGM.
    /// </summary>
    internal ToolStripMenuItem FeatureRecognition2DToolStripMenuItem
    {
        get => _FeatureRecognition2DToolStripMenuItem;
        set
        {
            if (_FeatureRecognition2DToolStripMenuItem != null)
                _FeatureRecognition2DToolStripMenuItem.Click -= FeatureRecognition2DToolStripMenuItem_Click;
            _FeatureRecognition2DToolStripMenuItem = value;
            if (_FeatureRecognition2DToolStripMenuItem != null)
                _FeatureRecognition2DToolStripMenuItem.Click += FeatureRecognition2DToolStripMenuItem_Click;
        }
    }

    /// <summary>
    /// Same wrapper; the item downloads CAMWORKS64.PGM.
    /// </summary>
    internal ToolStripMenuItem FeatureRecognition3DToolStripMenuItem
    {
        get => _FeatureRecognition3DToolStripMenuItem;
        set
        {
            if (_FeatureRecognition3DToolStripMenuItem != null)
                _FeatureRecognition3DToolStripMenuItem.Click -= FeatureRecognition3DToolStripMenuItem_Click;
            _FeatureRecognition3DToolStripMenuItem = value;
            if (_FeatureRecognition3DToolStripMenuItem != null)
                _FeatureRecognition3DToolStripMenuItem.Click += FeatureRecognition3DToolStripMenuItem_Click;
        }
    }

    /// <summary>
    /// Same wrapper; the item downloads TUTORIAL.PGM.
    /// </summary>
    internal ToolStripMenuItem TutorialToolStripMenuItem
    {
        get => _TutorialToolStripMenuItem;
        set
        {
            if (_TutorialToolStripMenuItem != null)
                _TutorialToolStripMenuItem.Click -= TutorialToolStripMenuItem_Click;
            _TutorialToolStripMenuItem = value;
            if (_TutorialToolStripMenuItem != null)
                _TutorialToolStripMenuItem.Click += TutorialToolStripMenuItem_Click;
        }
    }

    /// <summary>
    /// Same wrapper; the item downloads CLIENT.PGM.
    /// </summary>
    internal ToolStripMenuItem ClientSetupToolStripMenuItem
    {
        get => _ClientSetupToolStripMenuItem;
        set
        {
            if (_ClientSetupToolStripMenuItem != null)
                _ClientSetupToolStripMenuItem.Click -= ClientSetupToolStripMenuItem_Click;
            _ClientSetupToolStripMenuItem = value;
            if (_ClientSetupToolStripMenuItem != null)
                _ClientSetupToolStripMenuItem.Click += ClientSetupToolStripMenuItem_Click;
        }
    }

    /// <summary>
    /// Same wrapper; the item downloads DRIVERS.PGM.
    /// </summary>
    internal ToolStripMenuItem DriversToolStripMenuItem
    {
        get => _DriversToolStripMenuItem;
        set
        {
            if (_DriversToolStripMenuItem != null)
                _DriversToolStripMenuItem.Click -= DriversToolStripMenuItem_Click;
            _DriversToolStripMenuItem = value;
            if (_DriversToolStripMenuItem != null)
                _DriversToolStripMenuItem.Click += DriversToolStripMenuItem_Click;
        }
    }

    /// <summary>
    /// Same wrapper; the item downloads SAMPLES.PGM.
    /// </summary>
    internal ToolStripMenuItem SamplesToolStripMenuItem
    {
        get => _SamplesToolStripMenuItem;
        set
        {
            if (_SamplesToolStripMenuItem != null)
                _SamplesToolStripMenuItem.Click -= SamplesToolStripMenuItem_Click;
            _SamplesToolStripMenuItem = value;
            if (_SamplesToolStripMenuItem != null)
                _SamplesToolStripMenuItem.Click += SamplesToolStripMenuItem_Click;
        }
    }

    /// <summary>
    /// Same wrapper; the item downloads the license file again and has no size label.
    /// </summary>
    internal ToolStripMenuItem LicenseToolStripMenuItem
    {
        get => _LicenseToolStripMenuItem;
        set
        {
            if (_LicenseToolStripMenuItem != null)
                _LicenseToolStripMenuItem.Click -= LicenseToolStripMenuItem_Click;
            _LicenseToolStripMenuItem = value;
            if (_LicenseToolStripMenuItem != null)
                _LicenseToolStripMenuItem.Click += LicenseToolStripMenuItem_Click;
        }
    }

    /// <summary>
    /// Same wrapper; the item asks the user for a file name, because its handler passes an empty
    /// name.
    /// </summary>
    internal ToolStripMenuItem OtherFilesToolStripMenuItem
    {
        get => _OtherFilesToolStripMenuItem;
        set
        {
            if (_OtherFilesToolStripMenuItem != null)
                _OtherFilesToolStripMenuItem.Click -= OtherFilesToolStripMenuItem_Click;
            _OtherFilesToolStripMenuItem = value;
            if (_OtherFilesToolStripMenuItem != null)
                _OtherFilesToolStripMenuItem.Click += OtherFilesToolStripMenuItem_Click;
        }
    }

    /// <summary>
    /// Handles the Load event of the LiveUpdateForm control.
    /// </summary>
    /// <param name="eventSender">The event sender.</param>
    /// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void LiveUpdateForm_Load(System.Object eventSender, EventArgs eventArgs)
    {
        // The temp directory is created before any of the downloads below.
        downloadUtils.CreateLocalTempDirectory();
        // When the process file name, lowercased and without extension, equals "belsano", the form
        // hides and skips every update step.
        if (strFileName == "belsano")
        {
            Hide();
            return;
        }

        // All action buttons stay hidden until the update list has loaded. SetToolbar shows the
        // right ones afterwards.
        SpecialFileButton.Visible = false;
        CancelDownloadButton.Visible = false;
        DownloadButton.Visible = false;
        SpecialFileButton.Visible = false;
        LoginsButton.Visible = false;
        // Lays out UpdateList once by hand before the form is first shown.
        LiveUpdateForm_Resize(this, new EventArgs());
        Text = "VelveVel " + CompanyUtils.SYSTEM_VERSION + " Live Update";
        // A command-line run shows ".RUNTIME" in the title. Otherwise the title shows the file
        // version of the running executable, read by GetProgramVersion.
        if (SystemData.VBRunFlag)
        {
            Text = Text + ".RUNTIME";
        }
        else
        {
            Text = Text + "." + GetProgramVersion();
        }

        // Shows the form and pumps pending messages so the window paints before the blocking
        // network calls below.
        Show();
        Application.DoEvents();

        // check for write access
        if (!FileUtils.WriteAccessCheck(CompanyUtils.currentDirectory))
        {
            // Without write access nothing could be installed, so the process exits at once with
            // code 0. FormClosing does not run, so no lockout is cleared and no install happens.
            MessageBox.Show("You do not have sufficient (write) permissions to the " + CompanyUtils.currentDirectory + " folder to install updates. Please contact your system administrator.");
            Environment.Exit(0);
            return;
        }

        // Disables the form so the user cannot click while the license and update list download on
        // the UI thread.
        Enabled = false;
        Cursor.Current = Cursors.WaitCursor;

        // Check for update to license file license is always replaced because it is username specific
        UpdateStatusBar("Downloading license file...");
        var lic = downloadUtils.DownloadLicenseFile(false, SystemData.VBRunFlag);
        Cursor.Current = Cursors.WaitCursor;

        // The warning shows if the license download failed, or if program.lic was last accessed
        // more than 30 days ago. For example, a file last accessed 31 days ago gives TotalDays of
        // about 31, which is over 30, so the message appears even when the download succeeded.
        if (!lic || DateTime.Now.Subtract(File.GetLastAccessTime(Path.Combine(CompanyUtils.currentDirectory, "program.lic"))).TotalDays > 30)
        {
            MessageBox.Show("Your license file is out of date, please contact " + CompanyUtils.CompanyData.OEMSupportEmail);
        }

        // Reads the client executable's version before anything is installed, so the value comes
        // from the version that is replaced later.
        PreviousBelsanoVersion = updateUtils.GetFileVersion(Path.Combine(CompanyUtils.currentDirectory, "belsano.exe"));
        // Fills the company name and location fields from the INI file; any read error is
        // swallowed there.
        SetCompanyInfoFromIni();

        // download updates file
        UpdateStatusBar("Downloading update list...");
        // Order matters: the updater download and statistics call come before DownloadUpdateXML,
        // whose result decides whether the list and sizes can be shown.
        downloadUtils.DownloadLiveUpdater(true);
        updateUtils.UpdateStatistics();
        if (!updateUtils.DownloadUpdateXML())
        {
            // If the list fails to load, the menu items keep their designer text and UpdateList
            // stays empty. The toolbar is still set below.
            UpdateStatusBar("Failed to download update list...");
        }
        else
        {
            // Each label divides the size from the update list by 1024 and formats it with
            // "###,##0.0". For example, 2560 becomes "2.5" and 1536000 becomes "1,500.0", shown as
            // "(… mb)".
            MEFilesToolStripMenuItem.Text = "VelveVel (" + (updateUtils.GetSpecialFileSize("BELSANO.PGM") / 1024f).ToString("###,##0.0") + " mb)";
            AllFilesToolStripMenuItem.Text = "All Files (" + (updateUtils.GetSpecialFileSize("ALLFILES.PGM") / 1024f).ToString("###,##0.0") + " mb)";
            FeatureRecognition2DToolStripMenuItem.Text = "Feature Recognition 2d (" + (updateUtils.GetSpecialFileSize("PROCAM.PGM") / 1024f).ToString("###,##0.0") + " mb)";
            FeatureRecognition3DToolStripMenuItem.Text = "Feature Recognition 3d (" + (updateUtils.GetSpecialFileSize("CAMWORKS64.PGM") / 1024f).ToString("###,##0.0") + " mb)";
            TutorialToolStripMenuItem.Text = "Tutorial (" + (updateUtils.GetSpecialFileSize("TUTORIAL.PGM") / 1024f).ToString("###,##0.0") + " mb)";
            ClientSetupToolStripMenuItem.Text = "Client Setup (" + (updateUtils.GetSpecialFileSize("CLIENT.PGM") / 1024f).ToString("###,##0.0") + " mb)";
            DriversToolStripMenuItem.Text = "Drivers (" + (updateUtils.GetSpecialFileSize("DRIVERS.PGM") / 1024f).ToString("###,##0.0") + " mb)";
            SamplesToolStripMenuItem.Text = "Samples (" + (updateUtils.GetSpecialFileSize("SAMPLES.PGM") / 1024f).ToString("###,##0.0") + " mb)";
            DisplayUpdateList();
        }

        // Logins becomes available even when the update list failed, then SetToolbar decides about
        // the other buttons.
        LoginsButton.Visible = true;
        SetToolbar();
        Enabled = true;
        Cursor.Current = Cursors.Default;
        Show();
        Application.DoEvents();
        // .PGM files left in the program folder are downloads not yet installed. Choosing OK
        // closes the form, and closing runs FormClosing, which installs them.
        var strFound = FileUtils.FindFirstFile(CompanyUtils.currentDirectory, "*.PGM");
        if (!string.IsNullOrEmpty(strFound))
        {
            if (MessageBox.Show("Update files exist, click OK to install them now or click Cancel to download additional Special Files.", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                // Returning here skips LockSystem and RestartFlag, so the install runs without
                // RestartFlag and no client-start prompt follows it.
                Close();
                return;
            }
        }

        // Writes the lockout string to the INI file for the rest of the session. FormClosing
        // clears it.
        LockSystem("Live update started " + DateTime.Now.ToString());
        if (CompanyUtils.VelveVelExists())
        {
            // RestartFlag tells FormClosing to offer starting the client after the install.
            // InstallUpdates clears it if the user opens the Feature Recognition folder instead.
            RestartFlag = true;
        }
    }

    /// <summary>
    /// Sets the company information from ini.
    /// </summary>
    private static void SetCompanyInfoFromIni()
    {
        // Any INI read failure is swallowed. Fields already assigned keep their new values and the
        // rest keep whatever CompanyData held before.
        try
        {
            // Each value falls back to an empty string when the key is missing from the "company"
            // section.
            CompanyUtils.CompanyData.Name = IniUtils.GetINIString(CompanyUtils.iniFilePath, "company", "CompanyName", "");
            CompanyUtils.CompanyData.Address1 = IniUtils.GetINIString(CompanyUtils.iniFilePath, "company", "Address1", "");
            CompanyUtils.CompanyData.Address2 = IniUtils.GetINIString(CompanyUtils.iniFilePath, "company", "Address2", "");
            CompanyUtils.CompanyData.City = IniUtils.GetINIString(CompanyUtils.iniFilePath, "company", "City", "");
            CompanyUtils.CompanyData.State = IniUtils.GetINIString(CompanyUtils.iniFilePath, "company", "State", "");
            CompanyUtils.CompanyData.Zip = IniUtils.GetINIString(CompanyUtils.iniFilePath, "company", "Zip", "");
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// Handles the Resize event of the LiveUpdateForm control.
    /// </summary>
    /// <param name="eventSender">The event sender.</param>
    /// <param name="eventArgs">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void LiveUpdateForm_Resize(System.Object eventSender, EventArgs eventArgs)
    {
        // While the form is minimized the client rectangle has no usable size, so the layout is
        // left as it is.
        if (WindowState == FormWindowState.Minimized)
        {
            return;
        }

        // Puts the text box in the top-left corner, spans the full width, and leaves room for the
        // status bar's height.
        UpdateList.Top = 0;
        UpdateList.Left = 0;
        UpdateList.Width = ClientRectangle.Width;
        UpdateList.Height = ClientRectangle.Height - StatusBar.Height;
    }

    /// <summary>
    /// Handles the FormClosing event of the LiveUpdateForm control.
    /// </summary>
    /// <param name="eventSender">The event sender.</param>
    /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
    private void LiveUpdateForm_FormClosing(System.Object eventSender, FormClosingEventArgs e)
    {
        // FormClosing runs on every close, including Close calls from Load and DownloadComplete,
        // so the user always confirms here first. Answering No keeps the form open and nothing
        // below runs.
        if (MessageBox.Show("Do you really want to exit?", "Exit Confirm", MessageBoxButtons.YesNo) == DialogResult.No)
        {
            e.Cancel = true;
            return;
        }

        // Deletes the downloaded update list so a later run does not read a stale copy.
        var tmpFile = Path.Combine(CompanyUtils.currentDirectory, "update.xml");
        FileUtils.DeleteFile(tmpFile);
        // The lockout is cleared before InstallUpdates, which sets it again only if there are .PGM
        // files to install.
        UnlockSystem();
        InstallUpdates(e);
        // InstallUpdates sets Cancel when the user backs out at the logged-in-users warning. The
        // form then stays open and the restart prompt is skipped.
        if (e.Cancel)
        {
            return;
        }

        if (RestartFlag)
        {
            // Asked only when RestartFlag is still set after the install.
            if (MessageBox.Show("Do you want to start the VelveVel client?", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                ShellCall(Path.Combine(CompanyUtils.currentDirectory, "belsano.exe"));
            }
        }
    }

    /// <summary>
    /// Handles the Click event of the LicenseToolStripMenuItem control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void LicenseToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Check for update to license file
        // license will always be replace because it is user specific
        if (downloadUtils.DownloadLicenseFile(false, SystemData.VBRunFlag))
        {
            // Success is reported; a failed download shows no message.
            MessageBox.Show("License updated");
        }
    }

    /// <summary>
    /// Handles the Click event of the MEFilesToolStripMenuItem control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void MEFilesToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Each special-file handler passes a fixed name that matches the size label set in Load,
        // so the size shown is the size of the file that gets downloaded.
        HandleDownloadSpecialFile("BELSANO.PGM");
    }

    /// <summary>
    /// Handles the Click event of the AllFilesToolStripMenuItem control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void AllFilesToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Same flow as the other special files, for ALLFILES.PGM.
        HandleDownloadSpecialFile("ALLFILES.PGM");
    }

    /// <summary>
    /// Handles the Click event of the FeatureRecognition2DToolStripMenuItem control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void FeatureRecognition2DToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Same flow, for PROCAM.PGM.
        HandleDownloadSpecialFile("PROCAM.PGM");
    }

    /// <summary>
    /// Handles the Click event of the FeatureRecognition3DToolStripMenuItem control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void FeatureRecognition3DToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Same flow, for CAMWORKS64.PGM.
        HandleDownloadSpecialFile("CAMWORKS64.PGM");
    }

    /// <summary>
    /// Handles the Click event of the TutorialToolStripMenuItem control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void TutorialToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Same flow, for TUTORIAL.PGM.
        HandleDownloadSpecialFile("TUTORIAL.PGM");
    }

    /// <summary>
    /// Handles the Click event of the ClientSetupToolStripMenuItem control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void ClientSetupToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Same flow, for CLIENT.PGM.
        HandleDownloadSpecialFile("CLIENT.PGM");
    }

    /// <summary>
    /// Handles the Click event of the DriversToolStripMenuItem control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void DriversToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Same flow, for DRIVERS.PGM.
        HandleDownloadSpecialFile("DRIVERS.PGM");
    }

    /// <summary>
    /// Handles the Click event of the SamplesToolStripMenuItem control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void SamplesToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Same flow, for SAMPLES.PGM.
        HandleDownloadSpecialFile("SAMPLES.PGM");
    }

    /// <summary>
    /// Handles the Click event of the OtherFilesToolStripMenuItem control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void OtherFilesToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // An empty name makes HandleDownloadSpecialFile ask the user which file to download.
        HandleDownloadSpecialFile("");
    }

    /// <summary>
    /// Handles the Click event of the LoginsButton control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void LoginsButton_Click(object sender, EventArgs e)
    {
        // Shows the login list without removing stale rows, unlike CountUserLogins.
        ViewLogins();
    }
    /// <summary>
    /// Handles the Click event of the CancelDownloadButton control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void CancelDownloadButton_Click(object sender, EventArgs e)
    {
        // Only sets a flag. The download loop checks it after each file finishes, so the file
        // being transferred completes before the cancel takes effect.
        var cancelDownload = MessageBox.Show("Do you want to cancel the download?", "", MessageBoxButtons.YesNo) == DialogResult.Yes;
        if (cancelDownload)
        {
            // The loop sees this because it calls Application.DoEvents, which lets this click
            // handler run during the download.
            SystemEscapeFlag = true;
            UpdateStatusBar("Cancelling download, please wait...");
        }
    }

    /// <summary>
    /// Handles the Click event of the SpecialFileButton control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void SpecialFileButton_Click(object sender, EventArgs e)
    {
        // SetToolbar shows DownloadButton only while some posted update is not installed, so
        // special files are offered only after all posted updates are downloaded.
        if (DownloadButton.Visible)
        {
            MessageBox.Show("You must download the posted updates before you can download special files.");
            return;
        }

        // Opens the hidden drop-down menu in code, since its own button is not in view.
        SpecialFileMenuButton.ShowDropDown();
    }
    /// <summary>
    /// Handles the Click event of the DownloadButton control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void DownloadButton_Click(object sender, EventArgs e)
    {
        // Runs the whole download loop on the UI thread; the form stays responsive only through
        // Application.DoEvents calls.
        DownloadAvailableUpdates();
    }

    /// <summary>
    /// Checks if EULA si old.
    /// </summary>
    /// <returns>
    ///   <c>true</c> if [is license eula old]; otherwise, <c>false</c>.
    /// </returns>
    private bool LicenseEULAIsOld()
    {
        // A missing file gives a very old last-write time, so it counts as stale and a download is
        // tried.
        var licenseFilePath = Path.Combine(CompanyUtils.currentDirectory, licenseEULAFileName);
        var licenseEulaLastWrite = File.GetLastWriteTime(licenseFilePath);
        // Re-downloads only when the local copy was last written more than 12 hours ago. If it is
        // fresh, or the download succeeds, the method returns false.
        if (licenseEulaLastWrite.AddHours(12d) < DateTime.Now)
        {
            if (!downloadUtils.DownloadFile(licenseEULAFileName))
            {
                MessageBox.Show("Failed to download latest license file.");
                // True means only "stale and the download failed". AcceptEULA then stops the
                // install without showing the agreement.
                return true;
            }
        }

        return false;


    }

    /// <summary>
    /// Accepts the EULA
    /// </summary>
    /// <returns>
    ///   <c>true</c> if success, <c>false</c> otherwise
    /// </returns>
    private bool AcceptEULA()
    {
        // A stale agreement that could not be refreshed blocks the install.
        if (LicenseEULAIsOld())
        {
            return false;
        }

        // The dialog is disposed when this block ends, on both the accept and reject paths.
        using (var f = new LicenseAgreementForm())
        {
            var accepted = f.ShowDialog();
            // Only Cancel counts as a refusal; every other dialog result is taken as acceptance.
            if (accepted.Equals(DialogResult.Cancel))
            {
                MessageBox.Show("You must accept the license agreement to continue installation.");
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Downloads available updates
    /// </summary>
    private void DownloadAvailableUpdates()
    {
        // Puts the file count on the status bar, then raises the in-progress flag before
        // SetToolbar, so the toolbar switches to show only the cancel button.
        UpdateStatusBar("Downloading " + downloadUtils.UpdateCount + " files");
        Cursor.Current = Cursors.WaitCursor;
        downloadUtils.DownloadInProgressFlag = true;
        SetToolbar();
        try
        {
            // The loop writes back to this array. Marking entries Installed here is what
            // SetToolbar and CreateUpdateListText later read.
            var updates = updateUtils.AvailableUpdates;
            for (var i = 0; i < updates.Length; i++)
            {
                // get the next update in the list
                if (!updates[i].Installed)
                {
                    // Pumps messages before each file so the cancel button and repaints can run.
                    Application.DoEvents();
                    // download the file
                    var downloaded = downloadUtils.DownloadFile(updates[i].FileName);

                    // cancel processing
                    if (SystemEscapeFlag)
                        break;

                    // A failed download leaves the entry not installed and moves on to the next
                    // one, so SetToolbar keeps the download button visible afterwards.
                    if (downloaded)
                    {
                        // Stamps the downloaded file with the date from the update list instead of
                        // the download time. The same date goes into the INI "updates" section
                        // below.
                        System.IO.File.SetLastWriteTime(Path.Combine(CompanyUtils.currentDirectory, updates[i].FileName), updates[i].FileDate);

                        // check for duplicates
                        IniUtils.TrySetINIDate(CompanyUtils.iniFilePath, "updates", updates[i].FileName, updates[i].FileDate);
                        // Records the update number as installed in the INI file, and in the array
                        // entry, so it is skipped on later passes.
                        IniUtils.TrySetINIBoolean(CompanyUtils.iniFilePath, "updates", updates[i].UpdateNumber.ToString(), true);
                        updates[i].Installed = true;

                        // Later entries with the same file name (case-insensitive) that are
                        // flagged Duplicate and not installed are marked installed without
                        // downloading. For example, with entries [A.pgm, B.pgm, a.PGM marked
                        // Duplicate], downloading index 0 also marks index 2.
                        if (i < updates.Length - 1)
                        {
                            for (var ii = i + 1; ii < updates.Length; ii++)
                            {
                                if (string.Compare(updates[ii].FileName ?? "", updates[i].FileName ?? "", ignoreCase: true) == 0 & updates[ii].Duplicate & !updates[ii].Installed)
                                {
                                    IniUtils.TrySetINIBoolean(CompanyUtils.iniFilePath, "updates", updates[ii].UpdateNumber.ToString(), true);
                                    updates[ii].Installed = true;
                                }
                            }
                        }
                    }
                }
            }

            // Refreshes the list and the size status before the cancel or complete handling.
            DisplayUpdateList();
            Cursor.Current = Cursors.Default;
            if (SystemEscapeFlag)
            {
                DownloadCanceled();
            }
            else
            {
                // The "last update check" time is written only when the loop ran to the end
                // without a cancel.
                IniUtils.TrySetINIDate(CompanyUtils.iniFilePath, "settings", "last update check", DateTime.Now);
                DownloadComplete();
            }
        }
        catch (Exception ex)
        {
            // On any exception the in-progress flag is cleared and the toolbar goes back to idle.
            // The list is not refreshed and no message is shown.
            downloadUtils.DownloadInProgressFlag = false;
            SetToolbar();
        }
    }

    /// <summary>
    /// Displays when update download was canceled
    /// </summary>
    private void DownloadCanceled()
    {
        // Resets SystemEscapeFlag so the next download is not cancelled right away, then clears
        // the in-progress flag and the toolbar state.
        MessageBox.Show("Download Cancelled");
        SystemEscapeFlag = false;
        downloadUtils.DownloadInProgressFlag = false;
        ClearStatusBar();
        SetToolbar();
    }

    /// <summary>
    /// Updates the download button state
    /// </summary>
    private void DownloadComplete()
    {
        // Clears the flag before SetToolbar so the toolbar goes back to idle.
        downloadUtils.DownloadInProgressFlag = false;
        SetToolbar();
        UpdateStatusBar("Download complete, close Live Update to install the files.");
        Cursor.Current = Cursors.Default;
        // OK closes the form, and FormClosing then asks for confirmation and installs the
        // downloaded files.
        if (MessageBox.Show("Download complete, click OK to install the update now or click Cancel to download additional updates.", "", MessageBoxButtons.OKCancel) == DialogResult.OK)
        {
            Close();
        }
    }

    /// <summary>
    /// Handle download special file requests
    /// </summary>
    /// <param name="FileName"></param>
    private void HandleDownloadSpecialFile(string FileName)
    {
        // The status text is set before the prompt, so for Other File it reads "Downloading " with
        // no name.
        UpdateStatusBar("Downloading " + FileName);
        // DownloadInProgressFlag is not raised here, so this only refreshes the idle toolbar; the
        // cancel button stays hidden during special-file downloads.
        SetToolbar();
        if (string.IsNullOrEmpty(FileName))
        {
            // Disposed when the method returns, on every path including the early returns.
            using var f = new TextInputBox("Enter the name of the file you would like to download.", "File Download");
            if (f.ShowDialog() == DialogResult.Cancel)
                return;

            // An empty entry ends the method with the status text left as it was.
            FileName = f.inputValue;
            if (string.IsNullOrEmpty(FileName))
            {
                return;
            }

        }

        // The date is taken from the update list before the download, so the file and its INI
        // entry get the listed date rather than the download time.
        DateTime fileDate = updateUtils.GetSpecialFileDate(FileName);
        // SystemEscapeFlag is passed by value, so a cancel clicked later does not change this
        // call's argument. Any false result goes through DownloadCanceled.
        if (!updateUtils.DownloadSpecialFile(FileName, SystemEscapeFlag))
        {
            DownloadCanceled();
        }
        else
        {
            // Same stamping as in DownloadAvailableUpdates: the file's last-write time and the INI
            // "updates" entry both get the listed date.
            System.IO.File.SetLastWriteTime(Path.Combine(CompanyUtils.currentDirectory, FileName), fileDate);
            IniUtils.TrySetINIDate(CompanyUtils.iniFilePath, "updates", FileName, fileDate);
            DisplayUpdateList();
            if (Path.GetExtension(FileName).ToUpper() == "PGM")
            {
                FileUtils.MoveFile(Path.Combine(CompanyUtils.currentDirectory, FileName), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), FileName));
                MessageBox.Show("The download file " + FileName + " has been placed on your desktop.");
            }

            // DownloadComplete offers to close, which installs any .PGM files left in the program
            // folder.
            DownloadComplete();
        }

        Cursor.Current = Cursors.Default;
    }

    /// <summary>
    /// Displays the list of available updates
    /// </summary>
    private void DisplayUpdateList()
    {
        // The list text is built first; the status bar then shows downloadUtils.TotalSize divided
        // by 1024 (for example 5120 shows "5.0 mb") or is cleared when the size is zero.
        var updateText = updateUtils.CreateUpdateListText();
        if (downloadUtils.TotalSize > 0f)
        {
            UpdateStatusBar("Total Download Size: " + (downloadUtils.TotalSize / 1024f).ToString("###,##0.0") + " mb");
        }
        else
        {
            ClearStatusBar();
        }

        UpdateList.Text = updateText;
    }

    /// <summary>
    /// Installs the required updates
    /// </summary>
    /// <param name="Cancel"></param>
    private void InstallUpdates(CancelEventArgs Cancel)
    {
        // Called from FormClosing with its event args. Setting Cancel.Cancel keeps the form open,
        // and every other path lets it close.
        try
        {
            var isProCamClientUpdated = false;
            var isCamWorksClientUpdated = false;
            //Update the LiveUpdater executable first.
            if (File.Exists(Path.Combine(CompanyUtils.currentDirectory, "UPDATE.PGM")) && strFileName == "update")
            {
                FileUtils.MoveFile(Path.Combine(CompanyUtils.currentDirectory, "UPDATE.PGM"), Path.Combine(Path.GetTempPath(), "UPDATE.PGM"));
            }

            if (!string.IsNullOrEmpty(FileUtils.FindFirstFile(CompanyUtils.currentDirectory, "*.PGM")))
            {
                if (!string.IsNullOrEmpty(FileUtils.FindFirstFile(CompanyUtils.currentDirectory, "*.PGM")))
                {
                    // Counts users logged in to login.mdb. Cancel here aborts both the install and
                    // the close before any lockout is set.
                    if (CountUserLogins() > 0)
                    {
                        if (MessageBox.Show("Warning, some users appear to be logged in to VelveVel.", "", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        {
                            Cancel.Cancel = true;
                            return;
                        }
                    }

                    // Disables the form and sets the lockout string again, since FormClosing
                    // cleared it just before.
                    FormWait(this);
                    LockSystem("Update install started " + DateTime.Now.ToString());
                    // Waits up to 12 seconds for each running client and microapi process to exit;
                    // it does not end them.
                    TerminateWindowsProcess("belsano.exe");
                    TerminateWindowsProcess("microapi.exe");
                    UpdateStatusBar("Clearing file attributes...");
                    ClearStatusBar();

                    //If the client update is present, the client executable must not be locked
                    //While the executable is still locked, display a error 
                    if (File.Exists(Path.Combine(CompanyUtils.currentDirectory, "BELSANO.PGM")))
                    {
                        var ExeFile = Path.Combine(CompanyUtils.currentDirectory, "belsano.exe");
                        while (IsFileLocked(ExeFile))
                        {
                            var message = "The file " + CompanyUtils.currentDirectory + "\\belsano.exe is locked and can not be updated.";
                            message = message + Environment.NewLine + "An ME client may still be running or your network user account may not have full permissions to the file/folder.";
                            message = message + Environment.NewLine + "Note: If you used the User Login Monitor to force a user log-out, it may take up to 5 minutes for the ME client to release its file lock.";
                            message = message + Environment.NewLine + "Ask your IT department to clear the file lock or correct network permissions.";
                            message = message + Environment.NewLine + "Or use Windows Explorer to delete the file.";
                            if (MessageBox.Show(message, "", MessageBoxButtons.RetryCancel) == DialogResult.Cancel)
                            {
                                UnlockSystem();
                                Environment.Exit(0);
                            }
                        }
                    }
                    Cursor.Current = Cursors.WaitCursor;

                    UpdateStatusBar("Installing updates...");

                    // Check for update to license EULA file
                    downloadUtils.DownloadFile(licenseEULAFileName);
                    if (!AcceptEULA())
                    {
                        // If the agreement is refused, the lockout is cleared and the form
                        // re-enabled. The .PGM files stay in place and the form still closes.
                        UnlockSystem();
                        FormNormal(this);
                        return;
                    }
                    // installedFiles collects the names of the installed files separated by
                    // commas, for example "BELSANO.PGM,DRIVERS.PGM", and is passed to
                    // RegisterUpdate. strWarning gathers notes, each starting with a line break.
                    string installedFiles = "", strWarning = "";
                    var strFound = FileUtils.FindFirstFile(CompanyUtils.currentDirectory, "*.PGM");
                    // Searches the folder again after each install. Each installed file is
                    // expected to be gone from the folder, so the next search finds the next one.
                    while (!string.IsNullOrWhiteSpace(strFound))
                    {
                        if (!string.IsNullOrWhiteSpace(installedFiles)) installedFiles += ",";
                        installedFiles = installedFiles + strFound;
                        var updateFilePath = Path.Combine(CompanyUtils.currentDirectory, strFound);
                        UpdateStatusBar("Installing update " + updateFilePath);
                        UpdateUtils.InstallUpdateFile(updateFilePath);
                        if (File.Exists(updateFilePath)) break; // not installed: it stays and would be found again
                        // The name is lowercased once and compared to the two Feature Recognition
                        // file names. A note is added only when the matching company feature flag
                        // is set.
                        var lowerFound = Path.GetFileName(strFound)?.ToLower() ?? "";
                        if (string.Compare(lowerFound, "procam.pgm", ignoreCase: true) == 0)
                        {
                            if (CompanyUtils.CompanyData.AFR2d)
                            {
                                strWarning = strWarning + Environment.NewLine + "The ProCAM Feature Recognition client setup program has been updated, you must use Setup, Install Feature Recognition Client on each computer that uses this feature.";
                                isProCamClientUpdated = true;
                            }
                        }
                        else if ((string.Compare(lowerFound, "camworks32.pgm", ignoreCase: true) == 0 || string.Compare(lowerFound, "camworks64.pgm", ignoreCase: true) == 0) && CompanyUtils.CompanyData.AFR3d)
                        {
                            strWarning = strWarning + Environment.NewLine + "The CAMWorks Feature Recognition client setup program has been updated, you must use Setup, Install Feature Recognition Client on each computer that uses this feature. This feature requires SolidWorks to be installed.";
                            isCamWorksClientUpdated = true;
                        }
                        strFound = FileUtils.FindFirstFile(CompanyUtils.currentDirectory, "*.PGM");
                        Application.DoEvents();
                    }

                    // The lockout is cleared and the form restored once the loop ends, whether it
                    // finished or stopped at a file that stayed in place.
                    UnlockSystem();
                    FormNormal(this);
                    if (!string.IsNullOrWhiteSpace(installedFiles))
                    {
                        UpdateStatusBar("Registering update...");
                        // Registered only when at least one file went through the loop.
                        updateUtils.RegisterUpdate(installedFiles);
                    }
                    ClearStatusBar();
                    Cursor.Current = Cursors.Default;
                    if (!string.IsNullOrWhiteSpace(strWarning))
                    {
                        // The heading is added in front of the collected notes, so the text starts
                        // "Live Update Notes" followed by one line per note.
                        strWarning = "Live Update Notes" + strWarning;
                        // When a Feature Recognition client setup was updated, the notes become a
                        // Yes/No question; otherwise they are shown as plain information.
                        if (isProCamClientUpdated | isCamWorksClientUpdated)
                        {
                            strWarning = strWarning + Environment.NewLine + Environment.NewLine;
                            strWarning = strWarning + "To install the Feature Recognition client on this computer, Click Yes to open the FeatureRecognition client folder. Then right click and Run as Administrator (or Open) the setup program.";
                            if (isProCamClientUpdated)
                                strWarning = strWarning + Environment.NewLine + "For Laser, Plasma, OxyFuel, Waterjet, and Turret Punch estimating install ProCAM.";
                            if (isCamWorksClientUpdated)
                                strWarning = strWarning + Environment.NewLine + "For CNC Lathe and CNC Mill estimating install CAMWorks. This feature requires SolidWorks to be installed on your computer.";
                            strWarning = strWarning + Environment.NewLine + "Do you want to install the Feature Recognition client on this computer?";
                            if (MessageBox.Show(strWarning, "", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                // Starts the Windows explorer with "/e,/root,<folder>" so it opens
                                // rooted at the FeatureRecognition folder under the program
                                // directory.
                                var explorer = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\explorer.exe";
                                var command = "/e,/root," + Path.Combine(CompanyUtils.currentDirectory, "FeatureRecognition");
                                ShellCall(explorer, command);
                                // Clearing RestartFlag skips the client-start prompt in
                                // FormClosing, because the user chose to run the setup instead.
                                RestartFlag = false;
                            }
                        }
                        else
                        {
                            MessageBox.Show(strWarning);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            // Any exception shows one generic message and clears the lockout. Cancel is not set,
            // so the form still closes.
            MessageBox.Show("Failed to Install Updates.");
            UnlockSystem();
        }
    }

    /// <summary>
    /// Lock out client updates
    /// </summary>
    /// <param name="LockoutReason"></param>
    private void LockSystem(string LockoutReason = "")
    {
        // An empty reason is replaced by a timestamped default, so the "system lockout" value is
        // never written empty by this method.
        if (string.IsNullOrEmpty(LockoutReason))
        {
            LockoutReason = "Update installation started " + DateTime.Now.ToString();
        }

        // The lockout is a single string in the INI "settings" section; a non-empty value means
        // locked.
        IniUtils.TrySetINIString(CompanyUtils.iniFilePath, "settings", "system lockout", LockoutReason);
    }
    /// <summary>
    /// Unlock client updates
    /// </summary>
    private void UnlockSystem()
    {
        // Unlocking writes an empty string, which also overwrites the reason text.
        IniUtils.TrySetINIString(CompanyUtils.iniFilePath, "settings", "system lockout", "");
    }

    /// <summary>
    /// Sets the toolstrip buttons visibility
    /// </summary>
    private void SetToolbar()
    {
        // Toolbar state comes only from the download flag and the update array. During a download
        // only Cancel shows; when idle, Download shows only while some update is still not
        // installed.
        if (downloadUtils.DownloadInProgressFlag)
        {
            DownloadButton.Visible = false;
            SpecialFileButton.Visible = false;
            LoginsButton.Visible = false;
            CancelDownloadButton.Visible = true;
        }
        else
        {
            DownloadButton.Visible = Array.Exists(updateUtils.AvailableUpdates, update => !update.Installed);
            SpecialFileButton.Visible = true;
            LoginsButton.Visible = true;
            CancelDownloadButton.Visible = false;
        }
    }

    /// <summary>
    /// Clears the staus bar
    /// </summary>
    private void ClearStatusBar()
    {
        // Status updates are skipped while the form is hidden, for example after Load hides it for
        // the client name.
        if (!Visible)
            return;

        StatusBar.Items[0].Text = "";
        // Pumps messages so the cleared text paints even while the UI thread is busy.
        Application.DoEvents();
    }

    /// <summary>
    /// Updates the status bar
    /// </summary>
    /// <param name="Status"></param>
    private void UpdateStatusBar(string Status)
    {
        try
        {
            // Same visibility guard as ClearStatusBar; the leading space pads the text away from
            // the sunken border.
            if (!Visible)
            {
                return;
            }

            StatusBar.Items[0].Text = " " + Status;
            // DoEvents repaints at once, and also lets queued clicks run in the middle of the
            // caller's work.
            Application.DoEvents();
        }
        catch (Exception ex)
        {
        }
    }
    /// <summary>
    /// Counts the number of users logged into ME
    /// </summary>
    /// <returns></returns>
    private short CountUserLogins()
    {
        // Stays 0 if anything below throws, so a missing or unreadable database counts as no
        // logged-in users.
        short count = 0;
        try
        {
            string OleDbConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(CompanyUtils.currentDirectory, "login.mdb") + ";Persist Security Info=True;";
            using var Conn = new System.Data.OleDb.OleDbConnection(OleDbConnectionString);
            System.Data.OleDb.OleDbCommand cmd;
            Conn.Open();
            // First removes rows with an empty or null user code or GUID, or no last-update time,
            // so broken rows are not counted.
            cmd = new System.Data.OleDb.OleDbCommand("delete from LOGINTABLE where [USERCODE] is null or [USERCODE]='' or [GUID] is null or [GUID]='' or LASTUPDATE is null", Conn);
            cmd.ExecuteNonQuery();
            // delete dead users
            cmd = new System.Data.OleDb.OleDbCommand("delete from LOGINTABLE where LASTUPDATE<=?", Conn);
            // The OLE DB provider binds "?" placeholders by position, so this single parameter
            // fills the only "?" in the query.
            cmd.Parameters.Add("@LASTUPDATE", System.Data.OleDb.OleDbType.Date).Value = DateTime.Now.Subtract(TimeSpan.FromHours(25d));
            cmd.ExecuteNonQuery();
            // count the rest
            cmd = new System.Data.OleDb.OleDbCommand("select count(*) as RecordCount from LOGINTABLE", Conn);
            var myData = new System.Data.OleDb.OleDbDataAdapter(cmd);
            var ds = new System.Data.DataSet();
            myData.Fill(ds, "logins");
            // The single count row is read back through a DataSet and parsed as a short.
            count = short.Parse(ds.Tables["logins"].Rows[0]["RecordCount"].ToString());
            Conn.Close();
        }
        catch (Exception ex)
        {
        }

        // The count, 0 on failure, is stored in the INI file on every call.
        IniUtils.TrySetINIValue(CompanyUtils.iniFilePath, "settings", "login user count", count);
        return count;
    }

    /// <summary>
    /// Puts the calling form into waiting mode
    /// </summary>
    /// <param name="CallingForm"></param>
    private void FormWait(Form CallingForm)
    {
        // Disables the form and shows the wait cursor; FormNormal reverses both and brings the
        // form to the front.
        CallingForm.Enabled = false;
        Cursor.Current = Cursors.WaitCursor;
    }
    /// <summary>
    /// Puts the calling form into normal mode
    /// </summary>
    /// <param name="CallingForm"></param>
    private void FormNormal(Form CallingForm)
    {
        CallingForm.Enabled = true;
        Cursor.Current = Cursors.Default;
        CallingForm.Activate();
    }
    /// <summary>
    /// Handles the KeyDown event of the LiveUpdateForm control.
    /// </summary>
    /// <param name="eventSender">The event sender.</param>
    /// <param name="eventArgs">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
    private void LiveUpdateForm_KeyDown(System.Object eventSender, KeyEventArgs eventArgs)
    {
    }
    /// <summary>
    /// Logs status information
    /// </summary>
    /// <param name="Status"></param>
    private void LogStatus(string Status)
    {
        // Without a program folder there is nowhere to log, so the call does nothing.
        if (string.IsNullOrEmpty(CompanyUtils.currentDirectory))
        {
            return;
        }

        // An empty status deletes update.log. Any other text is appended as is, with no line break
        // added.
        if (string.IsNullOrEmpty(Status))
        {
            var updateLogPath = Path.Combine(CompanyUtils.currentDirectory, "update.log");
            FileUtils.DeleteFile(updateLogPath);
        }
        else
        {
            File.AppendAllText(Path.Combine(CompanyUtils.currentDirectory, "update.log"), Status);
        }
    }
    /// <summary>
    /// Determines whether [is file locked] [the specified file path].
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <returns>
    ///   <c>true</c> if [is file locked] [the specified file path]; otherwise, <c>false</c>. <c>true</c> if [is file locked] [the specified file path]; otherwise, <c>false</c>.
    /// </returns>
    public bool IsFileLocked(string filePath)
    {
        try
        {
            // File.Open with only a mode asks for read/write access and no sharing, so any other
            // open handle on the file makes it fail.
            using (File.Open(filePath, FileMode.Open)) { }
        }
        catch (IOException e)
        {
            // Keeps the low 16 bits of the HRESULT, which hold the Win32 error code: 32 is a
            // sharing violation and 33 a lock violation. For example, 0x80070020 masked gives
            // 0x20, which is 32, so the file counts as locked, while a missing file gives code 2
            // and returns false.
            var errorCode = System.Runtime.InteropServices.Marshal.GetHRForException(e) & ((1 << 16) - 1);
            return errorCode == 32 || errorCode == 33;
        }

        return false;
    }

    /// <summary>
    /// Views the logins.
    /// </summary>
    private void ViewLogins()
    {
        // The default message stays when the table has no rows.
        string msg = "No users are logged in.";
        try
        {
            string OleDbConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(CompanyUtils.currentDirectory, "login.mdb") + ";Persist Security Info=True;";
            using var Conn = new System.Data.OleDb.OleDbConnection(OleDbConnectionString);
            Conn.Open();
            // Rows are listed in order of their [DATE] column, one line per user with code, name,
            // email and phone.
            var cmd = new System.Data.OleDb.OleDbCommand("SELECT * FROM [LOGINTABLE] ORDER BY [DATE]", Conn);
            var myData = new System.Data.OleDb.OleDbDataAdapter(cmd);
            var ds = new System.Data.DataSet();
            myData.Fill(ds, "logins");
            if (ds.Tables["logins"].Rows.Count > 0)
            {
                msg = "The following users are logged in.";
                foreach (System.Data.DataRow row in ds.Tables["logins"].Rows)
                {
                    msg = msg + Environment.NewLine;
                    msg = msg + "Code: " + row["USERCODE"]?.ToString();
                    msg = msg + ", Name: " + row["USERNAME"]?.ToString();
                    msg = msg + ", Email: " + row["USEREMAIL"]?.ToString();
                    msg = msg + ", Phone: " + row["USERPHONE"]?.ToString();
                }
            }

            MessageBox.Show(msg);
        }
        catch (Exception ex)
        {
            // Every failure (missing file, provider or table) shows this same message.
            MessageBox.Show("Could not find login database.");
        }
    }

    /// <summary>
    /// Terminates the windows process
    /// </summary>
    /// <param name="EXEFile"></param>
    public void TerminateWindowsProcess(string EXEFile)
    {
        // The name is matched without its extension, as GetProcessesByName expects; for example
        // "microapi.exe" looks up processes named "microapi".
        Process[] processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(EXEFile));
        for (var idx = 0; idx < processes.Length; idx++)
        {
            var proc = processes[idx];
            // Waits up to 12 seconds per process and moves on whether or not it exited, so two
            // running instances can take up to 24 seconds.
            proc.WaitForExit(12000);
        }
    }
    /// <summary>
    /// Compares two text strings
    /// </summary>
    /// <param name="String1"></param>
    /// <param name="String2"></param>
    /// <returns></returns>
    private bool TextCompare(string String1, string String2)
    {
        // If either string is null or blank, the raw values are compared case-insensitively with
        // null treated as empty; otherwise both are lowercased and trimmed first. So " Abc "
        // equals "abc", but "  " does not equal "", because blank input is not trimmed.
        if (string.IsNullOrWhiteSpace(String1) | string.IsNullOrWhiteSpace(String2))
        {
            return string.Compare(String1 ?? "", String2 ?? "", ignoreCase: true) == 0;
        }
        else
        {
            return string.Compare(String1.ToLower().Trim(), String2.ToLower().Trim(), ignoreCase: true) == 0;
        }
    }
    /// <summary>
    /// Shells to a executable
    /// </summary>
    /// <param name="EXE"></param>
    /// <param name="CommandLine"></param>
    private void ShellCall(string EXE, string CommandLine = "")
    {
        // Arguments get a leading space when present, so ShellCall(explorer, "/e,...") passes "
        // /e,...". Process.Start runs the file without waiting for it.
        Process.Start(EXE, string.IsNullOrWhiteSpace(CommandLine) ? "" : " " + CommandLine);
    }

    /// <summary>
    /// Wraps the value in double quotes with no escaping of quotes inside it.
    /// </summary>
    private string DoubleQuoted(string X)
    {
        return "\"" + X + "\"";
    }

    /// <summary>
    /// Wraps the value in single quotes, again with no escaping.
    /// </summary>
    private string Quoted(string X)
    {
        return "'" + X + "'";
    }

    /// <summary>
    /// Holds only the command-line run flag, set once in the constructor.
    /// </summary>
    private struct SystemDataType
    {
        public bool VBRunFlag;
    }

    /// <summary>
    /// Reads the version of the running executable at strFilePath; Load appends it to the title
    /// when the run is not from the command line.
    /// </summary>
    private string GetProgramVersion()
    {
        return updateUtils.GetFileVersion(strFilePath);
    }
}
