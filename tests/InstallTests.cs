namespace bankvault_installer.Tests
{
  using System;
  using System.IO;
  using System.Windows.Forms;
  using Xunit;

  /// <summary>
  /// The install data downloaded and checked, then written to the stick.
  /// </summary>
  [Collection("installer")]
  public class InstallTests
  {
    /// <summary>
    /// The download server.
    /// </summary>
    private readonly Server server;

    /// <summary>
    /// Initializes a new instance of the <see cref="InstallTests"/> class with one stick listed.
    /// </summary>
    /// <param name="server">The download server.</param>
    public InstallTests(Server server)
    {
      this.server = server;
      this.Stick = Path.Combine(server.Folder, "stick");
      // A non-USB disk is listed first so only the USB one should be offered. The stick's "drive"
      // is a plain file path, so an install writes to that file.
      Installer.WriteTable("0|IDE|WDC Disk|C:", "1|USB|SanDisk Cruzer|" + this.Stick);
      // The cached image lives in the shared temp folder, so each test starts with no download
      // cached.
      File.Delete(Installer.CachedImage);
    }

    /// <summary>
    /// Gets the file that stands for the stick.
    /// </summary>
    private string Stick { get; }

    /// <summary>
    /// With no cached image, a download accepted fetches and checks it.
    /// </summary>
    [Fact]
    public void DownloadsMissingImage()
    {
      var form = new MainForm();
      var progressBar = (ProgressBar)form.Controls["progressBarDownload"];
      var texts = Installer.ClickInstall(form, "Yes", "No", "OK");
      // The served image is 3000 bytes and the prompt says 2 KB: 3000 / 1024 = 2.9, shown as the
      // whole kilobytes.
      Assert.Equal("Download BankVault install data? 2 KB of data required to download.", texts[0]);
      // Answers in turn: Yes to the download, No to the next prompt, OK to the cancel notice.
      Assert.Equal("Install cancelled", texts[2]);
      // The bar ends full once the whole image is fetched.
      Assert.Equal(100, progressBar.Value);
      Assert.Equal(this.server.Image, File.ReadAllBytes(Installer.CachedImage));
    }

    /// <summary>
    /// A refused download, one that does not match the published sum, or a sum or image the server
    /// can't give, stops the install and gives the controls back.
    /// </summary>
    [Fact]
    public void DownloadRefusedOrWrong()
    {
      var texts = Installer.ClickInstall(new MainForm(), "No", "OK");
      Assert.Equal("Cannot continue until BankVault install data has been download", texts[1]);

      // A sum of 32 zeros that the random image does not match.
      File.WriteAllText(Path.Combine(this.server.Folder, "wrong.md5sum"), new string('0', 32));
      foreach (var (name, file) in new[] { ("BANKVAULT_MD5SUM_URL", "wrong.md5sum"), ("BANKVAULT_MD5SUM_URL", "missing.md5sum"), ("BANKVAULT_ISO_URL", "missing.img") })
      {
        var served = Environment.GetEnvironmentVariable(name);
        Environment.SetEnvironmentVariable(name, this.server.Url + file);
        try
        {
          // Deleted on every pass, so each case downloads again instead of using the cache.
          File.Delete(Installer.CachedImage);
          var form = new MainForm();
          var button = form.Controls["buttonInstall"];
          texts = Installer.ClickInstall(form, "Yes", "OK");
          Assert.Equal("Download failed", texts[1]);
          Assert.True(button.Enabled);
        }
        finally
        {
          // Restored in finally so a failed assertion doesn't leave later cases and tests pointed
          // at a bad URL.
          Environment.SetEnvironmentVariable(name, served);
        }
      }
    }

    /// <summary>
    /// With a valid cached image, the install writes it to the stick and resets the form; the temp
    /// folder's path holds a space (test.runsettings).
    /// </summary>
    [Fact]
    public void WritesImageToStick()
    {
      File.WriteAllBytes(Installer.CachedImage, this.server.Image);
      var form = new MainForm();
      var label = form.Controls["labelMessage"];
      var button = form.Controls["buttonInstall"];
      var texts = Installer.ClickInstall(form, "Yes", "OK");
      Assert.Equal(new[] { "Proceeed with install? This process can take up to a few minutes.", "Install completed" }, texts);
      Assert.Equal(this.server.Image, File.ReadAllBytes(this.Stick));
      // The dd.exe copied to the temp folder must be gone after the install.
      Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "dd.exe")));
      Assert.Equal("Please select a USB stick and click install to continue", label.Text);
      Assert.Equal("Install", button.Text);
      Assert.True(button.Enabled);
    }

    /// <summary>
    /// No stick chosen, a stick gone from the device table, or one that can't be written, is told.
    /// </summary>
    [Fact]
    public void InstallErrors()
    {
      var form = new MainForm();
      var combo = (ComboBox)form.Controls["comboBoxUSB"];
      // Typed text with no selected item must not count as a chosen stick.
      combo.SelectedIndex = -1;
      combo.Text = "E:";
      Assert.Equal(new[] { "Please select a USB stick from the drop down list" }, Installer.ClickInstall(form, "OK"));

      File.WriteAllBytes(Installer.CachedImage, this.server.Image);
      form = new MainForm();
      // The table is emptied after the form listed the stick, so the stick has vanished by the
      // time Install is clicked.
      Installer.WriteTable();
      Assert.Equal("Could not determine USB Disk ID from device", Installer.ClickInstall(form, "Yes", "OK")[1]);

      // The drive path sits under a folder that doesn't exist, so writing the image fails.
      Installer.WriteTable("1|USB|SanDisk Cruzer|" + Path.Combine(this.server.Folder, "none", "stick"));
      Assert.Equal("Installation failed due to error", Installer.ClickInstall(new MainForm(), "Yes", "OK", "OK")[2]);
    }
  }
}
