namespace bankvault_installer.Tests
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Net;
  using System.Net.Sockets;
  using System.Reflection;
  using System.Threading;
  using System.Windows.Forms;
  using Xunit;

  /// <summary>
  /// The tests share the device table, the settings and the cached image, so they run one at a time
  /// beside one download server; this holds what they do as a user would.
  /// </summary>
  [CollectionDefinition("installer")]
  public class Installer : ICollectionFixture<Server>
  {
    /// <summary>
    /// The cached install image.
    /// </summary>
    public static readonly string CachedImage = Path.Combine(Path.GetTempPath(), "velririo.img");

    /// <summary>
    /// Writes the WMI device table and points WMI_DISKS at it.
    /// </summary>
    /// <param name="disks">One disk a line: index|interface|model|drive.</param>
    public static void WriteTable(params string[] disks)
    {
      // One fixed file, overwritten by every call.
      var table = Path.Combine(Path.GetTempPath(), "bankvault-disks.txt");
      File.WriteAllLines(table, disks);
      // The WMI stub rereads this file on every query, so a new table takes effect without a new
      // form.
      Environment.SetEnvironmentVariable("WMI_DISKS", table);
    }

    /// <summary>
    /// Shows the form, clicks Install and answers each dialog in turn, then closes the form.
    /// A dialog beyond the answers is told and closed; after a minute every form is closed.
    /// </summary>
    /// <param name="form">The form.</param>
    /// <param name="answers">The button to click on each dialog: Yes, No or OK.</param>
    /// <returns>The texts of the dialogs shown.</returns>
    public static List<string> ClickInstall(MainForm form, params string[] answers)
    {
      var texts = new List<string>();
      // Past the deadline every form is closed, so a stuck dialog can't hang the test run.
      var deadline = DateTime.Now.AddMinutes(1);
      // A Windows Forms timer ticks on the UI thread, and keeps ticking inside a message box's
      // modal loop, so it can read and click the dialogs.
      var timer = new System.Windows.Forms.Timer { Interval = 50 };
      timer.Tick += (sender, e) =>
      {
        // Relies on the message box being a form of type MessageBoxForm with a private msgbox_text
        // field, as in Mono's Windows Forms.
        var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
        if (DateTime.Now > deadline)
        {
          Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close());
        }
        else if (box != null)
        {
          texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
          var answer = texts.Count <= answers.Length ? answers[texts.Count - 1] : null;
          // OrderBy puts false first and is stable: the button whose text is the answer is
          // clicked; past the answers (null) none match and the first button is clicked.
          box.Controls.OfType<Button>().OrderBy(b => b.Text != answer).First().PerformClick();
        }
        else if (texts.Count >= answers.Length)
        {
          form.Close();
        }
      };
      form.Shown += (sender, e) =>
      {
        // The timer starts before the click, since the click may block in a modal dialog that only
        // the timer can answer.
        timer.Start();
        ((Button)form.Controls["buttonInstall"]).PerformClick();
      };
      Application.Run(form);
      // Stops the timer ticking into the next test's form.
      timer.Dispose();
      return texts;
    }
  }

  /// <summary>
  /// The download server stand-in, stubs/serve-install-data.sh, serving a made image on this machine.
  /// </summary>
  public sealed class Server : IDisposable
  {
    /// <summary>
    /// The running server.
    /// </summary>
    private readonly Process process;

    /// <summary>
    /// Initializes a new instance of the <see cref="Server"/> class and points the installer at it.
    /// </summary>
    public Server()
    {
      // A random folder, so runs don't share served files.
      this.Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
      this.Image = new byte[3000];
      new Random().NextBytes(this.Image);
      File.WriteAllBytes(Path.Combine(this.Folder, "velririo.img"), this.Image);
      // Binding port 0 makes the system pick a free port, which is released for the script to use.
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      var port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      this.process = Process.Start("sh", string.Format("\"{0}\" \"{1}\" {2}", Path.Combine(Stubs, "serve-install-data.sh"), this.Folder, port));
      this.Url = "http://127.0.0.1:" + port + "/";
      // Waits until the script has written the sum and accepts connections, so no test downloads
      // too early.
      while (!File.Exists(Path.Combine(this.Folder, "velririo.img.md5sum")) || !this.Listening(port))
      {
        Thread.Sleep(100);
      }

      Environment.SetEnvironmentVariable("BANKVAULT_ISO_URL", this.Url + "velririo.img");
      Environment.SetEnvironmentVariable("BANKVAULT_MD5SUM_URL", this.Url + "velririo.img.md5sum");
      // Stubs first on PATH, so commands there are found before same-named ones elsewhere.
      Environment.SetEnvironmentVariable("PATH", Stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
    }

    /// <summary>
    /// Gets the stubs folder.
    /// </summary>
    public static string Stubs => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs"));

    /// <summary>
    /// Gets the served folder.
    /// </summary>
    public string Folder { get; }

    /// <summary>
    /// Gets the served image.
    /// </summary>
    public byte[] Image { get; }

    /// <summary>
    /// Gets the server's address.
    /// </summary>
    public string Url { get; }

    /// <summary>
    /// Stops the server.
    /// </summary>
    public void Dispose()
    {
      this.process.Kill();
      Directory.Delete(this.Folder, true);
    }

    /// <summary>
    /// Tells whether the server takes connections.
    /// </summary>
    /// <param name="port">Its port.</param>
    /// <returns>True once it listens.</returns>
    private bool Listening(int port)
    {
      try
      {
        // A connection that opens means the server listens; a refused one throws SocketException.
        new TcpClient("127.0.0.1", port).Close();
        return true;
      }
      catch (SocketException)
      {
        return false;
      }
    }
  }
}
