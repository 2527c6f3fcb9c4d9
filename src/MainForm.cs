/*
 * Lists the letters of USB-attached volumes, downloads a disk image into the temp folder when its
 * MD5 does not match a checksum fetched over HTTP, and writes the image to the chosen stick.
 * findUSB fills the combo box and enables or disables the install button. It runs once at
 * construction and again from WndProc whenever a volume arrives or is removed. A click on Install
 * runs needDownload and verifyIso, then optionally downloadISO, whose progress callbacks are
 * posted to the UI thread. It then runs GetDiskID to turn the drive letter into a disk index,
 * RunDiskpart to wipe that disk, and finally an embedded dd executable through RunProcessAsync.
 * The combo box and button are disabled while downloading and installing, and re-enabled
 * afterwards.
 */
namespace bankvault_installer
{
  using System;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Drawing;
  using System.IO;
  using System.Net;
  using System.Resources;
  using System.Runtime.InteropServices;
  using System.Security.Cryptography;
  using System.Text;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows.Forms;
  using System.Collections.Concurrent;
  using System.Management;

  /// <summary>
  /// BankVault Installer.
  /// </summary>
  public class MainForm : Form
  {
    /// <summary>
    /// WM_DEVICECHANGE.
    /// </summary>
    private const int WM_DEVICECHANGE = 0x0219;

    /// <summary>
    /// DBT_DEVICEARRIVAL.
    /// </summary>
    private const int DBT_DEVICEARRIVAL = 0x8000;

    /// <summary>
    /// DBT_DEVICEREMOVALCOMPLETE.
    /// </summary>
    private const int DBT_DEVICEREMOVALCOMPLETE = 0x8004;

    /// <summary>
    /// DBT_DEVTYPVOLUME.
    /// </summary>
    private const int DBT_DEVTYPVOLUME = 0x00000002;

    /// <summary>
    /// iso URL.
    /// </summary>
    private static string isoURL => Environment.GetEnvironmentVariable("BANKVAULT_ISO_URL") ?? "https://www.vendor.example/downloads/velririo.img";

    /// <summary>
    /// md5sum URL.
    /// </summary>
    private static string md5sumURL => Environment.GetEnvironmentVariable("BANKVAULT_MD5SUM_URL") ?? "https://www.vendor.example/downloads/velririo.img.md5sum";

    /// <summary>
    /// Containing all components added on forms.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Install button.
    /// </summary>
    private System.Windows.Forms.Button buttonInstall;

    /// <summary>
    /// USB combobox.
    /// </summary>
    private System.Windows.Forms.ComboBox comboBoxUSB;

    /// <summary>
    /// Download progess bar.
    /// </summary>
    private System.Windows.Forms.ProgressBar progressBarDownload;

    /// <summary>
    /// Messages label.
    /// </summary>
    private System.Windows.Forms.Label labelMessage;

    /// <summary>
    /// For downloads.
    /// </summary>
    private System.Windows.Forms.Label labelDownloadStatus;

    /// <summary>
    /// Initializes a new instance of the <see cref="MainForm"/> class.
    /// </summary>
    public MainForm()
    {
      // InitializeComponent must run first, because findUSB writes to comboBoxUSB and
      // buttonInstall, which are null until it creates them.
      this.InitializeComponent();
      this.findUSB();
    }

    /// <summary>
    /// Gets the DiskID of a given drive letter.
    /// </summary>
    /// <param name="driveLetter">A drive letter string eg "E:".</param>
    /// <returns>Disk ID or -1 if not found.</returns>
    private static string GetDiskID(string driveLetter)
    {
      // Walks from each disk to its partitions and then to their logical disks through WMI
      // associations. The first partition whose logical disk matches driveLetter returns its
      // DiskIndex, which is the number that diskpart's "select disk" command takes.
      foreach (ManagementObject diskDrive in new ManagementObjectSearcher("select DeviceID, Signature from Win32_DiskDrive").Get())
      {
        foreach (ManagementObject partition in new ManagementObjectSearcher("associators of {Win32_DiskDrive.DeviceID='" + diskDrive["DeviceID"] + "'} where AssocClass = Win32_DiskDriveToDiskPartition").Get())
        {
          if (partition != null)
          {
            foreach (ManagementObject logical in new ManagementObjectSearcher("associators of {Win32_DiskPartition.DeviceID='" + partition["DeviceID"] + "'} where AssocClass = Win32_LogicalDiskToPartition").Get())
            {
              // This is an exact string comparison, so the letter must be in the "E:" form.
              // findUSB stores logical["Name"] in that form as Item.Drive.
              if (logical["DeviceId"].ToString() == driveLetter)
              {
                return partition["DiskIndex"].ToString();
              }
            }
          }
        }
      }

      // ButtonInstallClick checks for this string sentinel and stops before diskpart runs.
      return "-1";
    }

    /// <summary>
    /// Cleans up any resources being used.
    /// </summary>
    /// <param name="disposing">True if managed resources should be disposed.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Windows form override to trap device notifications.
    /// </summary>
    /// <param name="m">Windows API message.</param>
    protected override void WndProc(ref Message m)
    {
      // Only messages that carry a structure pointer are read, because some device-change
      // notifications have a zero LParam.
      if (m.Msg == WM_DEVICECHANGE && m.LParam != IntPtr.Zero)
      {
        // Only dbcv_devicetype is inspected afterwards. The type checks below restrict rescans to
        // volume arrival and removal events.
        var volume = (DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_VOLUME));

        // Arrival and removal both trigger a full rescan rather than an incremental update, so the
        // list always reflects the volumes present at the time of the scan.
        if (m.WParam.ToInt32() == DBT_DEVICEARRIVAL && volume.dbcv_devicetype == DBT_DEVTYPVOLUME)
        {
          this.findUSB();
        }

        if (m.WParam.ToInt32() == DBT_DEVICEREMOVALCOMPLETE && volume.dbcv_devicetype == DBT_DEVTYPVOLUME)
        {
          this.findUSB();
        }
      }

      // Every message, handled or not, still goes to the default processing.
      base.WndProc(ref m);
    }

    /// <summary>
    /// Finds USB sticks.
    /// </summary>
    public void findUSB()
    {
      // The controls are reset before scanning, so Install stays disabled unless the scan finds at
      // least one drive.
      this.comboBoxUSB.Items.Clear();
      this.comboBoxUSB.SelectedIndex = -1;
      this.comboBoxUSB.Enabled = false;
      this.buttonInstall.Enabled = false;

      // The background thread fills this queue; the UI thread reads it only after Join returns.
      var items = new ConcurrentQueue<Item>();
      // The WMI queries run on a separate thread, but Join blocks the UI thread until they finish,
      // so findUSB returns with the list complete. The loop sleeps 100 ms after each
      // ManagementException and retries until one pass finishes without throwing.
      var t = new Thread(() =>
      {
        var found = false;

        // Dont hard code, match disk drive to partition to logical disk along with model
        while (!found)
        {
          try
          {
            using (var searcher = new ManagementObjectSearcher("select * from Win32_DiskDrive where InterfaceType='USB'"))
            {
              foreach (ManagementObject diskDrive in searcher.Get())
              {
                foreach (ManagementObject partition in new ManagementObjectSearcher(
                  "ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + diskDrive["DeviceID"] + "'} " +
                  "WHERE AssocClass = Win32_DiskDriveToDiskPartition").Get())
                {
                  foreach (ManagementObject logical in new ManagementObjectSearcher(
                    "ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + partition["DeviceID"] + "'} " +
                    "WHERE AssocClass = Win32_LogicalDiskToPartition").Get())
                  {
                    // The display text joins the letter and the drive model, for example "E: "
                    // followed by the model, and the value kept is just "E:". The break lists only
                    // the first logical disk of each partition, but a stick with two lettered
                    // partitions still yields two entries.
                    items.Enqueue(new Item(logical["Name"] + " " + diskDrive["Model"], logical["Name"].ToString()));
                    break;
                  }
                }
              }

              // This is reached once the whole enumeration has completed, including when no USB
              // drive exists, which leaves the queue empty.
              found = true;
            }
          }
          catch (ManagementException)
          {
            Thread.Sleep(100);
          }
        }
      });

      t.Start();
      t.Join();

      // Items appear in the order they were enqueued, which is disk, then partition order.
      this.comboBoxUSB.Items.AddRange(items.ToArray());

      // An empty list leaves the combo box and button disabled; the next device-arrival message
      // retries.
      if (this.comboBoxUSB.Items.Count == 0)
      {
        this.labelMessage.Text = "Please insert a USB stick";
        this.buttonInstall.Enabled = false;
        this.comboBoxUSB.Text = string.Empty;
      }
      else
      {
        this.labelMessage.Text = "Please select a USB stick and click install to continue";
        this.comboBoxUSB.Enabled = true;
        this.buttonInstall.Enabled = true;
        // Preselecting index 0 means SelectedItem is non-null as soon as any drive exists.
        this.comboBoxUSB.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Determines if the iso exists and matches the published checksum.
    /// </summary>
    /// <param name="isoFile">Path to iso.</param>
    /// <returns>Boolean true if the iso is valid.</returns>
    private async Task<bool> verifyIso(string isoFile)
    {
      try
      {
        // A missing file returns false without touching the network.
        if (File.Exists(isoFile))
        {
          var client = new WebClient();
          // Trim removes surrounding whitespace such as a trailing newline. The whole remaining
          // text is compared, so the checksum file must hold only the hex digest.
          var sumExpected = (await client.DownloadStringTaskAsync(new Uri(md5sumURL))).Trim();

          using (var md = MD5.Create())
          {
            using (var stream = File.OpenRead(isoFile))
            {
              var sb = new StringBuilder();
              var hash = md.ComputeHash(stream);
              // Each of the 16 hash bytes becomes two lowercase hex digits, giving 32 characters,
              // so the published digest must be lowercase to match.
              for (var i = 0; i < hash.Length; i++)
              {
                sb.Append(hash[i].ToString("x2"));
              }

              return sb.ToString() == sumExpected;
            }
          }
        }

        return false;
      }
      catch (WebException)
      {
        // A failed checksum fetch counts as an invalid image, which sends ButtonInstallClick down
        // the download path.
        return false;
      }
    }

    /// <summary>
    /// Determines if iso needs to be downloaded.
    /// </summary>
    /// <param name="isoFile">Path to iso.</param>
    /// <returns>Boolean true if download required.</returns>
    private async Task<bool> needDownload(string isoFile)
    {
      try
      {
        // Returns true when the file is missing, when its hash differs from the published one, or
        // when the checksum cannot be fetched.
        return !await this.verifyIso(isoFile);
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// The handlers are attached before the transfer starts so that the progress bar receives
    /// updates. ButtonInstallClick decides success with verifyIso afterwards rather than with this
    /// return value.
    /// </summary>
    private async Task<bool> downloadISO(string isoFile)
    {
      try
      {
        var client = new WebClient();
        client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.client_DownloadProgressChanged);
        client.DownloadFileCompleted += new AsyncCompletedEventHandler(this.client_DownloadFileCompleted);
        await client.DownloadFileTaskAsync(new Uri(isoURL), isoFile);
        return true;
      }
      catch (WebException)
      {
        return false;
      }
    }

    /// <summary>
    /// Get the size of content from a url.
    /// </summary>
    /// <param name="url">URL.</param>
    /// <returns>Integer of content length.</returns>
    private async Task<int> getContentSize(string url)
    {
      try
      {
        var webRequest = WebRequest.Create(url);
        // A HEAD request fetches only the headers, so the size is known without downloading the
        // body.
        webRequest.Method = "HEAD";

        var webResponse = await webRequest.GetResponseAsync();
        var output = 0;
        // A missing or non-numeric Content-Length leaves output at 0. So does a length above
        // int.MaxValue (about 2 GB), because it fails to parse.
        int.TryParse(webResponse.Headers.Get("Content-Length"), out output);
        return output;
      }
      catch (WebException)
      {
        return 0;
      }
    }

    private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      // WebClient raises this event away from the UI thread context, so the control update is
      // posted to the form's thread with BeginInvoke.
      this.BeginInvoke(new MethodInvoker(() =>
      {
        var bytesReceived = double.Parse(e.BytesReceived.ToString());
        var totalBytes = double.Parse(e.TotalBytesToReceive.ToString());
        // For example, 52,428,800 bytes received out of 104,857,600 gives 50.0, and the bar is set
        // to 50.
        var percentage = (bytesReceived / totalBytes) * 100;
        this.progressBarDownload.Value = int.Parse(Math.Truncate(percentage).ToString());
      }));
    }

    private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      this.BeginInvoke(new MethodInvoker(() =>
      {
      }));
    }

    /// <summary>
    /// Runs a process asynchronously.
    /// </summary>
    /// <param name="processStartInfo">The start info for the process.</param>
    /// <returns>A task</returns>
    private static Task RunProcessAsync(ProcessStartInfo processStartInfo)
    {
      // Adapts the Exited event into an awaitable task.
      var tcs = new TaskCompletionSource<object>();
      var process = new Process
      {
        EnableRaisingEvents = true,
        StartInfo = processStartInfo
      };
      // EnableRaisingEvents must be set above, or Exited never fires and the task never completes.
      process.Exited += (sender, args) =>
      {
        // A non-zero exit faults the task with InvalidOperationException, which ButtonInstallClick
        // reports as a failure. Failures in Start instead throw synchronously, before any task is
        // returned.
        if (process.ExitCode != 0)
        {
          tcs.SetException(
            new InvalidOperationException("The process did not exit correctly"));
        }
        else
        {
          tcs.SetResult(null);
        }

        // The process is disposed only after ExitCode has been read inside the handler.
        process.Dispose();
      };
      process.Start();
      return tcs.Task;
    }

    /// <summary>
    /// Formats bytes with a prefix.
    /// </summary>
    /// <param name="size">Size.</param>
    /// <returns>Bytes as string.</returns>
    private string formatBytes(int size)
    {
      string[] suffixes = { "B", "KB", "MB", "GB" };
      int i = 0;
      // Divides by 1024 while the value is at least 1024 and a larger suffix remains, stopping at
      // GB. For example, 5,242,880 becomes 5120 KB, then 5 MB. The division is integer, so
      // 1,572,864 bytes shows as "1 MB".
      for (; (size >= 1024) && ((i + 1) < suffixes.Length); ++i, size /= 1024)
      {
      }

      return string.Format("{0:0.##} {1}", size, suffixes[i]);
    }

    /// <summary>
    /// Runs Disk part commands.
    /// </summary>
    /// <param name="diskNumber">Disk Number.</param>
    private static void RunDiskpart(string diskNumber)
    {
      using (Process process = new Process())
      {
        var psi = new ProcessStartInfo();

        psi.CreateNoWindow = true;
        psi.FileName = Path.Combine(Environment.SystemDirectory, "diskpart.exe");
        psi.RedirectStandardInput = true;
        psi.RedirectStandardOutput = true;
        psi.UseShellExecute = false;
        psi.WindowStyle = ProcessWindowStyle.Hidden;
        process.StartInfo = psi;
        process.Start();
        // Sends the script through stdin: select the disk by index, clean it (removing its
        // partition table), and create one primary partition spanning it.
        process.StandardInput.WriteLine("select disk " + diskNumber);
        process.StandardInput.WriteLine("clean");
        process.StandardInput.WriteLine("create partition primary");
        process.StandardInput.WriteLine("exit");
        // Draining stdout before WaitForExit stops a full output pipe from blocking diskpart. The
        // output and exit code are not examined.
        process.StandardOutput.ReadToEnd();
        process.WaitForExit();
      }
    }

    /// <summary>
    /// Install Button.
    /// </summary>
    /// <param name="sender">Button Sender.</param>
    /// <param name="e">Arguments.</param>
    private async void ButtonInstallClick(object sender, EventArgs e)
    {
      // Uses a fixed temp path, so an image verified by an earlier run is reused without
      // downloading it again.
      var isoFile = Path.Combine(Path.GetTempPath(), "velririo.img");

      if (this.comboBoxUSB.SelectedItem == null)
      {
        MessageBox.Show("Please select a USB stick from the drop down list");
        return;
      }

      var downloadRequired = await this.needDownload(isoFile);

      // Check if ISO exists and is the right file, if not ask user if they want to
      // download and skip
      if (downloadRequired)
      {
        // An unknown or unparsable size shows as "0 B" in the prompt.
        var size = await this.getContentSize(isoURL);

        var proceed = MessageBox.Show("Download BankVault install data? " + this.formatBytes(size) + " of data required to download.", "Install data required", MessageBoxButtons.YesNo);

        if (proceed == DialogResult.Yes)
        {
          this.buttonInstall.Text = "Downloading...";
          this.comboBoxUSB.Enabled = false;
          this.buttonInstall.Enabled = false;
          await this.downloadISO(isoFile);
          // Success is decided by re-hashing the downloaded file against the published checksum.
          var isoDownloaded = await this.verifyIso(isoFile);
          this.buttonInstall.Text = "Install";
          this.comboBoxUSB.Enabled = true;
          this.buttonInstall.Enabled = true;

          if (!isoDownloaded)
          {
            MessageBox.Show("Download failed");
            return;
          }
        }
        else if (proceed == DialogResult.No)
        {
          MessageBox.Show("Cannot continue until BankVault install data has been download");
          return;
        }
      }
      else
      {
        // When the cached image is valid, the bar is shown full because no download is needed.
        this.progressBarDownload.Value = 100;
      }

      var drive = (Item)this.comboBoxUSB.SelectedItem;
      var ddExe = Path.Combine(Path.GetTempPath(), "dd.exe");
      var install = MessageBox.Show("Proceeed with install? This process can take up to a few minutes.", "Install", MessageBoxButtons.YesNo);

      if (install == DialogResult.Yes)
      {
        this.labelMessage.Text = "Installation in progress";
        // The combo item's "E:" value is turned into the physical disk index that diskpart needs.
        var diskNumber = GetDiskID(drive.Drive);

        if (diskNumber == "-1")
        {
          MessageBox.Show("Could not determine USB Disk ID from device");
          this.labelMessage.Text = "Please select a USB stick and click install to continue";
          return;
        }

        this.buttonInstall.Text = "Installing...";
        this.comboBoxUSB.Enabled = false;
        this.buttonInstall.Enabled = false;

        // Runs synchronously on the UI thread and erases the whole selected disk before the image
        // is written.
        RunDiskpart(diskNumber);

        // The dd executable is stored as the byte resource "dd" under this form's resources. It is
        // written to the temp folder for each install and deleted in the finally block.
        var manager = new ResourceManager("bankvault_installer.MainForm", System.Reflection.Assembly.GetExecutingAssembly());
        byte[] file = (byte[])manager.GetObject("dd");
        File.WriteAllBytes(ddExe, file);

        var processStartInfo = new ProcessStartInfo();
        processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        processStartInfo.UseShellExecute = false;

        processStartInfo.FileName = ddExe;
        processStartInfo.CreateNoWindow = true;
        processStartInfo.RedirectStandardInput = true;
        processStartInfo.RedirectStandardOutput = true;
        // of= targets the drive letter, for example "E:", and if= is the cached image; data is
        // copied in 4M blocks, with progress output requested.
        processStartInfo.Arguments = string.Format("of=\"{0}\" if=\"{1}\" bs=4M --progress", drive.Drive, isoFile);

        try
        {
          await RunProcessAsync(processStartInfo);
          MessageBox.Show("Install completed");
        }
        catch (Win32Exception ex)
        {
          // Only native error code 1223 is reported as a cancellation. Any other Win32Exception
          // propagates out of this async void handler.
          if (ex.NativeErrorCode == 1223)
          {
            MessageBox.Show("Installation cancelled");
          }
          else
          {
            throw;
          }
        }
        catch (InvalidOperationException ex)
        {
          // This is reached when RunProcessAsync faults because dd exited with a non-zero code.
          MessageBox.Show(ex.ToString());
          MessageBox.Show("Installation failed due to error");
        }
        finally
        {
          // Whatever the outcome, the finally block restores the idle text and controls and
          // removes the extracted executable.
          this.labelMessage.Text = "Please select a USB stick and click install to continue";
          this.buttonInstall.Text = "Install";
          this.comboBoxUSB.Enabled = true;
          this.buttonInstall.Enabled = true;
          File.Delete(ddExe);
        }
      }
      else
      {
        MessageBox.Show("Install cancelled");
      }
    }

    /// <summary>
    /// Creates and lays out the form's controls.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
      this.buttonInstall = new System.Windows.Forms.Button();
      this.comboBoxUSB = new System.Windows.Forms.ComboBox();
      this.progressBarDownload = new System.Windows.Forms.ProgressBar();
      this.labelMessage = new System.Windows.Forms.Label();
      this.labelDownloadStatus = new System.Windows.Forms.Label();
      this.SuspendLayout();

      // buttonInstall
      this.buttonInstall.BackColor = Color.FromArgb(0, 177, 89);
      this.buttonInstall.FlatAppearance.BorderColor = Color.FromArgb(0, 177, 89);
      this.buttonInstall.FlatStyle = FlatStyle.Flat;
      this.buttonInstall.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      this.buttonInstall.ForeColor = Color.White;
      this.buttonInstall.Location = new Point(12, 211);
      this.buttonInstall.Name = "buttonInstall";
      this.buttonInstall.Size = new Size(260, 23);
      this.buttonInstall.TabIndex = 0;
      this.buttonInstall.Text = "Install";
      this.buttonInstall.UseVisualStyleBackColor = false;
      this.buttonInstall.Click += new EventHandler(this.ButtonInstallClick);

      // comboBoxUSB
      this.comboBoxUSB.FormattingEnabled = true;
      this.comboBoxUSB.Location = new Point(12, 79);
      this.comboBoxUSB.Name = "comboBoxUSB";
      this.comboBoxUSB.Size = new Size(260, 21);
      this.comboBoxUSB.TabIndex = 1;

      // progressBarDownload
      this.progressBarDownload.BackColor = Color.White;
      this.progressBarDownload.ForeColor = Color.FromArgb(0, 177, 89);
      this.progressBarDownload.Location = new Point(12, 143);
      this.progressBarDownload.Name = "progressBarDownload";
      this.progressBarDownload.Size = new Size(260, 23);
      this.progressBarDownload.TabIndex = 2;

      // labelMessage
      this.labelMessage.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      this.labelMessage.ForeColor = Color.White;
      this.labelMessage.Location = new Point(12, 27);
      this.labelMessage.Name = "labelMessage";
      this.labelMessage.Size = new Size(260, 23);
      this.labelMessage.TabIndex = 3;

      // labelDownloadStatus
      this.labelDownloadStatus.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      this.labelDownloadStatus.ForeColor = Color.White;
      this.labelDownloadStatus.Location = new Point(12, 117);
      this.labelDownloadStatus.Name = "labelDownloadStatus";
      this.labelDownloadStatus.Size = new Size(260, 23);
      this.labelDownloadStatus.TabIndex = 4;
      this.labelDownloadStatus.Text = "Install Download Progress";

      // MainForm
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = Color.FromArgb(66, 135, 193);
      this.ClientSize = new Size(284, 261);
      this.Controls.Add(this.labelDownloadStatus);
      this.Controls.Add(this.labelMessage);
      this.Controls.Add(this.progressBarDownload);
      this.Controls.Add(this.comboBoxUSB);
      this.Controls.Add(this.buttonInstall);
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.Icon = (Icon)resources.GetObject("$this.Icon");
      this.MaximizeBox = false;
      this.Name = "MainForm";
      this.Text = "BankVault Installer";
      this.ResumeLayout(false);
    }

    /// <summary>
    /// DEV BROADCAST VOLUME.
    /// </summary>
    public struct DEV_BROADCAST_VOLUME
    {
      /// <summary>
      /// Size of the structure.
      /// </summary>
      public int dbcv_size;

      /// <summary>
      /// Device Type.
      /// </summary>
      public int dbcv_devicetype;

      /// <summary>
      /// Reserved.
      /// </summary>
      public int dbcv_reserved;

      /// <summary>
      /// Bit mask of affected logical units.
      /// </summary>
      public int dbcv_unitmask;
    }
  }
}
