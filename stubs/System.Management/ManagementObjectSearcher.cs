// Stand-in for WMI's System.Management, whose Mono copy throws NotImplementedException.
// It answers the installer's queries on disk drives, their partitions and logical disks
// from a device table: the file named by WMI_DISKS, one disk a line "index|interface|model|drive".
namespace System.Management
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text.RegularExpressions;

  /// <summary>
  /// Runs a WMI query against the device table.
  /// </summary>
  public class ManagementObjectSearcher : IDisposable
  {
    /// <summary>
    /// The WQL query.
    /// </summary>
    private readonly string query;

    /// <summary>
    /// Initializes a new instance of the <see cref="ManagementObjectSearcher"/> class.
    /// </summary>
    /// <param name="query">The WQL query.</param>
    public ManagementObjectSearcher(string query)
    {
      this.query = query;
    }

    /// <summary>
    /// Runs the query, reading the device table anew.
    /// </summary>
    /// <returns>The objects that answer the query.</returns>
    public List<ManagementObject> Get()
    {
      var select = Regex.Match(this.query, @"^select .+ from Win32_DiskDrive(?: where (\w+)\s*=\s*'(.*)')?$", RegexOptions.IgnoreCase);
      var associators = Regex.Match(this.query, @"^associators of \{(Win32_DiskDrive|Win32_DiskPartition)\.DeviceID='(.*)'\}", RegexOptions.IgnoreCase);
      if (!select.Success && !associators.Success)
      {
        throw new ManagementException("Invalid query");
      }

      var table = Environment.GetEnvironmentVariable("WMI_DISKS");
      var found = new List<ManagementObject>();
      foreach (var line in File.Exists(table) ? File.ReadAllLines(table) : new string[0])
      {
        var fields = line.Split('|');
        if (fields.Length != 4)
        {
          continue;
        }

        var index = uint.Parse(fields[0]);
        var disk = new ManagementObject("DeviceID", @"\\.\PHYSICALDRIVE" + index, "Index", index, "InterfaceType", fields[1], "Model", fields[2]);
        // Each disk gets exactly one partition, #0, in this stub, whereas Windows WMI lists every
        // partition on the disk.
        var partition = new ManagementObject("DeviceID", "Disk #" + index + ", Partition #0", "DiskIndex", index);
        var logical = new ManagementObject("DeviceID", fields[3], "Name", fields[3]);
        if (select.Success)
        {
          if (!select.Groups[1].Success || string.Equals(disk[select.Groups[1].Value].ToString(), select.Groups[2].Value, StringComparison.OrdinalIgnoreCase))
          {
            found.Add(disk);
          }
        }
        else
        {
          var drive = associators.Groups[1].Value.Equals("Win32_DiskDrive", StringComparison.OrdinalIgnoreCase);
          if ((string)(drive ? disk : partition)["DeviceID"] == associators.Groups[2].Value)
          {
            found.Add(drive ? partition : logical);
          }
        }
      }

      return found;
    }

    /// <summary>
    /// Releases the searcher.
    /// </summary>
    public void Dispose()
    {
    }
  }

  /// <summary>
  /// A WMI object with its properties.
  /// </summary>
  public class ManagementObject
  {
    /// <summary>
    /// Properties by name, which WMI matches in any case.
    /// </summary>
    private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Initializes a new instance of the <see cref="ManagementObject"/> class.
    /// </summary>
    /// <param name="namesAndValues">Property names, each followed by its value.</param>
    internal ManagementObject(params object[] namesAndValues)
    {
      for (var i = 0; i < namesAndValues.Length; i += 2)
      {
        this.properties[(string)namesAndValues[i]] = namesAndValues[i + 1];
      }
    }

    /// <summary>
    /// Gets a property's value.
    /// </summary>
    /// <param name="propertyName">The property's name.</param>
    /// <returns>The value.</returns>
    public object this[string propertyName]
    {
      get
      {
        if (!this.properties.TryGetValue(propertyName, out var value))
        {
          throw new ManagementException("Not found");
        }

        return value;
      }
    }
  }

  /// <summary>
  /// A failed WMI query.
  /// </summary>
  public class ManagementException : Exception
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ManagementException"/> class.
    /// </summary>
    /// <param name="message">Why it failed.</param>
    public ManagementException(string message)
      : base(message)
    {
    }
  }
}
