/*
 * Runs the built export program once per test through Exportador's Run or Start, then opens the
 * zip package or reads the SQL script it leaves in the transfer folder. It compares entry names,
 * created tables and column values with what the demo company should give. Both sides of each name
 * comparison are sorted ordinally, so the order in which the program writes entries does not
 * matter. Full exports and scripts share the Version93 and TallaColor lists. One case renames the
 * company through SQL and restores it in a finally block, and that works only because tests run
 * one at a time.
 */
using System.Text;
using Xunit;
using static ExportadorDatos.Tests.Exportador;

namespace ExportadorDatos.Tests;

public class ExportacionTests
{
    // The tables that every version 9.3 export or script adds to @SO1_01TABLAINSTALA's.
    static readonly string[] Version93 = { "OSRN", "OSRQ", "OBTN", "OBTQ", "OCDC", "CDC1", "OEDG", "EDG1", "ITM2",
        "OBIN", "OBBQ", "OSBQ", "OIBQ", "OBSL", "OBCD", "OUOM", "UGP1", "ITM9", "ITM12", "CRD8" };
    /// <summary>
    /// The two user tables that follow Version93 in both the E package and the S script.
    /// </summary>
    static readonly string[] TallaColor = { "@SO1_01COLORES", "@SO1_01TALLAS" };

    static string[] Sorted(IEnumerable<string> names) => names.OrderBy(n => n, StringComparer.Ordinal).ToArray();
    /// <summary>
    /// Builds the expected entry names for branch SUC01, so OITM becomes SUC01_OITM.dat, and takes
    /// several lists so a test can join its own tables with Version93 and TallaColor.
    /// </summary>
    static string[] Dats(params IEnumerable<string>[] tables) => Sorted(tables.SelectMany(t => t).Select(t => "SUC01_" + t + ".dat"));
    /// <summary>
    /// Slices each CREATE TABLE line between the 20-character prefix "CREATE TABLE [dbo].[" and the
    /// first "](", so "CREATE TABLE [dbo].[OITW](" gives OITW, and every such line is expected to
    /// contain "](".
    /// </summary>
    static string[] Created(string script) => Sorted(script.Split('\n').Where(l => l.StartsWith("CREATE TABLE"))
        .Select(l => l["CREATE TABLE [dbo].[".Length..l.IndexOf("](")]));

    [Fact]
    public void E_PackagesEachTableOfTheBranchWithItsWarehouses()
    {
        // For E the tables argument carries the code EST01, which shows up only in the
        // @SO1_01ESTTRABAJO rows.
        var package = Run("E", "SUC01.zip", tables: "EST01").Package("SUC01.zip");

        Assert.Equal(Dats(new[] { "@SO1_01SUCURSAL", "@SO1_01SUCURSALALMA", "OITM", "OCRD", "OITT", "ITT1", "OITW", "OWHS",
            "@SO1_01ESTTRABAJO", "@SO1_01COLUMNAVENTA", "@SO1_01ESTTRABAJOIMP", "@SO1_01ESTTRABAJO2IM" }, Version93, TallaColor),
            Sorted(package.Keys));
        // Column 1 of OITW is the warehouse code, which holds the branch's own two warehouses;
        // OWHS, checked at column 0, also keeps COLEC.
        Assert.Equal(new[] { "ALM01", "ALM02" }, Column(package["SUC01_OITW.dat"], 1));
        Assert.Equal(new[] { "ALM01", "COLEC" }, Column(package["SUC01_OWHS.dat"], 0));
        Assert.Equal(new[] { "EST01" }, Column(package["SUC01_@SO1_01ESTTRABAJO.dat"], 0));
    }

    [Fact]
    public void S_ScriptsEveryInstallTableWithKeysDefaultsAndTheOcrdStatementsLast()
    {
        // S writes a plain .sql into the transfer folder rather than a zip, so the test reads it
        // directly.
        var script = File.ReadAllText(Run("S", "SUC01.sql").Transfer("SUC01.sql"));

        Assert.Equal(Sorted(new[] { "@SO1_01SUCURSAL", "@SO1_01SUCURSALALMA", "OITM", "OCRD", "OITT", "ITT1", "OITW", "OWHS" }
            .Concat(Version93).Concat(TallaColor)), Created(script));
        Assert.Contains("CONSTRAINT [OITM_PRIMARY] PRIMARY KEY CLUSTERED \n(\n[ItemCode]ASC\n)", script);
        Assert.Contains("CONSTRAINT [KSO1_01SUCURSALALMA_PR] PRIMARY KEY CLUSTERED \n(\n[Code]ASC,\n[LineId]ASC\n)", script);
        Assert.Contains("[Price] [DECIMAL](19, 6)  NULL,", script);
        Assert.Contains("[CreateDate] [DATETIME]  NULL,\n[UserText] [NTEXT]  NULL,\n[Picture] [IMAGE]  NULL,", script);
        Assert.Contains("[ItemCode] [NVARCHAR] (50) COLLATE SQL_Latin1_General_CP850_CI_AS  NOT NULL,", script);
        Assert.Contains("ALTER TABLE [dbo].[OITM] ADD CONSTRAINT [DF_OITM_validFor] DEFAULT('Y') FOR [validFor]", script);
        // The OCRD ALTER statement must come after the last default constraint, which puts the
        // OCRD statements after every table's definition.
        Assert.True(script.IndexOf("ALTER TABLE OCRD ALTER COLUMN DOCENTRY") > script.LastIndexOf("ADD CONSTRAINT [DF_"));
        // Cuts the script at its last END and trims it, so the index drop on OCRD must be the last
        // statement before that END.
        Assert.EndsWith("DROP INDEX [OCRD_ABS_ENTRY] ON [dbo].[OCRD]", script.Remove(script.LastIndexOf("END")).TrimEnd());
    }

    [Fact]
    public void EESM_PackagesTheReplicatedWarehousesStockWithItsScripts()
    {
        var package = Run("EESM", "SUC01.zip").Package("SUC01.zip");

        Assert.Equal(new[] { "SUC01_CREATE.sql", "SUC01_DROP.sql", "SUC01_OITW.dat" }, Sorted(package.Keys));
        // EESM keeps only ALM02's stock, unlike E, which has both ALM01 and ALM02.
        Assert.Equal(new[] { "ALM02" }, Column(package["SUC01_OITW.dat"], 1));
        Assert.Contains("CREATE TABLE [dbo].[OITW](", Encoding.UTF8.GetString(package["SUC01_CREATE.sql"]));
        Assert.Contains("DROP TABLE [dbo].[OITW]", Encoding.UTF8.GetString(package["SUC01_DROP.sql"]));
    }

    [Theory]
    [InlineData("9", new[] { "@SO1_01PALABRACLAVE", "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "ITT1", "OSRN", "OBTN",
        "OITM", "OBCD", "OUOM", "UGP1", "ITM9", "ITM12", "OBSL", "OITW", "OSRQ", "OBTQ", "OBIN", "OBBQ", "OSBQ", "OIBQ" })]
    [InlineData("8.8", new[] { "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "ITT1", "OSRN", "OBTN", "OITM", "OITW", "OSRQ", "OBTQ" })]
    // The company whose list has no ITT1: its warehouse tables stand one place earlier.
    [InlineData("9", new[] { "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "OSRN", "OBTN", "OITM", "OBCD", "OUOM", "UGP1",
        "ITM9", "ITM12", "OBSL", "OITW", "OSRQ", "OBTQ", "OBIN", "OBBQ", "OSBQ", "OIBQ" }, true)]
    public void EESL_PackagesTheVersionsListWithTheWarehouseTablesOfTheBranch(string version, string[] tables, bool calzadoFino = false)
    {
        // The finally restores the demo name even if Run throws, because later tests read the same
        // company.
        if (calzadoFino) Sql("UPDATE SBODEMO.OADM SET CompnyName = 'Manufacturas de Calzado Fino S.A de C.V.'");
        Dictionary<string, byte[]> package;
        try { package = Run("EESL", "SUC01.zip", version: version).Package("SUC01.zip"); }
        finally { if (calzadoFino) Sql("UPDATE SBODEMO.OADM SET CompnyName = 'Demo Retail SA de CV'"); }

        Assert.Equal(Sorted(Dats(tables).Append("SUC01_CREATE.sql").Append("SUC01_DROP.sql")), Sorted(package.Keys));
        // Zero-based position of the warehouse code in each warehouse table's rows; only tables in
        // the case's list are checked, so the 8.8 case checks OITW, OSRQ and OBTQ.
        var warehouseColumn = new Dictionary<string, int> { ["OITW"] = 1, ["OSRQ"] = 3, ["OBTQ"] = 3, ["OBIN"] = 2, ["OBBQ"] = 3, ["OSBQ"] = 4, ["OIBQ"] = 3 };
        foreach (var (table, column) in warehouseColumn.Where(w => tables.Contains(w.Key)))
            Assert.Equal(new[] { "ALM01" }, Column(package["SUC01_" + table + ".dat"], column));
        // One CREATE TABLE per packaged table: 21 for the first case, 10 for 8.8 and 19 for the
        // third.
        Assert.Equal(tables.Length, Created(Encoding.UTF8.GetString(package["SUC01_CREATE.sql"])).Length);
    }

    [Fact]
    public void ET_PackagesOnlyTheListedTablesWithVirtualAndSizeTables()
    {
        var package = Run("ET", "SUC01.zip", tables: "OITM,OSRN,@SO1_01TALLAS,@SO1_01SUCURSALALMA").Package("SUC01.zip");

        Assert.Equal(Dats(new[] { "OITM", "OSRN", "@SO1_01TALLAS", "@SO1_01SUCURSALALMA" }), Sorted(package.Keys));
        // OSRN's third column holds the serial numbers, and @SO1_01SUCURSALALMA keeps only SUC01's
        // three rows.
        Assert.Equal(new[] { "S-0001", "S-0002" }, Column(package["SUC01_OSRN.dat"], 2));
        Assert.Equal(new[] { "SUC01", "SUC01", "SUC01" }, Column(package["SUC01_@SO1_01SUCURSALALMA.dat"], 0));
    }

    [Theory]
    [InlineData("OITM,OSRN", false)]
    [InlineData("OITM,OCRD", true)]
    public void ST_ScriptsOnlyTheListedTablesAndTheOcrdStatementsWithOcrd(string tables, bool ocrdStatements)
    {
        var script = File.ReadAllText(Run("ST", "SUC01.sql", tables: tables).Transfer("SUC01.sql"));

        Assert.Equal(Sorted(tables.Split(',')), Created(script));
        // The OCRD statements appear only when OCRD is one of the listed tables.
        Assert.Equal(ocrdStatements, script.Contains("OCRD_ABS_ENTRY"));
    }

    [Fact]
    public void RCSM_PackagesEachCatalogWithItsScripts()
    {
        var package = Run("RCSM", "SUC01.zip").Package("SUC01.zip");

        Assert.Equal(new[] { "SUC01_@SO1_01PALABRACLAVE.dat", "SUC01_CREATE.sql", "SUC01_DROP.sql", "SUC01_OUOM.dat" }, Sorted(package.Keys));
        Assert.Equal(new[] { "CJA", "PZA" }, Column(package["SUC01_OUOM.dat"], 1));
        Assert.Equal(new[] { "@SO1_01PALABRACLAVE", "OUOM" }, Created(Encoding.UTF8.GetString(package["SUC01_CREATE.sql"])));
        Assert.Contains("DROP TABLE [dbo].[@SO1_01PALABRACLAVE]", Encoding.UTF8.GetString(package["SUC01_DROP.sql"]));
    }

    [Fact]
    public void TelephoneBranchTakesBranchTablesWholeAndItsActiveOrReplicatedStock()
    {
        var package = Run("E", "SUC02.zip", branch: "SUC02").Package("SUC02.zip");

        // For SUC02 the branch tables come whole, with SUC01's rows included, while OITW and OWHS
        // keep only SUC02's warehouses plus COLEC.
        Assert.Equal(new[] { "SUC01", "SUC01", "SUC01", "SUC02", "SUC02" }, Column(package["SUC02_@SO1_01SUCURSALALMA.dat"], 0));
        Assert.Equal(new[] { "SUC01", "SUC02" }, Column(package["SUC02_@SO1_01SUCURSAL.dat"], 0));
        Assert.Equal(new[] { "ALM04", "ALM05" }, Column(package["SUC02_OITW.dat"], 1));
        Assert.Equal(new[] { "ALM04", "COLEC" }, Column(package["SUC02_OWHS.dat"], 0));
    }

    [Theory]
    [InlineData("", new[] { "C001", "C002" })]
    [InlineData("2024-01-01", new[] { "C002" })]
    public void BranchTablesKeepTheBranchsRowsFromTheRecoveryDate(string recoveryDate, string[] partners)
    {
        // An empty recovery date keeps both partners, while 2024-01-01 drops C001;
        // @SO1_01SUCURSALALMA keeps its three rows in either case.
        var package = Run("E", "SUC01.zip", recoveryDate: recoveryDate).Package("SUC01.zip");

        Assert.Equal(partners, Column(package["SUC01_OCRD.dat"], 0));
        Assert.Equal(new[] { "SUC01", "SUC01", "SUC01" }, Column(package["SUC01_@SO1_01SUCURSALALMA.dat"], 0));
    }

    [Fact]
    public void ValuesAreWrittenInTheExportFormat()
    {
        var rows = Rows(Run("ET", "SUC01.zip", tables: "OITM").Package("SUC01.zip")["SUC01_OITM.dat"]);

        // ItemCode, ItemName, validFor, Price (DECIMAL), SWeight1 (DOUBLE), CreateDate, UserText, Picture (BLOB, sent blank)
        Assert.Equal(new[] { "A001", "Camisa", "Y", "250.500000", "0.25", "20240301", "Algodon", "" }, rows[0]);
        // Decimals print with six places and doubles without trailing zeros, so 399.99 gives
        // 399.990000 and 0.5 gives 0.5; dates print as yyyyMMdd, the second row's date as
        // 19000101, and empty text as an empty field.
        Assert.Equal(new[] { "A002", "Pantalon", "N", "399.990000", "0.5", "19000101", "", "" }, rows[1]);
    }

    [Theory]
    [InlineData("ET", "No se han inicializado las tablas de exportacion")]
    [InlineData("ST", "No se han inicializado las tablas de instalación")]
    public void AnEmptyTableListAppendsItsMessageToTheErrorFile(string action, string message)
    {
        var run = new Exportador();
        // Seeds the error file so the match below proves the message is appended after the
        // existing line rather than replacing it.
        File.WriteAllText(run.Transfer("errores.txt"), "antes\n");
        run.Start(action, "SUC01.zip");

        // The added line is a time in hh:mm:ss form, a tab and the message, and it ends the file;
        // no package is written.
        Assert.Matches(@"^antes\n\d\d:\d\d:\d\d\t" + message + "$", File.ReadAllText(run.Transfer("errores.txt")));
        Assert.False(File.Exists(run.Transfer("SUC01.zip")));
    }

    [Fact]
    public void AnActionThatMatchesNoCaseWritesNothing()
    {
        // Files lists every entry in the test folder, directories included, so an empty result
        // means not even the work, log or ftp folders were created.
        Assert.Empty(Run("X", "SUC01.zip", tables: "EST01").Files());
    }
}
