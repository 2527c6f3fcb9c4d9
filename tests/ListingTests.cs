namespace bankvault_installer.Tests
{
  using System;
  using System.IO;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using Xunit;

  /// <summary>
  /// The USB sticks listed at start and after a device change.
  /// </summary>
  [Collection("installer")]
  public class ListingTests
  {
    /// <summary>
    /// Only USB disks are listed, by drive and model, the first one selected.
    /// </summary>
    [Fact]
    public void ListsOnlyUsbSticks()
    {
      Installer.WriteTable("0|IDE|WDC Disk|C:", "1|USB|SanDisk Cruzer|/tmp/stick1");
      var form = new MainForm();
      var combo = (ComboBox)form.Controls["comboBoxUSB"];
      Assert.Single(combo.Items);
      // Drive and model joined by a space; the SelectedItem's Drive alone is what gets written to.
      Assert.Equal("/tmp/stick1 SanDisk Cruzer", combo.Text);
      Assert.Equal("/tmp/stick1", ((Item)combo.SelectedItem).Drive);
      Assert.Equal("Please select a USB stick and click install to continue", form.Controls["labelMessage"].Text);
      Assert.True(form.Controls["buttonInstall"].Enabled);

      Installer.WriteTable();
      form = new MainForm();
      // With no USB disk listed, the form asks for a stick and disables Install.
      Assert.Equal("Please insert a USB stick", form.Controls["labelMessage"].Text);
      Assert.False(form.Controls["buttonInstall"].Enabled);
    }

    /// <summary>
    /// A volume's arrival or removal refreshes the list.
    /// </summary>
    [Fact]
    public void DeviceChangeRefreshesList()
    {
      Installer.WriteTable();
      var form = new MainForm();
      var combo = (ComboBox)form.Controls["comboBoxUSB"];

      Installer.WriteTable("1|USB|SanDisk Cruzer|/tmp/stick1");
      // 0x8000 is DBT_DEVICEARRIVAL.
      DeviceChange(form, 0x8000);
      Assert.Equal("/tmp/stick1 SanDisk Cruzer", combo.Text);

      Installer.WriteTable();
      // 0x8004 is DBT_DEVICEREMOVALCOMPLETE.
      DeviceChange(form, 0x8004);
      Assert.Empty(combo.Items);
      Assert.Equal("Please insert a USB stick", form.Controls["labelMessage"].Text);
    }

    /// <summary>
    /// Delivers a WM_DEVICECHANGE message for a volume to the form's WndProc.
    /// </summary>
    /// <param name="form">The form.</param>
    /// <param name="eventType">DBT_DEVICEARRIVAL or DBT_DEVICEREMOVALCOMPLETE.</param>
    private static void DeviceChange(MainForm form, int eventType)
    {
      // Device type 2 is DBT_DEVTYP_VOLUME.
      var volume = new MainForm.DEV_BROADCAST_VOLUME { dbcv_devicetype = 2 };
      // lParam must point at the struct in unmanaged memory, as a real WM_DEVICECHANGE (0x0219)
      // message does.
      var lParam = Marshal.AllocHGlobal(Marshal.SizeOf(volume));
      Marshal.StructureToPtr(volume, lParam, false);
      var message = Message.Create(form.Handle, 0x0219, (IntPtr)eventType, lParam);
      // WndProc is protected, so reflection calls it directly and it finishes before the list is
      // checked.
      typeof(MainForm).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { message });
      // Freed only after WndProc returns, since it reads the struct through lParam.
      Marshal.FreeHGlobal(lParam);
    }
  }
}
