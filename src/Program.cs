namespace bankvault_installer
{
  using System;
  using System.Windows.Forms;

  /// <summary>
  /// The program's start.
  /// </summary>
  public static class Program
  {
    /// <summary>
    /// Opens the main form.
    /// </summary>
    [STAThread]
    public static void Main()
    {
      // Runs the message loop until the form closes; Windows Forms dialogs need the STA thread.
      Application.Run(new MainForm());
    }
  }
}
