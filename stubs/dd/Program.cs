// Stand-in for dd for Windows, which the installer carries as its "dd" resource:
// copies if= to of= in bs= blocks, reporting on standard error with --progress.
namespace dd
{
  using System;
  using System.IO;

  /// <summary>
  /// The dd command.
  /// </summary>
  public static class Program
  {
    /// <summary>
    /// Copies the input file to the output file.
    /// </summary>
    /// <param name="args">Operands: if=, of=, bs= and --progress.</param>
    /// <returns>0 when copied, 1 on error.</returns>
    public static int Main(string[] args)
    {
      string input = null, output = null;
      var blockSize = "512";
      var progress = false;
      foreach (var arg in args)
      {
        var operand = arg.Split(new[] { '=' }, 2);
        switch (operand[0])
        {
          case "if": input = operand[1]; break;
          case "of": output = operand[1]; break;
          case "bs": blockSize = operand[1]; break;
          case "--progress": progress = true; break;
          default:
            Console.Error.WriteLine("dd: unrecognized operand '" + arg + "'");
            return 1;
        }
      }

      try
      {
        var unit = "kM".IndexOf(blockSize[blockSize.Length - 1]) + 1;
        var buffer = new byte[int.Parse(unit == 0 ? blockSize : blockSize.Remove(blockSize.Length - 1)) << (10 * unit)];
        using (var source = File.OpenRead(input))
        using (var target = new FileStream(output, FileMode.Create, FileAccess.Write))
        {
          long copied = 0;
          int read;
          while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
          {
            target.Write(buffer, 0, read);
            copied += read;
            if (progress)
            {
              Console.Error.WriteLine(copied + " bytes copied");
            }
          }
        }

        return 0;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine("dd: " + ex.Message);
        return 1;
      }
    }
  }
}
