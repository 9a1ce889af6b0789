using System.Diagnostics;
using System.Text;
using Ionic.Zip;

// xvfb-run -a races when several start at once, so the program runs one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ExportadorDatos.Tests;

/// <summary>
/// Runs the built program the way a user does (xvfb-run, mono, the 15 arguments) against the HANA
/// stand-in's demo company, in a temporary folder of its own, and reads what it wrote there.
/// </summary>
public sealed class Exportador
{
    public const string Password = "Retail1_Compresion";
    public string Folder { get; } = Directory.CreateTempSubdirectory("exportador").FullName;

    static string Program()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "src", "ExportadorDatos.csproj")))
            dir = dir.Parent ?? throw new InvalidOperationException("src/ExportadorDatos.csproj not found");
        return Path.Combine(dir.FullName, "src", "bin", "Debug", "net48", "ExportadorDatos.exe");
    }

    public static Exportador Run(string action, string file, string branch = "SUC01", string tables = "",
        string version = "9", string recoveryDate = "") => new Exportador().Start(action, file, branch, tables, version, recoveryDate);

    public Exportador Start(string action, string file, string branch = "SUC01", string tables = "",
        string version = "9", string recoveryDate = "")
    {
        var info = new ProcessStartInfo("xvfb-run");
        foreach (var arg in new[] { "-a", "mono", Program(), "localhost:30015", "SBODEMO", "SYSTEM", "manager", file,
                     branch, tables, Folder + "/work", Folder + "/log", Folder + "/ftp", "errores.txt",
                     action, version, recoveryDate, "HANA" })
            info.ArgumentList.Add(arg);
        using var process = Process.Start(info)!;
        if (!process.WaitForExit(120_000)) throw new TimeoutException("the program did not end");
        return this;
    }

    /// <summary>Runs a statement on the stand-in's server with the mariadb client, as its administrator.</summary>
    public static void Sql(string statement)
    {
        var info = new ProcessStartInfo("mariadb");
        info.ArgumentList.Add("-e");
        info.ArgumentList.Add(statement);
        using var process = Process.Start(info)!;
        process.WaitForExit();
        if (process.ExitCode != 0) throw new InvalidOperationException("mariadb failed: " + statement);
    }

    /// <summary>Mono keeps the code's backslashes, so the transfer folder's files stand beside it.</summary>
    public string Transfer(string name) => Path.Combine(Folder, "ftp\\" + name);

    public string[] Files() => Directory.GetFileSystemEntries(Folder).Select(Path.GetFileName).ToArray()!;

    /// <summary>The package's entries by file name, each opened with the code's password.</summary>
    public Dictionary<string, byte[]> Package(string file)
    {
        using var zip = ZipFile.Read(Transfer(file));
        return zip.Entries.ToDictionary(e => e.FileName.Split('/').Last(), e =>
        {
            using var memory = new MemoryStream();
            e.ExtractWithPassword(memory, Password);
            return memory.ToArray();
        });
    }

    /// <summary>A .dat file's rows, each split into its fields.</summary>
    public static List<string[]> Rows(byte[] dat) =>
        Encoding.Unicode.GetString(dat).TrimStart('\uFEFF')
            .Split("\n@*@\n", StringSplitOptions.RemoveEmptyEntries)
            .Select(row => row.Split("\t*@*\t")).ToList();

    /// <summary>The values of one column (by position) of a .dat file, sorted.</summary>
    public static string[] Column(byte[] dat, int index) =>
        Rows(dat).Select(row => row[index]).OrderBy(v => v, StringComparer.Ordinal).ToArray();
}
