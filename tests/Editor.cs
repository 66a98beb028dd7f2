// Test helper: opens the editor as the host does, on the stand-in player, and drives its controls
// and the dialogs it opens.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CMCCommon;
using Microsoft.Win32;
using NCommon;
using NSubtitles;
using Stubs;
using Subtitle;
using SubtitleForm;
using Xunit;

[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, DisableTestParallelization = true)]

class Editor : IDisposable
{
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
    public StandInPlayer Player = new StandInPlayer();
    public Client Client;
    public List<List<NCommon.IPlayerAnnotation>> Ready = new List<List<NCommon.IPlayerAnnotation>>();
    public bool Disposed;
    /// <summary>Whether the host hands what Apply gives on to the player, which enables the editor again.</summary>
    public bool Forward = true;

    /// <summary>Opens the editor on a player holding a_Annotations; Apply hands the rows to the player.</summary>
    public Editor(params NCommon.IPlayerAnnotation[] a_Annotations) : this("en", a_Annotations) { }

    public Editor(string a_Culture, params NCommon.IPlayerAnnotation[] a_Annotations)
    {
        Player.Annotations.AddRange(a_Annotations);
        Client = new Client(Player, new Point(30, 40), a_Culture);
        Client.m_eSubtitlesReady += delegate (List<NCommon.IPlayerAnnotation> a_List) { Ready.Add(a_List); if (Forward) Player.SetSubtitleAnnotations(a_List); };
        Client.m_eDisposed += delegate { Disposed = true; };
        Pump(100);
    }

    [DllImport("libX11.so.6")]
    static extern IntPtr XOpenDisplay(IntPtr a_Name);

    static bool s_Waited;

    /// <summary>
    /// Once a run, waits up to 10 s for the X display to take a connection, and keeps it open,
    /// before Windows Forms opens its own: Mono's Windows Forms fails for the whole run when its
    /// first try does.
    /// </summary>
    public static void WaitForDisplay()
    {
        if (s_Waited)
            return;
        s_Waited = true;
        for (int i = 0; i < 100 && XOpenDisplay(IntPtr.Zero) == IntPtr.Zero; i++)
            Thread.Sleep(100);
    }

    public static void ClearSettings()
    {
        Registry.CurrentUser.DeleteSubKeyTree(CMCCommonDefs.GetSharedComponentsRegistryRoot() + "\\SubtitleEditor", false);
    }

    public EditorView View { get { return Client.View; } }

    public T Get<T>(string a_Name) { return Get<T>(View, a_Name); }

    public static T Get<T>(object a_Object, string a_Name) { return (T)a_Object.GetType().GetField(a_Name, Private).GetValue(a_Object); }

    public void Click(string a_Button) { Get<Button>(a_Button).PerformClick(); Pump(); }

    public List<Annotation> Rows { get { return Get<ArrayList>("Annotations").Cast<Annotation>().ToList(); } }

    public Annotation Active { get { return Get<Annotation>("ActiveAnnotation"); } }

    public List<string> Texts { get { return Rows.Select(a => a.Text).ToList(); } }

    /// <summary>A key on a control, through its own key event: KeyDown, then KeyPress for Enter, then KeyUp.</summary>
    public static void Key(Control a_Control, Keys a_Key)
    {
        Raise(a_Control, "OnKeyDown", new KeyEventArgs(a_Key));
        if ((a_Key & Keys.KeyCode) == Keys.Return)
            Raise(a_Control, "OnKeyPress", new KeyPressEventArgs('\r'));
        Raise(a_Control, "OnKeyUp", new KeyEventArgs(a_Key));
        Pump();
    }

    /// <summary>
    /// A key as the window system delivers it: WM_KEYDOWN and WM_KEYUP through the control's
    /// WndProc, so the control also carries the key out itself unless it was marked handled.
    /// </summary>
    public static void KeyMessage(Control a_Control, Keys a_Key)
    {
        MethodInfo wndProc = a_Control.GetType().GetMethod("WndProc", Private);
        foreach (int message in new[] { 0x100, 0x101 })
            wndProc.Invoke(a_Control, new object[] { Message.Create(a_Control.Handle, message, (IntPtr)a_Key, IntPtr.Zero) });
        Pump();
    }

    public static void Raise(Control a_Control, string a_Method, EventArgs a_Args)
    {
        typeof(Control).GetMethod(a_Method, Private).Invoke(a_Control, new object[] { a_Args });
    }

    public static void Pump(int a_Milliseconds = 20)
    {
        DateTime end = DateTime.Now.AddMilliseconds(a_Milliseconds);
        do { Application.DoEvents(); Thread.Sleep(5); } while (DateTime.Now < end);
    }

    /// <summary>Answers the next modal dialog as a user would, once a_Answer finds what it needs there.</summary>
    public static void Answer(Func<Form, bool> a_Answer)
    {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 50;
        int ticks = 0;
        timer.Tick += delegate
        {
            timer.Stop();
            Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if ((dialog != null && a_Answer(dialog)) || ++ticks == 100)
                timer.Dispose();
            else
                timer.Start();
        };
        timer.Start();
    }

    static bool Press(Form a_Dialog, params string[] a_Texts)
    {
        Button button = Controls(a_Dialog).OfType<Button>().FirstOrDefault(b => a_Texts.Contains(b.Text));
        if (button != null)
            button.PerformClick();
        return button != null;
    }

    public static void AnswerButton(string a_Text)
    {
        Answer(f => Press(f, a_Text));
    }

    /// <summary>Picks the file type of a_Path, types a_Path as the file name and presses Open or Save.</summary>
    public static void AnswerFile(string a_Path)
    {
        Answer(f =>
        {
            ComboBox name = Controls(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            ComboBox type = Controls(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDownList);
            if (name == null || type == null)
                return false;
            string extension = Path.GetExtension(a_Path).ToUpperInvariant();
            type.SelectedIndex = type.Items.Cast<object>().ToList().FindIndex(t => t.ToString().Contains(extension));
            name.Text = a_Path;
            return Press(f, "Open", "Save");
        });
    }

    /// <summary>Picks a_Size in the size list of the font dialog and presses OK.</summary>
    public static void AnswerFontSize(string a_Size)
    {
        Answer(f =>
        {
            ListBox sizes = Controls(f).OfType<ListBox>().FirstOrDefault();
            if (sizes == null)
                return false;
            sizes.SelectedItem = a_Size;
            return Press(f, "OK");
        });
    }

    public static IEnumerable<Control> Controls(Control a_Parent)
    {
        foreach (Control c in a_Parent.Controls)
        {
            yield return c;
            foreach (Control child in Controls(c))
                yield return child;
        }
    }

    public void Dispose()
    {
        if (!Disposed)
            Client.Close(true);
        Pump();
    }
}

/// <summary>Each test starts with no stored settings and a folder of its own for its files.</summary>
public abstract class EditorTests : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    protected EditorTests()
    {
        Editor.WaitForDisplay();
        Directory.CreateDirectory(Folder);
        // Mono's file dialogs start on the desktop when no folder is stored, and refuse to open
        // while it is missing.
        Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
        Editor.ClearSettings();
    }

    public void Dispose()
    {
        Editor.ClearSettings();
        Directory.Delete(Folder, true);
    }

    protected string File(string a_Name, string a_Text)
    {
        string path = Path.Combine(Folder, a_Name);
        System.IO.File.WriteAllText(path, a_Text);
        return path;
    }

    protected string ImageFile(string a_Name)
    {
        string path = Path.Combine(Folder, a_Name);
        new Bitmap(4, 4).Save(path, ImageFormat.Png);
        return path;
    }

    protected static string Rtf(string a_Text)
    {
        return @"{\rtf1\ansi " + a_Text + "}";
    }

    /// <summary>The text of an RTF; Mono's RichTextBox gives a final paragraph mark as a line break.</summary>
    protected static string Plain(string a_Rtf)
    {
        return new RichTextBox { Rtf = a_Rtf }.Text.TrimEnd('\n');
    }

    protected static IPlayerAnnotation Subtitles(params object[] a_BeginEndText)
    {
        CPlayerAnnotation anno = new CPlayerAnnotation { iType = TAnnotationType.ESubtitles, iSubtitles = new CSubtitles() };
        for (int i = 0; i < a_BeginEndText.Length; i += 3)
            anno.iSubtitles.Add((long)a_BeginEndText[i], (long)a_BeginEndText[i + 1], Rtf((string)a_BeginEndText[i + 2]));
        return anno;
    }

    protected static IPlayerAnnotation Image(string a_File, long a_Start, long a_Period)
    {
        return new CPlayerAnnotation { iType = TAnnotationType.EImage, iFilename = a_File, iStartPos = a_Start, iPeriod = a_Period };
    }

    /// <summary>A time box's value: its Text leaves out the prompt zeros, as TimeStringToLong expects.</summary>
    protected static long Time(MaskedTextBox a_Box)
    {
        return SubtitleForm.EditorView.TimeStringToLong(a_Box.Text);
    }

}
