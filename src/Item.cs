namespace bankvault_installer
{
  /// <summary>
  /// A USB stick in the drop-down list.
  /// </summary>
  public class Item
  {
    /// <summary>
    /// Text shown in the drop-down list.
    /// </summary>
    private readonly string text;

    /// <summary>
    /// Initializes a new instance of the <see cref="Item"/> class.
    /// </summary>
    /// <param name="text">Text shown in the drop-down list.</param>
    /// <param name="drive">A drive letter string eg "E:".</param>
    public Item(string text, string drive)
    {
      this.text = text;
      this.Drive = drive;
    }

    /// <summary>
    /// Gets the drive of the USB stick.
    /// </summary>
    public string Drive { get; }

    /// <summary>
    /// Gets the text shown in the drop-down list.
    /// </summary>
    /// <returns>The text.</returns>
    public override string ToString()
    {
      // The ComboBox shows each item through ToString, so this text, not Drive, is what the user
      // sees; the listing tests expect the drive, a space, then the model.
      return this.text;
    }
  }
}
