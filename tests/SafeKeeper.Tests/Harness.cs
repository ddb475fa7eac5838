using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SafeKeeper;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a test as the program runs: in an application domain of its own (its own SKData, settings
/// and forms), on a UI thread, with the stand-in reader whose card is a file of the test's own.
/// </summary>
public class App : MarshalByRefObject
{
    /// <summary>
    /// One card file for every test; tests run one at a time, so two of them never use it at once.
    /// </summary>
    public static readonly string CardFile = Path.Combine(Path.GetTempPath(), "safekeeper-tests.sk");

    /// <summary>
    /// Where the file dialogs open, empty at each test: Mono's file dialog can hang making thumbnails of images.
    /// </summary>
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "safekeeper-tests");

    /// <summary>
    /// Runs the body in a new domain and fails the calling test with the exception text when the
    /// body threw or hung.
    /// </summary>
    public static void Run(Action body)
    {
        // The new domain reads the same configuration as this one, so settings load from the same
        // place.
        AppDomain domain = AppDomain.CreateDomain("test", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            // A proxy: Execute and everything it touches run in the new domain, so SKData,
            // settings and forms start fresh for each test.
            App app = (App)domain.CreateInstanceAndUnwrap(typeof(App).Assembly.FullName, typeof(App).FullName);
            string error = app.Execute(body);
            // The exception text becomes the assertion message.
            Assert.True(error == null, error);
        }
        finally
        {
            // Unloaded even when the test failed, so no form or static value reaches the next
            // test.
            AppDomain.Unload(domain);
        }
    }

    /// <summary>
    /// Returns null when the body ends without error, otherwise the exception text or a timeout
    /// message.
    /// </summary>
    public string Execute(Action body)
    {
        string error = null;
        Thread ui = new Thread(() =>
        {
            try
            {
                Environment.SetEnvironmentVariable("SAFEKEEPER_CARD", CardFile);
                // Both the card and its taken-out copy are removed, so the first Insert makes an
                // empty card.
                File.Delete(CardFile);
                File.Delete(CardFile + ".out");
                // Every setting goes back to its declared default, converted from its invariant
                // text, so values saved by an earlier test do not carry over.
                foreach (SettingsProperty setting in AppSettings.Default.Properties)
                    AppSettings.Default[setting.Name] = TypeDescriptor.GetConverter(setting.PropertyType).ConvertFromInvariantString((string)setting.DefaultValue);
                if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
                // LastPath makes the program's file dialogs open in this emptied folder.
                AppSettings.Default.LastPath = Directory.CreateDirectory(Folder).FullName;
                body();
            }
            catch (Exception x)
            {
                // Caught here because an exception left unhandled on this thread would end the
                // process rather than fail the test.
                error = x.ToString();
            }
        });
        // Forms, file dialogs and drag and drop need a single-threaded apartment.
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        // A test stuck on an unanswered dialog reports a timeout instead of blocking the run.
        return ui.Join(TimeSpan.FromMinutes(1)) ? error : "the test did not end in a minute";
    }

    /// <summary>
    /// Pump the UI until the condition holds.
    /// </summary>
    public static void WaitFor(Func<bool> condition, string what)
    {
        // The timeout message lists the dialogs answered so far, which shows where the test
        // stopped.
        DateTime end = DateTime.Now.AddSeconds(20);
        while (!condition())
        {
            if (DateTime.Now > end) throw new TimeoutException(what + "; dialogs seen: " + string.Join(" | ", Dialogs.Seen));
            // DoEvents runs this thread's messages and timers; without it neither the program nor
            // the Dialogs timer moves while the test waits.
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Start the main window as Program.Main does; the EULA is accepted, then the PIN given when a card is in.
    /// </summary>
    public static FormMain Start(params Action<Form>[] answers)
    {
        // Answers go in the order the dialogs open: the EULA first, then the caller's.
        Dialogs.Answer(Dialogs.Click("Accept"));
        Dialogs.Answer(answers);
        FormMain main = new FormMain();
        main.AllowVisible = true;
        main.Show();
        // The window is ready once every queued answer has been handed out and the status bar
        // shows some text.
        WaitFor(() => Dialogs.Done && Status(main, "toolStripStatusAction") != "", "main window started");
        return main;
    }

    /// <summary>
    /// The program started with a new card in the reader, opened with its PIN.
    /// </summary>
    public static FormMain StartWithCard()
    {
        // The card goes in before the window starts, so the PIN dialog is among the first ones it
        // opens.
        TestCard.Insert();
        FormMain main = App.Start(Dialogs.Pin("1234"));
        // The books button becoming enabled is the sign that the card was read.
        App.WaitFor(() => App.Control<Button>(main, "button_books").Enabled, "card read");
        return main;
    }

    /// <summary>
    /// The card taken out and put back, opened with its PIN.
    /// </summary>
    public static void Reinsert(FormMain main, string pin)
    {
        TestCard.Remove();
        // The removal must be seen before the PIN is queued, so the answer goes to the dialog of
        // the new insertion.
        WaitFor(() => !Control<Button>(main, "button_books").Enabled, "card removed");
        Dialogs.Answer(Dialogs.Pin(pin));
        TestCard.Insert();
        WaitFor(() => Control<Button>(main, "button_books").Enabled, "card read again");
    }

    public static void AddRecord(FormMain main, string name)
    {
        // Queued before the click, because Click returns only after the modal record dialog
        // closes.
        Dialogs.Answer(Dialogs.Fill("tbName", name, "tbUser", "ana", "tbPassword", "pw"));
        Click(main, "button_addfile");
    }

    public static void Click(Form form, string button)
    {
        Control<Button>(form, button).PerformClick();
    }

    /// <summary>
    /// Select items of the card's list with the mouse; its release is what enables the delete button.
    /// </summary>
    public static void Select(FormMain main, params int[] indexes)
    {
        ListView list = Control<ListView>(main, "listView_card");
        foreach (int index in indexes) list.Items[index].Selected = true;
        Raise(main, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
    }

    /// <summary>
    /// Activate the first item of the card's list, as a double click does.
    /// </summary>
    public static void Activate(FormMain main)
    {
        Select(main, 0);
        Raise(main, "OnItemActivate", EventArgs.Empty);
    }

    /// <summary>
    /// Raise an event of the card's list as the mouse raises it.
    /// </summary>
    public static void Raise(FormMain main, string method, EventArgs e)
    {
        ListView list = Control<ListView>(main, "listView_card");
        // The handlers are protected, so they are reached by reflection and looked up by the
        // runtime type of e.
        list.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(list, new object[] { e });
    }

    public static T Control<T>(Form form, string name) where T : Control
    {
        // Searches nested controls too; Single throws when the name is missing or repeated, so a
        // renamed control fails the test at once.
        return (T)form.Controls.Find(name, true).Single();
    }

    public static string Status(FormMain main, string label)
    {
        return Control<StatusStrip>(main, "statusStripMain").Items[label].Text;
    }

    public static object Call(object target, string method, params object[] arguments)
    {
        // No parameter types are given, so an overloaded name throws.
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, arguments);
    }

    public static string[] Items(FormMain main)
    {
        return Control<ListView>(main, "listView_card").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
    }

    public static string View(FormMain main)
    {
        return Control<Label>(main, "label_view").Text;
    }
}

/// <summary>
/// The stand-in card: present while its file exists.
/// </summary>
public static class TestCard
{
    /// <summary>
    /// A removed card is renamed, not deleted, so its data comes back on Insert.
    /// </summary>
    private static readonly string Out = App.CardFile + ".out";

    public static void Insert()
    {
        // Brings back a removed card with its data, or makes a new empty one.
        if (File.Exists(Out)) File.Move(Out, App.CardFile);
        else File.WriteAllBytes(App.CardFile, new byte[0]);
    }

    public static void Remove()
    {
        File.Move(App.CardFile, Out);
    }
}

/// <summary>
/// Answers the modal dialogs the program opens, in order, from a timer of the UI thread.
/// </summary>
public static class Dialogs
{
    private static readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
    private static System.Windows.Forms.Timer timer;
    private static Form last;

    /// <summary>
    /// Caption and text of every dialog answered.
    /// </summary>
    public static readonly List<string> Seen = new List<string>();

    public static bool Done
    {
        // True once every answer has been handed out; the dialog it went to may still be open.
        get { return answers.Count == 0; }
    }

    public static void Answer(params Action<Form>[] steps)
    {
        foreach (Action<Form> step in steps) answers.Enqueue(step);
        // The first call creates the timer on the UI thread, and it ticks only while that thread
        // pumps messages.
        if (timer == null)
        {
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += OnTick;
        }
        timer.Start();
    }

    /// <summary>
    /// The top dialog gets the next answer, outside the tick: the answer may open another dialog.
    /// A dialog is answered again only after another one was.
    /// </summary>
    private static void OnTick(object sender, EventArgs e)
    {
        // OpenForms lists forms in the order they opened, so the last visible modal form is the
        // top dialog.
        Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
        if (answers.Count == 0 || dialog == null || dialog == last) return;
        last = dialog;
        // Message boxes are logged with msgbox_text; other dialogs are logged by their name.
        FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
        Seen.Add(dialog.Text + ": " + (text != null ? text.GetValue(dialog) : dialog.Name));
        Action<Form> answer = answers.Dequeue();
        dialog.BeginInvoke(new MethodInvoker(() => answer(dialog)));
    }

    public static Action<Form> Click(string button)
    {
        // Matches a control with that name, or a direct child button with that caption; with no
        // match, First throws.
        return dialog => dialog.Controls.Find(button, true).Concat(dialog.Controls.OfType<Button>().Where(b => b.Text == button)).OfType<Button>().First().PerformClick();
    }

    /// <summary>
    /// Fill text boxes by name, then accept.
    /// </summary>
    public static Action<Form> Fill(params string[] namesAndTexts)
    {
        return dialog =>
        {
            // Arguments come in pairs of name and text; an odd count throws on the last name.
            for (int i = 0; i < namesAndTexts.Length; i += 2)
                App.Control<TextBox>(dialog, namesAndTexts[i]).Text = namesAndTexts[i + 1];
            App.Control<Button>(dialog, "btAccept").PerformClick();
        };
    }

    public static Action<Form> Pin(string code)
    {
        // PIN, PUK and export password dialogs all take their code in tbPin.
        return Fill("tbPin", code);
    }

    /// <summary>
    /// Choose a file in a file dialog.
    /// </summary>
    public static Action<Form> File(string path)
    {
        return dialog =>
        {
            // The editable combo box is the file name box; the Save or Open button accepts it.
            dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            dialog.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
        };
    }
}
