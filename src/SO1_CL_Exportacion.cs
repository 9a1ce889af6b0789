/*
 * Builds export packages from a company database for one branch, on SQL Server or HANA. The
 * constructor reads fifteen command-line arguments into fields. Each public entry point then
 * writes table rows to tab-delimited '<branch>_<table>.dat' files, or creation scripts, or both,
 * in a temp folder, usually zips them with a fixed password, and moves the result to the FTP
 * folder. On SQL Server, rows are dumped by bcp.exe, with an in-process query
 * (CrearArchivoExportacionHANAOLD) as fallback when bcp leaves no file; on HANA they are streamed
 * over ODBC by CrearArchivoExportacionHANA. Schema scripts come from SMO on SQL Server and are
 * assembled from catalog views on HANA. Methods report failure by returning false, null or -1 and
 * leaving text in sError, which is read through Error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using Ionic.Zip;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Linq;
using System.Data.Odbc;

namespace RetailOneExportadorDatos
{
    /// <summary>
    /// Every instance takes its whole configuration from the process command line, so it only works
    /// inside the exporter process. All entry points share the temp folder under sRutaServicioWeb
    /// and build file names only from the branch code and table name, so two runs for the same
    /// branch at the same time would write the same files.
    /// </summary>
    public class SO1_CL_Exportacion
    {
        #region VARIABLES
        /// <summary>
        /// Text returned by Error. Most failures overwrite it with the exception text, often
        /// followed by the query that failed, while some steps append instead.
        /// RegresarTablasInstalacion writes progress markers into it and
        /// CrearArchivoExportacionHANA appends each query it runs, so a non-empty value does not by
        /// itself mean failure; test the boolean result first.
        /// </summary>
        private string sError;
        /// <summary>
        /// Destination folder for finished files. Every entry point deletes a file of the same name
        /// there before moving its result in, because File.Move throws when the destination already
        /// exists.
        /// </summary>
        private string sRutaFTP;
        private string sArchivoError;
        /// <summary>
        /// Database name. On SQL Server it is the catalog in connection strings and the [db]..
        /// prefix of every query; on HANA it is the schema that table names are qualified with, the
        /// schema the catalog-view queries filter on through SCHEMA_NAME, and the CS value of the
        /// ODBC string.
        /// </summary>
        private string sBaseDatos;
        private string sServidor;
        /// <summary>
        /// Login and password from arguments 3 and 4. They go into SqlClient connection strings,
        /// SMO logins, the ODBC string and the -U and -P switches of every bcp command line.
        /// CrearArchivoExportacion replaces the -P value with asterisks before it copies a command
        /// into sError.
        /// </summary>
        private string sUsuarioBD;
        private string sContraseñaBD;
        /// <summary>
        /// File name of the result. It is first written in the temp folder and then moved to
        /// sRutaFTP under the same name. For GenerarScript and GenerarScriptTablas it is the script
        /// itself; for the other entry points it is a password-protected zip.
        /// </summary>
        private string sArchivoExportacion;
        /// <summary>
        /// Branch code. It prefixes every temporary file name, as '&lt;code&gt;_&lt;table&gt;.dat',
        /// '&lt;code&gt;_CREATE.sql' or '&lt;code&gt;_DROP.sql', and is pasted as a quoted literal
        /// into each warehouse filter, e.g. CODE = 'S01'.
        /// </summary>
        private string sSucursal;
        /// <summary>
        /// Has two meanings. ExportarDatos treats a non-empty value as a workstation code and adds
        /// four workstation tables filtered by it. GenerarScriptTablas and ExportarDatosEspecificos
        /// read it as a comma-separated list of table names.
        /// </summary>
        private string sEstacionTrabajo;
        /// <summary>
        /// Base folder, which must contain bcp.exe. All work files go to its 'Archivos temporales'
        /// subfolder, and each entry point creates that subfolder if it is missing.
        /// </summary>
        private string sRutaServicioWeb;
        private string sRutaBitacora;
        private string sAccion;
        /// <summary>
        /// Release label used only by ExportarExistencias to choose a table list. '2007', '8.8' and
        /// '9' each have their own lists, and any other label gets the same lists as '8.8'. The
        /// other entry points read the numeric version from the database instead.
        /// </summary>
        private string sVersion;
        /// <summary>
        /// Date substituted for placeholder {0} in configured filter templates in
        /// RegresarTablasInstalacion. On HANA that method rewrites this field to yyyyMMdd, and
        /// there an empty value is replaced by a fixed default date inside the filter text.
        /// </summary>
        private string sFechaRecuOper;
        /// <summary>
        /// Branch type. It is set only by ExportarDatos through RegresarTipoSucursal and read by
        /// RegresarTablasInstalacion, so it must be assigned before that call. Until then it holds
        /// 0, which matches no member and sends the OWHS switch to its default branch.
        /// </summary>
        private eTipoSucursal oTipoSucursal;
        /// <summary>
        /// ODBC connection string. The constructor builds it only when the server type is exactly
        /// 'HANA'. RegresarResultado, CrearArchivoExportacionHANA and the HANA version lookup all
        /// connect with it.
        /// </summary>
        private string sCadenaConexionHANA;
        /// <summary>
        /// Set by EstablecerVariablesPorRazonSocial for one specific company name. When true,
        /// CrearArchivoExportacionHANA formats dates with the es-MX culture and does not clamp
        /// early dates to its fixed minimum.
        /// </summary>
        private Boolean bCalendarioArabe = false;
        /// <summary>
        /// Set for one specific company name. When true, RegresarTablasInstalacion adds the
        /// always-false condition AND (1 = 2) to the OITW bcp command, so that bcp run writes a
        /// file with no rows.
        /// </summary>
        private Boolean bOmitirOITWInstalacion = false;
        /// <summary>
        /// Dialect switch. Most branches test Equals("SQL") exactly and treat any other value as
        /// HANA, while the constructor builds the ODBC string only for exactly "HANA"; the argument
        /// should therefore be one of those two spellings.
        /// </summary>
        private string sTipoServidor = "SQL";
        #endregion

        #region PROPIEDADES
        /// <summary>
        /// Last diagnostic text (see sError). Callers read it after an entry point returns false,
        /// and also after construction, because the constructor reports a missing argument only
        /// here.
        /// </summary>
        public string Error
        {
            get { return sError; }
        }

        public string Accion
        {
            get { return sAccion; }
        }

        public string RutaFTP
        {
            get { return sRutaFTP; }
        }

        public string ArchivoError
        {
            get { return sArchivoError; }
        }
        #endregion

        #region ENUMERADORES
        /// <summary>
        /// Values come from U_SO1_TIPOSUCURSAL through RegresarTipoSucursal: 'M' gives Movil, 'T'
        /// gives Telefonica and anything else gives Normal. In this class only Telefonica changes
        /// which rows RegresarTablasInstalacion exports.
        /// </summary>
        private enum eTipoSucursal
        {
            //PARA VERIFICAR QUE TABLAS SE INSTALAN Y QUE TABLAS NO SE INSTALAN
            Normal = 1,
            Movil = 2,
            Telefonica = 3,
        }

        /// <summary>
        /// Passed only to CrearArchivoExportacionHANAOLD, where it selects SQL Server or HANA
        /// expression syntax. The rest of the class compares the sTipoServidor string instead.
        /// </summary>
        public enum eTipoServidor
        {
            SQL = 1,
            HANA = 2
        }
        #endregion

        #region INICIALIZACION
        /// <summary>
        /// Copies fifteen positional command-line arguments into the fields. For HANA it then
        /// builds the ODBC string, and in every case it finally reads the company name to set
        /// per-company flags. No exception leaves the constructor: a missing argument or any other
        /// failure only fills sError and leaves the remaining fields null, so callers must check
        /// Error before calling an entry point.
        /// </summary>
        public SO1_CL_Exportacion()
        {
            try
            {
                sError = "";
                // Index 0 of GetCommandLineArgs is the executable path, so the positional
                // arguments start at 1. A shorter command line throws IndexOutOfRangeException at
                // the first missing index, and the catch below records it.
                sServidor = Environment.GetCommandLineArgs()[1];
                sBaseDatos = Environment.GetCommandLineArgs()[2];
                sUsuarioBD = Environment.GetCommandLineArgs()[3];
                sContraseñaBD = Environment.GetCommandLineArgs()[4];
                sArchivoExportacion = Environment.GetCommandLineArgs()[5];
                sSucursal = Environment.GetCommandLineArgs()[6];
                sEstacionTrabajo = Environment.GetCommandLineArgs()[7];
                sRutaServicioWeb = Environment.GetCommandLineArgs()[8];
                sRutaBitacora = Environment.GetCommandLineArgs()[9];
                sRutaFTP = Environment.GetCommandLineArgs()[10];
                sArchivoError = Environment.GetCommandLineArgs()[11];
                sAccion = Environment.GetCommandLineArgs()[12];
                sVersion = Environment.GetCommandLineArgs()[13];
                sFechaRecuOper = Environment.GetCommandLineArgs()[14];
                // If the command line ends before argument 15, this line throws and the field
                // keeps its "SQL" default.
                sTipoServidor = Environment.GetCommandLineArgs()[15];

                // The HANA connection string must exist before the next call.
                // EstablecerVariablesPorRazonSocial queries the company table through
                // RegresarResultado, and on HANA that method connects with sCadenaConexionHANA.
                if(sTipoServidor.Equals("HANA"))
                    sCadenaConexionHANA = ArmarCadenaConexionHANA();

                EstablecerVariablesPorRazonSocial();
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
            }
        }
        #endregion

        #region FUNCIONES PRIVADAS
        /// <summary>
        /// Reads the company name from the first row of OADM and passes it through
        /// BorrarCaracteresIlegales, so callers compare against the cleaned form. It returns an
        /// empty string when the query fails (RegresarResultado returns null and has already set
        /// sError), when the table has no row, or on any exception.
        /// </summary>
        private string ObtenerRazonSocial()
        {
            try
            {
                // Identifiers are double-quoted so that the same text runs on HANA and on SQL
                // Server, where SqlClient connections have QUOTED_IDENTIFIER on by default.
                string sConsulta = "SELECT A.\"CompnyName\" RazonSocial FROM \"OADM\" A";

                using (DataSet oDatos = RegresarResultado(sConsulta, "RazonS"))
                {
                    if (oDatos == null || oDatos.Tables["RazonS"].Rows.Count < 1)
                    {
                        return "";
                    }

                    return BorrarCaracteresIlegales(oDatos.Tables["RazonS"].Rows[0]["RazonSocial"].ToString());
                }
            }
            catch (Exception ex)
            {
                sError = ex.ToString();

                return "";
            }
        }

        /// <summary>
        /// Removes the characters * \ / ? ' &lt; &gt; : and, for every value but one exact name,
        /// underscores, then trims. Example: 'A_B/C: ' loses '_' to give 'AB/C: ', loses '/' and
        /// ':' to give 'ABC ', and is trimmed to 'ABC'. A null argument throws, and the catch
        /// returns an empty string. Names compared against this result elsewhere must be written in
        /// the cleaned form.
        /// </summary>
        private string BorrarCaracteresIlegales(string sCadena)
        {
            try
            {
                // Only this exact value keeps its underscores; every other name has them removed
                // by the second chain.
                if (sCadena.Equals("FARMACEUTICA_MX"))
                    return sCadena.Replace("*", "").Replace("\\", "").Replace("/", "").Replace("?", "").Replace("'", "").Replace("''", "").Replace("<", "").Replace(">", "").Replace("'", "").Replace(":", "").Trim();
                else
                    return sCadena.Replace("*", "").Replace("_", "").Replace("\\", "").Replace("/", "").Replace("?", "").Replace("'", "").Replace("''", "").Replace("<", "").Replace(">", "").Replace("'", "").Replace(":", "").Trim();
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return "";
            }
        }
        #endregion

        #region FUNCIONES PÚBLICAS
        /// <summary>
        /// Builds the full data package for one branch. It creates the temp folder and stores the
        /// branch type. It then asks RegresarTablasInstalacion for a matrix whose rows hold the
        /// table name, the SQL Server bcp arguments or HANA query, and a plain SQL Server fallback
        /// query. It writes one '&lt;branch&gt;_&lt;table&gt;.dat' per row, zips them with
        /// CrearPaqueteComprimido, which also deletes the .dat files, and moves the zip to
        /// sRutaFTP. It returns false at the first failing table, leaving the .dat files written so
        /// far in the temp folder.
        /// </summary>
        public bool ExportarDatos()
        {
            string[] sArchivosInstala;
            string[,] sTablasInstala;
            int i;

            try
            {
                if (!Directory.Exists(sRutaServicioWeb + @"\Archivos temporales"))
                    Directory.CreateDirectory(sRutaServicioWeb + @"\Archivos temporales");

                // Must run before RegresarTablasInstalacion, which reads oTipoSucursal to choose
                // the OWHS filter and to export some tables whole for phone branches. A failed
                // lookup yields Normal with sError set, and the export continues.
                oTipoSucursal = RegresarTipoSucursal();
                
                sTablasInstala = RegresarTablasInstalacion();

                // Null means that the version lookup, the talla/color configuration or the table
                // query failed; sError then holds the reason, sometimes after the progress markers
                // that method writes.
                if (sTablasInstala == null)
                    return false;
                
                // One path per matrix row, in the same order, so the zip receives every file that
                // was written.
                sArchivosInstala = new string[sTablasInstala.GetLength(0)];

                for (i = 0; i < sTablasInstala.GetLength(0); i++)
                {
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // This path must equal the queryout or out path embedded in
                        // sTablasInstala[i, 1], because CrearArchivoExportacion only checks that
                        // this path exists after bcp finishes. Here bcp is started with
                        // UseShellExecute false, unlike in ExportarExistencias and the other zip
                        // exports.
                        if(!CrearArchivoExportacion(sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablasInstala[i, 0] + ".dat", sTablasInstala[i, 1], false))
                        {
							// When bcp leaves no file, the same rows are read in-process with the
							// plain query from column 2 and written with the same '*@*' field
							// marker and '@*@' row marker. The export stops only if this also
							// fails.
							if (!CrearArchivoExportacionHANAOLD(sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablasInstala[i, 0] + ".dat", sTablasInstala[i, 2], eTipoServidor.SQL))
								return false;
						}

                        sArchivosInstala[i] = sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablasInstala[i, 0] + ".dat";
                    }
                    else // Instalación para bdd en HANA
                    {
                        // On HANA, column 1 holds a SELECT that CrearArchivoExportacionHANA
                        // streams through ODBC. There is no fallback, so a failure ends the
                        // export.
                        if (!CrearArchivoExportacionHANA(sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablasInstala[i, 0] + ".dat", sTablasInstala[i, 1]))
                            return false;

                        sArchivosInstala[i] = sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablasInstala[i, 0] + ".dat";
                    }
                    
                }

                //COMPRIMIMOS Y CIFRAMOS ARCHIVOS
                if (!CrearPaqueteComprimido(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, sArchivosInstala))
                    return false;

                //MOVEMOS EL ARCHIVO A LA RUTA FTP
                if (File.Exists(sRutaFTP + @"\" + sArchivoExportacion))
                    File.Delete(sRutaFTP + @"\" + sArchivoExportacion);

                // Any older package of the same name was deleted just above, because File.Move
                // throws IOException when the destination exists.
                File.Move(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, sRutaFTP + @"\" + sArchivoExportacion);

                return true;
            }
            catch (Exception ex)
            {
                // The exception text replaces sError, so any progress markers from
                // RegresarTablasInstalacion are dropped.
                sError = ex.ToString();
                return false;
            }
            finally
            {
                sTablasInstala = null;
                sArchivosInstala = null;

            }
        }

        /// <summary>
        /// Exports item and stock tables for one branch. It picks a fixed table list by sVersion
        /// and company name and writes one .dat per table: bcp with in-process fallback on SQL
        /// Server, ODBC on HANA. It then writes matching CREATE and DROP scripts, zips scripts and
        /// data with Zip64 forced, moves the zip to sRutaFTP and deletes the temporary files. In
        /// each list the tables before OITW are exported whole; OITW and every later table are
        /// limited to the branch's active warehouses.
        /// </summary>
        public bool ExportarExistencias()
        {
            string sComando, sArchivoScriptCreate, sArchivoScriptDrop;
            string[] archivos;
            string[] sTablas;
            string sRazonSocial = "";
            string sConsulta = "";
            int i;

            try
            {
                if (!Directory.Exists(sRutaServicioWeb + @"\Archivos temporales"))
                    Directory.CreateDirectory(sRutaServicioWeb + @"\Archivos temporales");

                // The company name selects shorter lists for one specific company. For HANA
                // version '9' it is read again before the OBTN query further down.
                sRazonSocial = ObtenerRazonSocial();

                // Any label other than the three listed falls to default, whose lists are the same
                // as the '8.8' ones.
                switch (sVersion)
                {
                    case "2007":
                        // One specific company, compared in cleaned form, gets lists without ITT1;
                        // in the '9' case its list also lacks @SO1_01PALABRACLAVE.
                        if (sRazonSocial.Equals("Manufacturas de Calzado Fino S.A de C.V."))
                        {
                            sTablas = new string[] { "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "OITM", "OITW" };
                            // Each archivos array is sized by hand to the length of its sTablas
                            // list, because the loop below writes archivos[i] for every table.
                            // Adding a table to a list without raising the matching number makes
                            // that write throw IndexOutOfRangeException.
                            archivos = new string[5];
                        }
                        else
                        {
                            sTablas = new string[] { "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "ITT1", "OITM", "OITW" };
                            archivos = new string[6];
                        }
                        break;
                    case "8.8":
                        if (sRazonSocial.Equals("Manufacturas de Calzado Fino S.A de C.V."))
                        {
                            sTablas = new string[] { "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "OSRN", "OBTN", "OITM", "OITW", "OSRQ", "OBTQ" };
                            archivos = new string[9];
                        }
                        else
                        {
                            sTablas = new string[] { "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "ITT1", "OSRN", "OBTN", "OITM", "OITW", "OSRQ", "OBTQ" };
                            archivos = new string[10];
                        }
                        break;
                    case "9":
                        if (sRazonSocial.Equals("Manufacturas de Calzado Fino S.A de C.V."))
                        {
                            sTablas = new string[] { "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "OSRN", "OBTN", "OITM", "OBCD", "OUOM", "UGP1", "ITM9", "ITM12", "OBSL", "OITW", "OSRQ", "OBTQ", "OBIN", "OBBQ", "OSBQ", "OIBQ" };
                            archivos = new string[19];
                        }
                        else
                        {
							sTablas = new string[] { "@SO1_01PALABRACLAVE", "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "ITT1", "OSRN", "OBTN", "OITM", "OBCD", "OUOM", "UGP1", "ITM9", "ITM12", "OBSL", "OITW", "OSRQ", "OBTQ", "OBIN", "OBBQ", "OSBQ", "OIBQ" };
                            archivos = new string[21];
                        }
                        break;
                    default:
                        if (sRazonSocial.Equals("Manufacturas de Calzado Fino S.A de C.V."))
                        {
                            sTablas = new string[] { "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "OSRN", "OBTN", "OITM", "OITW", "OSRQ", "OBTQ" };
                            archivos = new string[9];
                        }
                        else
                        {
                            sTablas = new string[] { "@SO1_01SINONIMOARTI", "@SO1_01ARTICURESTAU", "OITT", "ITT1", "OSRN", "OBTN", "OITM", "OITW", "OSRQ", "OBTQ" };
                            archivos = new string[10];
                        }
                        break;
                }


                // Table order in sTablas matters: the warehouse filter below is chosen by
                // comparing i with the index of OITW in the same list.
                for (i = 0; i < sTablas.Length; i++)
                {
                    archivos[i] = sSucursal + "_" + sTablas[i] + ".dat";

                    if (sTipoServidor.Equals("SQL"))
                    {
                        // Plain query for the in-process fallback. It is kept in step with the bcp
                        // command so that both paths export the same rows.
                        sConsulta = "SELECT * FROM [" + sBaseDatos + "]..[" + sTablas[i] + "] ";

                        // The three version branches below build the same text: tables placed
                        // before OITW are exported whole, and OITW and every later table are
                        // filtered by warehouse.
                        if (sVersion == "9")
                        {

                            // Worked example for the long '9' list: OITW sits at index 14, so
                            // indexes 0 to 13 (up to OBSL) are exported whole, and 14 to 20 (OITW,
                            // OSRQ, OBTQ, OBIN, OBBQ, OSBQ, OIBQ) only for warehouses of this
                            // branch marked U_SO1_ACTIVO = 'Y'.
                            if (i < Array.IndexOf(sTablas, "OITW"))
                                sComando = "\"SELECT * FROM [" + sBaseDatos + "]..[" + sTablas[i] + "] \" queryout \"" + sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablas[i] + ".dat\" -w -t\\t*@*\\t -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                            else
                            {
                                // The bcp arguments are: the quoted query, 'queryout', the quoted
                                // target path, -w for Unicode output, field terminator \t*@*\t,
                                // row terminator \n@*@\n, then login, password and server. The
                                // doubled backslashes in the C# literal leave \t and \n on the
                                // command line, and bcp reads them as tab and newline. Unlike the
                                // commands built by RegresarTablasInstalacion, these carry no -k
                                // switch.
                                sComando = "\"SELECT * FROM [" + sBaseDatos + "]..[" + sTablas[i] + "] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')\" queryout \"" + sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablas[i] + ".dat\" -w -t\\t*@*\\t -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                sConsulta += " WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')";
                            }
                        }
                        else if (sVersion == "2007")
                        {

                            // Same rule as for '9'. In both 2007 lists OITW is the last table, so
                            // only OITW is filtered.
                            if (i < Array.IndexOf(sTablas, "OITW"))
                                sComando = "\"SELECT * FROM [" + sBaseDatos + "]..[" + sTablas[i] + "] \" queryout \"" + sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablas[i] + ".dat\" -w -t\\t*@*\\t -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                            else
                            {
                                sComando = "\"SELECT * FROM [" + sBaseDatos + "]..[" + sTablas[i] + "] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')\" queryout \"" + sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablas[i] + ".dat\" -w -t\\t*@*\\t -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                sConsulta += " WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')";
                            }

                        }
                        else
                        {
                            if (i < Array.IndexOf(sTablas, "OITW"))
                                sComando = "\"SELECT * FROM [" + sBaseDatos + "]..[" + sTablas[i] + "] \" queryout \"" + sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablas[i] + ".dat\" -w -t\\t*@*\\t -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                            else
                            {
                                sComando = "\"SELECT * FROM [" + sBaseDatos + "]..[" + sTablas[i] + "] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')\" queryout \"" + sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablas[i] + ".dat\" -w -t\\t*@*\\t -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                sConsulta += " WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')";
                            }
                        }


                        // Aqui se exportan los artículos y existencias  
                        if (!CrearArchivoExportacion(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i], sComando, true))
                        {
							// Fallback when bcp produces no file: the same rows are fetched with
							// sConsulta and written in the same layout.
							if (!CrearArchivoExportacionHANAOLD(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i], sConsulta, eTipoServidor.SQL))
								return false;
						}
                    }
                    else
                    {
                        if (File.Exists(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i]))
                            File.Delete(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i]);

                        if (sVersion == "9")
                        {
                            // For OBTN both outcomes of the company-name test build the same
                            // unfiltered query with alias A, so the result does not depend on the
                            // name.
                            if (sTablas[i] == "OBTN")
                            {
                                sRazonSocial = ObtenerRazonSocial();
                                if (sRazonSocial.Equals("Farma Gana, S.A. de C.V") || sRazonSocial.Equals("SYNERIA SA DE CV") ||
                                    sRazonSocial.Equals("COMERCIALIZADORA PELVAVIK S.A. DE C.V.") || sRazonSocial.Equals("FARMACEUTICA_MX") || sRazonSocial.Equals("LAURA PATRICIA GOMEZ SOTO"))
                                {
                                    sComando = "SELECT         * FROM           \"" + sBaseDatos + "\"" + ".\"OBTN\" A";
                                }
                                else
                                {
                                    sComando = "SELECT         * FROM           \"" + sBaseDatos + "\"" + ".\"OBTN\" A";
                                }
                            }
                            else if (sTablas[i] == "OBTQ")
                            {
                                // OBTQ gets its own warehouse filter with quoted "WhsCode" and
                                // "Code". HANA folds unquoted identifiers to upper case, so
                                // mixed-case column names must be quoted, while all-upper-case
                                // names such as U_SO1_CODIGOALMACEN and U_SO1_ACTIVO work
                                // unquoted.
                                sComando = "SELECT * FROM       \"" + sBaseDatos + "\".\"OBTQ\" A WHERE      A.\"WhsCode\" IN (" +
                                          "                                 SELECT  L.\"U_SO1_CODIGOALMACEN\"" +
                                          "                                  FROM    \"" + sBaseDatos + "\".\"@SO1_01SUCURSALALMA\" L" +
                                          "                                  WHERE   L.\"Code\" = '" + sSucursal + "'" +
                                          "                                  AND L.\"U_SO1_ACTIVO\" = 'Y')";
                            }
                            else if (i < Array.IndexOf(sTablas, "OITW"))
                                sComando = @"SELECT * FROM " + "\"" + sBaseDatos + "\"" + "." + "\"" + sTablas[i] + "\"" + " ";
                            else
                                sComando = @"SELECT * FROM " + "\"" + sBaseDatos + "\"" + "." + "\"" + sTablas[i] + "\"" + "" +
                                " WHERE " + @"""WhsCode""" +
                                " IN" +
                                " (" +
                                    "SELECT U_SO1_CODIGOALMACEN " +
                                    "FROM " + "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" " +
                                    "WHERE U_SO1_ACTIVO = 'Y' AND " + @"""Code""" + @" = " + "'" + sSucursal + "'" +
                                ")";
                        }
                        else
                        {
                            // Other version labels on HANA use only the position rule, without the
                            // OBTN and OBTQ special cases.
                            if (i < Array.IndexOf(sTablas, "OITW"))
                                sComando = @"SELECT * FROM " + "\"" + sBaseDatos + "\"" + "." + "\"" + sTablas[i] + "\"" + " ";
                            else
                                sComando = @"SELECT * FROM " + "\"" + sBaseDatos + "\"" + "." + "\"" + sTablas[i] + "\"" + "" +
                                " WHERE " + @"""WhsCode""" +
                                " IN" +
                                " (" +
                                    "SELECT U_SO1_CODIGOALMACEN " +
                                    "FROM " + "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" " +
                                    "WHERE U_SO1_ACTIVO = 'Y' AND " + @"""Code""" + @" = " + "'" + sSucursal + "'" +
                                ")";
                        }


                        // There is no fallback on HANA: a failed query stops the export and leaves
                        // the files written so far in the temp folder.
                        if (!CrearArchivoExportacionHANA(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i], sComando))
                            return false;
                    }
                }

                // Script names depend only on the branch code, so another export for the same
                // branch writes to the same files.
                sArchivoScriptCreate = sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_CREATE.sql";
                sArchivoScriptDrop = sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_DROP.sql";

                if (sTipoServidor.Equals("SQL"))
                {
                    // On SQL Server, SMO writes both scripts from the live table definitions.
                    if (!GenerarScriptSQLExportarExistencias(sArchivoScriptCreate, sArchivoScriptDrop, sTablas))
                        return false;
                }
                else
                {
                    // On HANA the scripts are assembled from catalog views but written in SQL
                    // Server syntax ([dbo], GO, OBJECT_ID), the same syntax as the SMO scripts, so
                    // the package layout does not depend on the source dialect.
                    if (!CrearScriptHANA(sArchivoScriptCreate, sTablas))
                        return false;

                    if (!CrearScriptEliminarTablaHANA(sArchivoScriptDrop, sTablas))
                        return false;
                }

                // The zip holds the two scripts first and then every .dat file, all at the archive
                // root.
                using (ZipFile oPaquete = new ZipFile())
                {
                    // The same fixed password is set on every zip this class writes.
                    oPaquete.Password = "Retail1_Compresion";
                    // Zip64 extensions are forced only for this package. They let it grow past the
                    // 4 GB size and 65,535 entry limits of plain zip, and the receiving side must
                    // be able to read Zip64.
                    oPaquete.UseZip64WhenSaving = Zip64Option.Always;
                    for (i = 0; i < sTablas.Length; i++)
                    {
                        // The scripts are added once, on the first iteration. None of the lists
                        // above is empty, so the scripts are always included.
                        if (i.Equals(0))
                        {
                            oPaquete.AddFile(sArchivoScriptCreate, "");
                            oPaquete.AddFile(sArchivoScriptDrop, "");
                        }
                        // An empty directory name puts the entry at the root of the archive under
                        // its bare file name.
                        oPaquete.AddFile(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i], "");
                    }

                    // An old package with the same name is removed before Save writes the new one.
                    if (File.Exists(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion))
                        File.Delete(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion);

                    oPaquete.Save(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion);
                }

                if (File.Exists(sRutaFTP + @"\" + sArchivoExportacion))
                    File.Delete(sRutaFTP + @"\" + sArchivoExportacion);

                File.Move(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, sRutaFTP + @"\" + sArchivoExportacion);

                // The temporary files are deleted only after the move succeeds; an earlier return
                // or exception leaves them in the temp folder.
                File.Delete(sArchivoScriptCreate);
                File.Delete(sArchivoScriptDrop);

                for (i = 0; i < sTablas.Length; i++)
                {
                    File.Delete(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i]);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Besides the exception, sError gets the version label and the expected bcp.exe
                // path.
                sError = ex.ToString() + sVersion + Environment.NewLine +
                    sRutaServicioWeb + "\\bcp.exe";
                return false;
            }
            finally
            {
                archivos = null;
                sTablas = null;
            }
        }
     
        /// <summary>
        /// Connects with SQL Server authentication through SMO and resolves each name in sTablas to
        /// a Table object, in list order. It then scripts that set twice with one Scripter: first
        /// CREATE statements into sArchivoScriptCreate, then, with ScriptDrops switched on, DROP
        /// statements into sArchivoScriptDrop. Any failure returns false with the exception text in
        /// sError.
        /// </summary>
        private bool GenerarScriptSQLExportarExistencias(string sArchivoScriptCreate, string sArchivoScriptDrop, string[] sTablas)
        {
            int i;
            Server Serverinstance;
            Database db;
            Scripter scrp;
            SqlSmoObject[] sSmoTablas;

            try
            {
                Serverinstance = new Server(sServidor);
                // LoginSecure false selects SQL Server authentication with the Login and Password
                // set below, instead of the Windows account of the process.
                Serverinstance.ConnectionContext.LoginSecure = false;
                Serverinstance.ConnectionContext.Login = sUsuarioBD;
                Serverinstance.ConnectionContext.Password = sContraseñaBD;
                Serverinstance.ConnectionContext.Connect();

                db = Serverinstance.Databases[sBaseDatos];
                i = 0;
                sSmoTablas = new SqlSmoObject[sTablas.Length];
                foreach (string sTabla in sTablas)
                {
                    sSmoTablas[i] = db.Tables[sTabla];
                    i++;
                }

                scrp = new Scripter(Serverinstance);

                // These options script keys, constraints, defaults and indexes with their
                // collations, leave out filegroup clauses and data compression, and write an ANSI
                // file that replaces any earlier one instead of appending to it.
                scrp.Options.AnsiFile = true;
                scrp.Options.AppendToFile = false;
                scrp.Options.ClusteredIndexes = true;
                scrp.Options.ContinueScriptingOnError = false;
                scrp.Options.Default = true;
                scrp.Options.DriAllConstraints = true;
                scrp.Options.DriDefaults = true;
                scrp.Options.DriAllKeys = true;
                scrp.Options.DriIndexes = true;
                scrp.Options.DriPrimaryKey = true;
                scrp.Options.DriUniqueKeys = true;
                scrp.Options.IncludeHeaders = true;
                // IncludeIfNotExists wraps each CREATE in an existence test, so running the create
                // script where the table already exists does not fail. GenerarScriptSQL and
                // GenerarScriptTablas set it to false.
                scrp.Options.IncludeIfNotExists = true;
                scrp.Options.Indexes = true;
                scrp.Options.NoCollation = false;
                scrp.Options.NoFileGroup = true;
                // ToFileOnly writes the script to Options.FileName instead of also returning it in
                // memory.
                scrp.Options.ToFileOnly = true;
                scrp.Options.ScriptDataCompression = false;
                // Version105 fixes the SQL Server syntax level that the generated statements
                // target.
                scrp.Options.TargetServerVersion = SqlServerVersion.Version105;

                scrp.Options.FileName = sArchivoScriptCreate;
                scrp.Script(sSmoTablas);

                // The second pass reuses the same options. ScriptDrops turns it into DROP
                // statements, and the new FileName puts them in a separate file, which is
                // overwritten because AppendToFile is false.
                scrp.Options.ScriptDrops = true;
                scrp.Options.FileName = sArchivoScriptDrop;
                scrp.Script(sSmoTablas);

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return false;
            }
            finally
            {
                Serverinstance = null;
                db = null;
                scrp = null;
                sSmoTablas = null;
            }

        }

        /// <summary>
        /// Exports only OITW, limited to the branch's warehouses flagged U_SO1_REPLICAREXISTE = 'Y'
        /// rather than the active flag used elsewhere. It writes CREATE and DROP scripts for OITW,
        /// zips the three files, moves the zip to sRutaFTP and deletes the temporaries. Unlike
        /// ExportarExistencias it does not force Zip64, and it deletes the scripts before the move.
        /// </summary>
        public bool ExportarExistenciasSucursalMovil()
        {
            string sArchivoOITW, sComando, sConsulta;

            try
            {
                if (!Directory.Exists(sRutaServicioWeb + @"\Archivos temporales"))
                    Directory.CreateDirectory(sRutaServicioWeb + @"\Archivos temporales");

                sArchivoOITW = sSucursal + "_OITW.dat";

                // A stale data file is removed first. On SQL Server, CrearArchivoExportacion
                // deletes it again before it starts bcp.
                if (File.Exists(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoOITW))
                    File.Delete(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoOITW);

                string sArchivoScriptCreate = sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_CREATE.sql";
                string sArchivoScriptDrop = sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_DROP.sql";

                if (sTipoServidor.Equals("SQL"))
                {
                    // Filters on the replicate-stock flag. The plain query on the next statement
                    // repeats the same filter for the fallback path.
                    sComando = "\"SELECT * FROM [" + sBaseDatos + "]..[OITW] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_REPLICAREXISTE = 'Y' AND CODE = '" + sSucursal + "')\" queryout \"" + sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OITW.dat\" -w -t\\t*@*\\t -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                    sConsulta = "SELECT * FROM [" + sBaseDatos + "]..[OITW] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_REPLICAREXISTE = 'Y' AND CODE = '" + sSucursal + "')";

                    // Aqui se exportan Existencias sucursales movil
                    if (!CrearArchivoExportacion(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoOITW, sComando, true))
                    {
                        if (!CrearArchivoExportacionHANAOLD(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoOITW, sConsulta, eTipoServidor.SQL))
                            return false;
                    }

                    Server Serverinstance = new Server(sServidor);
                    Serverinstance.ConnectionContext.LoginSecure = false;
                    Serverinstance.ConnectionContext.Login = sUsuarioBD;
                    Serverinstance.ConnectionContext.Password = sContraseñaBD;
                    Serverinstance.ConnectionContext.Connect();

                    Database db = Serverinstance.Databases[sBaseDatos];
                    // A one-element array is passed to Script, so OITW alone is scripted with the
                    // same options as the multi-table exports.
                    SqlSmoObject[] sSmoTablas =
                    {
                         
                    db.Tables["OITW"]
                    };

                    Scripter scrp = new Scripter(Serverinstance);

                    scrp.Options.AnsiFile = true;
                    scrp.Options.AppendToFile = false;
                    scrp.Options.ClusteredIndexes = true;
                    scrp.Options.ContinueScriptingOnError = false;
                    scrp.Options.Default = true;
                    scrp.Options.DriAllConstraints = true;
                    scrp.Options.DriDefaults = true;
                    scrp.Options.DriAllKeys = true;
                    scrp.Options.DriIndexes = true;
                    scrp.Options.DriPrimaryKey = true;
                    scrp.Options.DriUniqueKeys = true;
                    scrp.Options.IncludeHeaders = true;
                    scrp.Options.IncludeIfNotExists = true;
                    scrp.Options.Indexes = true;
                    scrp.Options.NoCollation = false;
                    scrp.Options.ToFileOnly = true;
                    scrp.Options.NoFileGroup = true;
                    scrp.Options.ScriptDataCompression = false;
                    scrp.Options.TargetServerVersion = SqlServerVersion.Version105;

                    scrp.Options.FileName = sArchivoScriptCreate;
                    scrp.Script(sSmoTablas);

                    // Second pass: DROP statements go into the separate drop file.
                    scrp.Options.ScriptDrops = true;
                    scrp.Options.FileName = sArchivoScriptDrop;
                    scrp.Script(sSmoTablas);
                }
                else
                {
                    // HANA form of the same filter; "WhsCode" and "Code" are quoted to keep their
                    // mixed case.
                    sComando = @"SELECT * FROM " + "\"" + sBaseDatos + "\"" + "." + "\"" + "OITW" + "\"" + "" +
                                " WHERE " + @"""WhsCode""" +
                                " IN" +
                                " (" +
                                     "SELECT U_SO1_CODIGOALMACEN " +
                                     "FROM " + "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" " +
                                     "WHERE U_SO1_REPLICAREXISTE = 'Y' AND " + @"""Code""" + @" = " + "'" + sSucursal + "'" +
                                ")";

                    if (!CrearArchivoExportacionHANA(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoOITW, sComando))
                        return false;

                    // CrearScriptHANA and CrearScriptEliminarTablaHANA take an array, so OITW is
                    // wrapped in one.
                    string[] TablasAInstalar =
                    {
                        "OITW"
                    };

                    // Ejecutar la creacion del script para las tablas que se instalaran
                    if (!CrearScriptHANA(sArchivoScriptCreate, TablasAInstalar))
                        return false;

                    if (!CrearScriptEliminarTablaHANA(sArchivoScriptDrop, TablasAInstalar))
                        return false;

                }
                
                // Crear archivo de exportación
                using (ZipFile oPaquete = new ZipFile())
                {
                    oPaquete.Password = "Retail1_Compresion";
                    // Entry order in the zip: create script, drop script, data file.
                    oPaquete.AddFile(sArchivoScriptCreate, "");
                    oPaquete.AddFile(sArchivoScriptDrop, "");
                    oPaquete.AddFile(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoOITW, "");

                    if (File.Exists(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion))
                        File.Delete(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion);

                    oPaquete.Save(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion);
                }

                // The scripts are no longer needed once the zip is saved. The data file is removed
                // only after the move below succeeds.
                File.Delete(sArchivoScriptCreate);
                File.Delete(sArchivoScriptDrop);

                // Mover archivo a la carpeta necesaria para generar la consulta
                if (File.Exists(sRutaFTP + @"\" + sArchivoExportacion))
                    File.Delete(sRutaFTP + @"\" + sArchivoExportacion);

                File.Move(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, sRutaFTP + @"\" + sArchivoExportacion);
                
                File.Delete(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoOITW);

                return true;
            }
            catch (Exception ex)
            {
                // Besides the exception, sError gets the expected bcp.exe path.
                sError = ex.ToString() + Environment.NewLine +
                    sRutaServicioWeb + "\\bcp.exe";
                return false;
            }
            finally
            {

            }
        }

        public bool GenerarScript()
        {
            int i, Version;
            string sCadenaConexion;
            string sConsulta;
            string[] TablasAInstalar;
            DataSet oDatos;
            Queue<string> qTablasTallaColor = new Queue<string>();

            try
            {
                if (!Directory.Exists(sRutaServicioWeb + @"\Archivos temporales"))
                    Directory.CreateDirectory(sRutaServicioWeb + @"\Archivos temporales");
                
                // Used on SQL Server for the version lookup.
                sCadenaConexion = "Data Source = " + sServidor + ";Initial Catalog = " + sBaseDatos + ";user id = " + sUsuarioBD + ";password = " + sContraseñaBD;

                // The version number read from CINF decides which system tables are added: 880000
                // or more adds six, 900000 or more thirteen more, and 910000 or more adds CRD8.
                // Example: 910000 passes all three tests and adds twenty tables.
                if(sTipoServidor.Equals("SQL"))
                {
					 Version = ObtenerVersionSBO(sCadenaConexion);
                }
                else
                {
					 Version = ObtenerVersionSBO(sCadenaConexionHANA);
                }


                // -1 means the lookup failed; sError already holds the reason.
                if (Version == -1) return false;

                if(sTipoServidor.Equals("SQL"))
                {
                    // Each row carries ORDEN_PRIMARIO (1 for configured tables, 2 for
                    // version-dependent system tables, 3 for talla/color tables), ORDEN_SECUNDARIO
                    // and NOMBRE. CAST(A.CODE AS INT) requires every Code in the configuration
                    // table to be numeric; any other value makes the whole query fail.
                    sConsulta = @"SELECT
                                        1 ORDEN_PRIMARIO,
                                        CAST(A.CODE AS INT) ORDEN_SECUNDARIO,
                                        A.U_SO1_TABLA NOMBRE
                                FROM [@SO1_01TABLAINSTALA] A ";

                    if (Version >= 880000)
                    {
                        sConsulta += @" UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OSRN' NOMBRE
										            UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        2 ORDEN_SECUNDARIO,
												        'OSRQ' NOMBRE
										            UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        3 ORDEN_SECUNDARIO,
												        'OBTN' NOMBRE
										            UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        4 ORDEN_SECUNDARIO,
												        'OBTQ' NOMBRE
										            UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        5 ORDEN_SECUNDARIO,
												        'OCDC' NOMBRE
										            UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        6 ORDEN_SECUNDARIO,
												        'CDC1' NOMBRE ";
                    }

                    // All rows of this group share ORDEN_SECUNDARIO 1, so among themselves they
                    // are ordered by NOMBRE.
                    if (Version >= 900000)
                    {
                        sConsulta += @" UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OBIN' NOMBRE
										            UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OBBQ' NOMBRE
										            UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OSBQ' NOMBRE
										            UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OIBQ' NOMBRE 
                                                UNION 
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OEDG' NOMBRE 
                                                UNION 
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'EDG1' NOMBRE 
                                                UNION 
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'ITM2' NOMBRE 
                                                 UNION
                                                SELECT 2 ORDEN_PRIMARIO,
                                                        1 ORDEN_SECUNDARIO,
												        'OBSL' NOMBRE 
                                                 UNION
                                                SELECT 2 ORDEN_PRIMARIO,
                                                        1 ORDEN_SECUNDARIO,
												        'OBCD' NOMBRE 
                                                 UNION
                                                SELECT 2 ORDEN_PRIMARIO,
                                                        1 ORDEN_SECUNDARIO,
												        'OUOM' NOMBRE 
                                                 UNION
                                                SELECT 2 ORDEN_PRIMARIO,
                                                        1 ORDEN_SECUNDARIO,
												        'UGP1' NOMBRE 
                                                 UNION
                                                SELECT 2 ORDEN_PRIMARIO,
                                                        1 ORDEN_SECUNDARIO,
												        'ITM9' NOMBRE
                                                 UNION
                                                SELECT 2 ORDEN_PRIMARIO,
                                                        1 ORDEN_SECUNDARIO,
												        'ITM12' NOMBRE ";
                    }
                    if (Version >= 910000)
                    {
                        sConsulta += @" UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'CRD8' NOMBRE ";
                    }
                    
                    // The talla/color tables are numbered 1, 2, and so on in queue order, and
                    // their names get the '@' prefix. If the configuration cannot be read, only
                    // sError is set and the script is built without them, so the method can still
                    // return true with a message in Error.
                    if (ObtenerTablasTallaColor(out qTablasTallaColor))
                    {
						int j = 1;
                        foreach (var item in qTablasTallaColor)
                        {
                            sConsulta += " UNION " +
                                        "SELECT 3 ORDEN_PRIMARIO, " +
                                        "       " + j + " ORDEN_SECUNDARIO, " +
                                        "       " + "'@" + item + "'" + " NOMBRE ";
							j++;
                        }
                    }
                    else
                        sError = "Error al obtener datos de talla y color";

                    // SQL Server sorts by ORDEN_SECUNDARIO and then NOMBRE only, so configured
                    // tables and system tables interleave by number; the HANA branch sorts by
                    // ORDEN_PRIMARIO first. The sort decides the order of the CREATE statements in
                    // the script.
                    sConsulta += "ORDER BY   2, 3";
                }
                else //Consulta de tablas de instalación para HANA
                {
                    // On HANA, "Code" is quoted to keep its mixed case, and every constant row
                    // needs FROM DUMMY because a HANA SELECT must name a table.
                    sConsulta = @"SELECT
                                        1 ORDEN_PRIMARIO,
                                        CAST(A.""Code"" AS INT) ORDEN_SECUNDARIO,
                                        A.U_SO1_TABLA NOMBRE
                                FROM ""@SO1_01TABLAINSTALA"" A ";

                    if (Version >= 880000)
                    {
                        sConsulta += @" UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OSRN' NOMBRE
                                        FROM DUMMY
										  UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        2 ORDEN_SECUNDARIO,
												        'OSRQ' NOMBRE
                                        FROM DUMMY
										  UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        3 ORDEN_SECUNDARIO,
												        'OBTN' NOMBRE
                                        FROM DUMMY
										  UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        4 ORDEN_SECUNDARIO,
												        'OBTQ' NOMBRE
                                        FROM DUMMY
										  UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        5 ORDEN_SECUNDARIO,
												        'OCDC' NOMBRE
                                        FROM DUMMY
										  UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        6 ORDEN_SECUNDARIO,
												        'CDC1' NOMBRE
                                        FROM DUMMY ";
                    }

                    if (Version >= 900000)
                    {
                        sConsulta += @" UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OBIN' NOMBRE
                                        FROM DUMMY
										  UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OBBQ' NOMBRE
                                        FROM DUMMY
										  UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OSBQ' NOMBRE
                                        FROM DUMMY
										  UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OIBQ' NOMBRE 
                                        FROM DUMMY 
                                        UNION 
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'OEDG' NOMBRE 
                                        FROM DUMMY 
                                        UNION 
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'EDG1' NOMBRE 
                                        FROM DUMMY 
                                        UNION 
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'ITM2' NOMBRE 
                                        FROM DUMMY 
                                         UNION
                                        SELECT 2 ORDEN_PRIMARIO,
                                                1 ORDEN_SECUNDARIO,
												'OBSL' NOMBRE 
                                        FROM DUMMY 
                                         UNION
                                        SELECT 2 ORDEN_PRIMARIO,
                                                1 ORDEN_SECUNDARIO,
												'OBCD' NOMBRE 
                                        FROM DUMMY 
                                         UNION
                                        SELECT 2 ORDEN_PRIMARIO,
                                                1 ORDEN_SECUNDARIO,
												'OUOM' NOMBRE 
                                        FROM DUMMY 
                                         UNION
                                        SELECT 2 ORDEN_PRIMARIO,
                                                1 ORDEN_SECUNDARIO,
												'UGP1' NOMBRE 
                                        FROM DUMMY 
                                         UNION
                                        SELECT 2 ORDEN_PRIMARIO,
                                                1 ORDEN_SECUNDARIO,
												'ITM9' NOMBRE
                                        FROM DUMMY 
                                         UNION
                                        SELECT 2 ORDEN_PRIMARIO,
                                                1 ORDEN_SECUNDARIO,
												'ITM12' NOMBRE 
                                        FROM DUMMY ";
                    }
                    if (Version >= 910000)
                    {
                        sConsulta += @" UNION
									            SELECT
												        2 ORDEN_PRIMARIO,
												        1 ORDEN_SECUNDARIO,
												        'CRD8' NOMBRE 
                                        FROM DUMMY ";
                    }

                    if (ObtenerTablasTallaColor(out qTablasTallaColor))
                    {
                        int j = 1;
                        foreach (var item in qTablasTallaColor)
                        {
                            sConsulta += " UNION " +
                                        "SELECT 3 ORDEN_PRIMARIO, " +
                                        "       " + j + " ORDEN_SECUNDARIO, " +
                                        "       " + "'@" + item + "'" + " NOMBRE " + 
                                        " FROM DUMMY ";
                            j++;
                        }
                    }
                    else
                        sError = "Error al obtener datos de talla y color";

                    sConsulta += "ORDER BY   1, 2, 3";
                }

                // If the query fails, RegresarResultado returns null and the next line throws; the
                // catch then replaces the query error in sError with that exception's text.
                oDatos = RegresarResultado(sConsulta, "Tablas");

                // An empty result means there is nothing to script, and it is reported with its
                // own message.
                if (oDatos.Tables["Tablas"].Rows.Count == 0)
                {
                    sError = "No se han inicializado las tablas de instalación";
                    return false;
                }

                if(sTipoServidor.Equals("SQL")) // Instalación en servidores de SQL
                {
                    // GenerarScriptSQL throws at the first listed name missing from the database
                    // and returns false with that name in sError.
                    if (!GenerarScriptSQL(oDatos))
                        return false;
                }
                else //Instalación en servidores de HANA
                {
                    // Names are copied in the query's order, which is the order in which
                    // CrearScriptHANA writes the tables.
                    i = 0;
                    TablasAInstalar = new string[oDatos.Tables["Tablas"].Rows.Count];
                    foreach (DataRow dr in oDatos.Tables["Tablas"].Rows)
                    {
                        TablasAInstalar[i] = dr["NOMBRE"].ToString();
                        i++;
                    }

                    // The HANA script is written straight to the temp file that is moved below.
                    if (!CrearScriptHANA(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, TablasAInstalar))
                        return false;

                }

                //INCLUIMOS SENTENCIAS EXTRAS PARA DESHACER CAMBIOS
                using (StreamWriter oInstalacion = File.AppendText(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion))
                {
                    // These two statements are T-SQL and are appended whatever the source dialect.
                    // Each is guarded by an existence test, so it does nothing on a target without
                    // the DOCENTRY column or the OCRD_ABS_ENTRY index. GenerarScriptTablas appends
                    // the same pair only when OCRD is listed.
                    oInstalacion.WriteLine(@"IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.[COLUMNS] A WHERE A.TABLE_NAME = 'OCRD' AND A.COLUMN_NAME = 'DOCENTRY')   
                                            BEGIN
                                                ALTER TABLE OCRD ALTER COLUMN DOCENTRY INT NULL
                                            END; ");
                    oInstalacion.WriteLine(@"IF  EXISTS (SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID(N'[dbo].[OCRD]') AND name = N'OCRD_ABS_ENTRY')
                                            BEGIN
                                                DROP INDEX [OCRD_ABS_ENTRY] ON [dbo].[OCRD]
                                            END ");
                }

                //MOVEMOS EL ARCHIVO A LA RUTA FTP
                if (File.Exists(sRutaFTP + @"\" + sArchivoExportacion))
                    File.Delete(sRutaFTP + @"\" + sArchivoExportacion);

				// The script is moved as a plain file; this entry point applies no zip or
				// password.
				File.Move(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, sRutaFTP + @"\" + sArchivoExportacion);

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return false;
            }
            finally
            {
                oDatos = null;
                qTablasTallaColor = null;
            }
        }
        /// <summary>
        /// Builds a SQL Server creation script for HANA tables from the PUBLIC catalog views. For
        /// each table in order it appends a header, a CREATE TABLE with mapped column types, a
        /// clustered primary-key constraint, and CREATE INDEX statements for the remaining indexes.
        /// After all tables it appends every DF_&lt;table&gt;_&lt;column&gt; default constraint in
        /// one block. The file is deleted first and written in UTF-8, one append per table and one
        /// for all defaults.
        /// </summary>
        private bool CrearScriptHANA(string sArchivo, string[] sTablas)
        {
            // GENERAR SCRIPT PARA LA CREACIÓN DE LAS TABLAS
            string sScriptTabla = "";
            string sConsulta = "";
            int i;
            DataSet oDatos = null;

            try
            {
                // Deleting first makes the appends below start from an empty file instead of
                // adding to an older script.
                if (File.Exists(sArchivo))
                {
                    File.Delete(sArchivo);
                }
                oDatos = new DataSet();
                // One timestamp is used in every table header of this run.
                DateTime dSysDate = DateTime.Now;

                // RECORRER LAS TABLAS QUE NECESITEMOS INSTALAR 
                for (i = 0; i < sTablas.GetLength(0); i++)
                {
                    sScriptTabla = "/****** Object:  Table [dbo].[" + sTablas[i] + "]    Script Date: " + dSysDate + " ******/" + Environment.NewLine +
                           "SET ANSI_NULLS ON" + Environment.NewLine +
                           "GO" + Environment.NewLine +
                           "SET QUOTED_IDENTIFIER ON " + Environment.NewLine +
                           "GO" + Environment.NewLine;

                    sScriptTabla = sScriptTabla + "CREATE TABLE " + "[dbo].[" + sTablas[i] + "](" + Environment.NewLine;

                    // OBTENER DE LAS TABLAS SUS COLUMNAS AGREGARLAS AL SCRIP DE CREACIÓN
                    sConsulta = "SELECT\t" +
                            "DISTINCT A.SEARCHABLE CADENA, " +
                            "B.POSITION POSICION, " +
                            "B.COLUMN_NAME NOMBRE_COLUMNA, " +
                            "B.DATA_TYPE_NAME TIPO_DATO, " +
                            "B.LENGTH TAMANO, " +
                          @"CASE 
                            WHEN    B.IS_NULLABLE = 'FALSE' THEN 'NOT NULL' ELSE '' END ES_NULL, 
                            B.DEFAULT_VALUE  VALOR_DEFAULT, 
                            B.INDEX_TYPE TIPO_INDEX, 
                            B.CS_DATA_TYPE_NAME TIPO_DATO_CS " +
                            "FROM " +
                            @"""PUBLIC""" + "." + @"""TABLE_COLUMNS"" B " +
                            "JOIN\t" +
                            @"""PUBLIC""" + "." + @"""DATA_TYPES"" A " +
                            "ON (B.DATA_TYPE_ID=A.TYPE_ID) " +
                            "WHERE " +
                            " B.TABLE_NAME =" + "'" + sTablas[i] + "'" +
                            " AND B.SCHEMA_NAME=" + "'" + sBaseDatos + "'" +
                            " ORDER BY POSITION";
                    // Reads every column of the table in this schema, ordered by POSITION.
                    // SEARCHABLE from DATA_TYPES comes back as CADENA and decides below whether a
                    // column is written with a length and collation.
                    oDatos = RegresarResultado(sConsulta, "Columnas");

                    // A failed query (null) or a table with no columns in the catalog leaves the
                    // CREATE TABLE with no column lines.
                    if (oDatos != null && oDatos.Tables["Columnas"].Rows.Count > 0)
                    {
                        foreach (DataRow dw in oDatos.Tables["Columnas"].Rows)
                        {
                            // HANA type names that SQL Server lacks are renamed; other names such
                            // as NVARCHAR, DECIMAL or DATE are written unchanged.
                            var sTipoDato = dw["TIPO_DATO"].ToString();

                            // Transformar tipos de datos a los de SQL
                            switch (sTipoDato)
                            {
                                case "INTEGER":
                                    sTipoDato = "INT";
                                    break;
                                case "NCLOB":
                                    sTipoDato = "NTEXT";
                                    break;
                                case "TIMESTAMP":
                                    sTipoDato = "DATETIME";
                                    break;
                                case "BLOB":
                                    sTipoDato = "IMAGE";
                                    break;
                                default:
                                break;
                            }

                            // CADENA '3' marks a string type, so its length and a fixed collation
                            // follow: a 50-character NVARCHAR column Name that allows nulls
                            // becomes '[Name] [NVARCHAR] (50) COLLATE
                            // SQL_Latin1_General_CP850_CI_AS  NULL,'. DECIMAL always gets (19, 6)
                            // whatever its HANA precision, and other types get no size.
                            // IS_NULLABLE 'FALSE' gives NOT NULL, anything else NULL.
                            sScriptTabla = sScriptTabla + "[" + dw["NOMBRE_COLUMNA"].ToString() + "]" + " [" + sTipoDato + "]" + // NOMBRE DE COLUMNA Y TIPO DE DATO
                                (dw["CADENA"].ToString() == "3" ? " (" + dw["TAMANO"].ToString() + ")" + " COLLATE SQL_Latin1_General_CP850_CI_AS" : dw["TIPO_DATO"].ToString() == "DECIMAL" ? "(19, 6)" : "") + // TAMAÑO DE COLUMNA Y COLLATE
                                "  " + (dw["ES_NULL"].ToString() == "NOT NULL" ? dw["ES_NULL"].ToString() : "NULL") + "," +
                                Environment.NewLine;
                        }
                    }

                    // OBTENER LAS LLAVES PRIMARIAS DE LA TABLA PARA AGREGAR AL SCRIPT
                    sConsulta = "SELECT \r\nC.COLUMN_NAME NOMBRE_COLUMNA_PRIMARY, C.ASCENDING_ORDER ORDEN " +
                            "FROM \"PUBLIC\".\"INDEX_COLUMNS\" C " +
                            "WHERE " +
                            " C.TABLE_NAME =" + "'" + sTablas[i] + "'" +
                            " AND C.SCHEMA_NAME=" + "'" + sBaseDatos + "'" +
                            " AND C.CONSTRAINT=" + "'PRIMARY KEY' " +
                            "ORDER " +
                            " BY POSITION";
                    // Primary-key columns in key order. When there are none, the table is closed
                    // without a constraint.
                    oDatos = RegresarResultado(sConsulta, "Llaves");
                    if (oDatos != null && oDatos.Tables["Llaves"].Rows.Count > 0)
                    {
                        // iLongitud counts down from the key's column count, so only the last
                        // column is written without a trailing comma.
                        int iLongitud = oDatos.Tables["Llaves"].Rows.Count;

                        // User tables, whose names contain '@', get the '@' replaced by 'K' and
                        // '_PR' appended, e.g. '@SO1_01SUCURSAL' gives 'KSO1_01SUCURSAL_PR'; other
                        // tables get '<table>_PRIMARY'.
                        if (sTablas[i].Contains('@'))
                        {
                            sScriptTabla = sScriptTabla + "CONSTRAINT [" + sTablas[i].Replace('@', 'K') + "_PR] PRIMARY KEY CLUSTERED " + Environment.NewLine +
                                    "(" + Environment.NewLine;
                        }
                        else
                        {
                            sScriptTabla = sScriptTabla + "CONSTRAINT [" + sTablas[i] + "_PRIMARY] PRIMARY KEY CLUSTERED " + Environment.NewLine +
                                    "(" + Environment.NewLine;
                        }

                        foreach (DataRow dw in oDatos.Tables["Llaves"].Rows)
                        {
                            // ASCENDING_ORDER 'TRUE' gives ASC and any other value gives DESC. The
                            // column name is bracketed, so '[ItemCode]ASC' needs no space.
                            sScriptTabla = sScriptTabla + "[" + dw["NOMBRE_COLUMNA_PRIMARY"].ToString() + "]" +
                                (dw["ORDEN"].ToString() == "TRUE" ? "ASC" : "DESC");
                            iLongitud--;
                            if (iLongitud != 0)
                            {
                                sScriptTabla += ",";
                            }
                            sScriptTabla += Environment.NewLine;
                        }
                        sScriptTabla = sScriptTabla + ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON, DATA_COMPRESSION = NONE)" + Environment.NewLine;
                    }
                    // This parenthesis closes the CREATE TABLE column list, and GO ends the batch
                    // before any index statement.
                    sScriptTabla = sScriptTabla + ")" + Environment.NewLine +
                        "GO" + Environment.NewLine;

                    // CONSULTA PARA OBTENER LOS ÍNDICES DE LA TABLA (APARTE DE LAS PRIMARY KEY)
                    sConsulta = "SELECT DISTINCT D.INDEX_NAME NOMBRE_INDEX, D.CONSTRAINT CONSTRAINT " +
                        "   FROM  \"PUBLIC\".\"INDEXES\" D" +
                        "   WHERE " +
                        " D.TABLE_NAME =" + "'" + sTablas[i] + "'" +
                        " AND D.SCHEMA_NAME=" + "'" + sBaseDatos + "' " +
                        " AND D.CONSTRAINT<>'PRIMARY KEY' UNION SELECT DISTINCT D.INDEX_NAME NOMBRE_INDEX, D.CONSTRAINT CONSTRAINT" +
                        "   FROM  \"PUBLIC\".\"INDEXES\" D" +
                        "   WHERE " +
                        " D.TABLE_NAME =" + "'" + sTablas[i] + "'" +
                        " AND D.SCHEMA_NAME=" + "'" + sBaseDatos + "' " +
                        " AND D.CONSTRAINT IS NULL" + " AND D.INDEX_TYPE <> 'FULLTEXT'";
					// CONSULTA PARA OBTENER LOS INDICES DE LA TABLA (Se excluyen los indices Full Text, no soportados por SBO)
                    oDatos = RegresarResultado(sConsulta, "Index");

                    // The index query returns indexes backed by a non-primary constraint plus
                    // indexes with no constraint that are not FULLTEXT; DISTINCT and UNION remove
                    // duplicate names.
                    if (oDatos != null && oDatos.Tables["Index"].Rows.Count > 0)
                    {
                        foreach (DataRow dw in oDatos.Tables["Index"].Rows)
                        {
                            // A non-empty CONSTRAINT value gives a UNIQUE NONCLUSTERED index; a
                            // null one gives a plain NONCLUSTERED index.
                            if (dw["CONSTRAINT"].ToString() != "")
                            {
                                sScriptTabla = sScriptTabla + "CREATE UNIQUE NONCLUSTERED INDEX [" + dw["NOMBRE_INDEX"].ToString() + "] ON [dbo].[" + sTablas[i] + "] " + Environment.NewLine +
                                    "( " + Environment.NewLine;

                                // OBTENER LAS COLUMNAS QUE SE NECESITAN PARA EL INDEX
                                sConsulta = "SELECT " +
                                    "D.COLUMN_NAME NOMBRE_COLUMNA_PRIMARY, D.ASCENDING_ORDER ORDEN " +
                                " FROM \"PUBLIC\".\"INDEX_COLUMNS\" D " +
                                " WHERE " +
                                " D.TABLE_NAME =" + "'" + sTablas[i] + "'" +
                                " AND D.SCHEMA_NAME=" + "'" + sBaseDatos + "' " +
                                " AND D.INDEX_NAME=" + "'" + dw["NOMBRE_INDEX"].ToString() + "'";
                                // oDatos is reassigned inside the loop over the earlier index
                                // result. The foreach keeps enumerating the rows it started with,
                                // because its collection expression was evaluated once at the
                                // start.
                                oDatos = RegresarResultado(sConsulta, "Columnas_index");

                                if (oDatos != null && oDatos.Tables["Columnas_index"].Rows.Count > 0)
                                {
                                    int iLongitud = oDatos.Tables["Columnas_index"].Rows.Count;

                                    foreach (DataRow dz in oDatos.Tables["Columnas_index"].Rows)
                                    {
                                        // Each column is written as '[col] ASC' or '[col] DESC',
                                        // with a comma after every column but the last.
                                        sScriptTabla = sScriptTabla + "[" + dz["NOMBRE_COLUMNA_PRIMARY"].ToString() + "] " + (dz["ORDEN"].ToString() == "TRUE" ? "ASC" : "DESC");
                                        iLongitud--;
                                        if (iLongitud != 0)
                                        {
                                            sScriptTabla += ",";
                                        }
                                        sScriptTabla += Environment.NewLine;
                                    }
                                }

                                sScriptTabla = sScriptTabla + ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)" + Environment.NewLine +
                                    "GO" + Environment.NewLine;
                            }
                            else
                            {
                                sScriptTabla = sScriptTabla + "CREATE NONCLUSTERED INDEX [" + dw["NOMBRE_INDEX"].ToString() + "] ON [dbo].[" + sTablas[i] + "] " + Environment.NewLine +
                                    "( " + Environment.NewLine;

                                // OBTENER LAS COLUMNAS QUE SE NECESITAN PARA EL INDEX
                                sConsulta = "SELECT " +
                                    "D.COLUMN_NAME NOMBRE_COLUMNA_PRIMARY, D.ASCENDING_ORDER ORDEN " +
                                " FROM \"PUBLIC\".\"INDEX_COLUMNS\" D " +
                                " WHERE " +
                                " D.TABLE_NAME =" + "'" + sTablas[i] + "'" +
                                " AND D.SCHEMA_NAME=" + "'" + sBaseDatos + "' " +
                                " AND D.INDEX_NAME=" + "'" + dw["NOMBRE_INDEX"].ToString() + "'";
                                oDatos = RegresarResultado(sConsulta, "Columnas_index");

                                if (oDatos != null && oDatos.Tables["Columnas_index"].Rows.Count > 0)
                                {
                                    int iLongitud = oDatos.Tables["Columnas_index"].Rows.Count;

                                    foreach (DataRow dz in oDatos.Tables["Columnas_index"].Rows)
                                    {
                                        // In this branch each column already ends with a newline,
                                        // so a separating comma lands on its own line, e.g. '[A]
                                        // ASC', ',', '[B] ASC'; T-SQL ignores the line breaks.
                                        sScriptTabla = sScriptTabla + "[" + dz["NOMBRE_COLUMNA_PRIMARY"].ToString() + "] " + (dz["ORDEN"].ToString() == "TRUE" ? "ASC" : "DESC") + Environment.NewLine;
                                        iLongitud--;
                                        if (iLongitud != 0)
                                        {
                                            sScriptTabla += ",";
                                        }
                                        sScriptTabla += Environment.NewLine;
                                    }
                                }

                                sScriptTabla = sScriptTabla + ")WITH (PAD_INDEX  = OFF, STATISTICS_NORECOMPUTE  = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS  = ON, ALLOW_PAGE_LOCKS  = ON)" + Environment.NewLine +
                                    "GO" + Environment.NewLine;
                            }
                        }
                    }
                    else
                    {
                        // A table without further indexes ends with an extra GO.
                        sScriptTabla = sScriptTabla + Environment.NewLine +
                        "GO" + Environment.NewLine + Environment.NewLine;
                    }
                    // Each table block is written as soon as it is complete and the buffer is
                    // cleared, so a later failure leaves the tables already written in the file.
                    File.AppendAllText(sArchivo, sScriptTabla, Encoding.UTF8);
                    sScriptTabla = "";
                }

                // LOS VALORES DEFAULT DE LAS COLUMNAS SE AGREGAN UNA VEZ QUE SE CREEN TODAS LAS TABLAS, YA QUE PUEDEN REFERENCIAR TABLAS AUN NO CREADAS
                for (i = 0; i < sTablas.GetLength(0); i++)
                {
                    // OBTENER EL DEFAULT DE CADA COLUMNA EN LAS TABLAS
                    sConsulta = "SELECT\t" +
                            "DISTINCT A.POSITION POSICION, " +
                            "A.COLUMN_NAME NOMBRE_COLUMNA, " +
                            "A.DEFAULT_VALUE  VALOR_DEFAULT," +
                            "B.SEARCHABLE CADENA " +
                            "FROM " +
                            @"""PUBLIC""" + "." + @"""TABLE_COLUMNS"" A " +
                            "JOIN\t" +
                            @"""PUBLIC""" + "." + @"""DATA_TYPES"" B " +
                            "ON (A.DATA_TYPE_ID=B.TYPE_ID) " +
                            "WHERE " +
                            "A.TABLE_NAME =" + "'" + sTablas[i] + "'" +
                            " AND A.SCHEMA_NAME=" + "'" + sBaseDatos + "' " +
                            "ORDER BY POSITION ";
                    // Reads defaults and the string marker again for each table. The constraint
                    // names built here must match the ones CrearScriptEliminarTablaHANA drops.
                    oDatos = RegresarResultado(sConsulta, "Valores");

                    if (oDatos != null && oDatos.Tables["Valores"].Rows.Count > 0)
                    {                        
                        foreach (DataRow dw in oDatos.Tables["Valores"].Rows)
                        {
                            // Columns without a default add nothing.
                            if (!string.IsNullOrEmpty(dw["VALOR_DEFAULT"].ToString()))
                            {
                                // String columns get the default in single quotes with embedded
                                // quotes doubled, so x'y becomes ('x''y'); other types get double
                                // parentheses, so 0 becomes ((0)). The constraint is named
                                // DF_<table>_<column>.
                                sScriptTabla = sScriptTabla + "ALTER TABLE [dbo].[" + sTablas[i] + "] ADD CONSTRAINT [DF_" + sTablas[i] + "_" + dw["NOMBRE_COLUMNA"].ToString() + "] DEFAULT" +
                                   (dw["CADENA"].ToString() == "3" ? "('" + dw["VALOR_DEFAULT"].ToString().Replace("'", "''") + "')" : "((" + dw["VALOR_DEFAULT"].ToString() + "))") + //VALOR DEFAULT
                                   " FOR [" + dw["NOMBRE_COLUMNA"].ToString() + "]" + Environment.NewLine +
                                   "GO" + Environment.NewLine;
                            }
                        }
                    }
                }

                // The defaults of all tables go out in one append at the end, after every CREATE
                // TABLE block.
                File.AppendAllText(sArchivo, sScriptTabla, Encoding.UTF8);

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return false;
            }
            finally
            {
                sScriptTabla = "";
                sConsulta = "";
                i = 0;
                oDatos = null;
            }

        }

        /// <summary>
        /// Builds the matching SQL Server drop script. For each table in order it drops every
        /// DF_&lt;table&gt;_&lt;column&gt; default whose HANA column has a non-empty default, each
        /// guarded by an existence test, and then drops the table if it exists. The names must stay
        /// in step with CrearScriptHANA. The file is deleted first and each table's block is
        /// appended in UTF-8.
        /// </summary>
        private bool CrearScriptEliminarTablaHANA(string sArchivo, string[] sTablas)
        {
            // DEFAULTS
            // ELIMINAR LA TABLA EN CASO DE QUE EXISTA
            string sScriptEliminarTabla = "";
            string sConsulta = "";
            int i;
            DataSet oDatos = null;

            try
            {
                // Deleting first makes the appends below start from an empty file.
                if (File.Exists(sArchivo))
                {
                    File.Delete(sArchivo);
                }

                DateTime dSysDate = DateTime.Now;

                // RECORRER TODAS LAS CONSTRAINTS AL FINAL PARA QUE LAS ELIMINE EN CASO DE EXISTIR
                for (i = 0; i < sTablas.GetLength(0); i++)
                {
                    sConsulta = "SELECT\t" +
                            "DISTINCT  A.POSITION POSICION, " +
                            "A.COLUMN_NAME NOMBRE_COLUMNA, " +
                            "A.DEFAULT_VALUE  VALOR_DEFAULT " +
                            "FROM " +
                            @"""PUBLIC""" + "." + @"""TABLE_COLUMNS"" A " +
                            "WHERE " +
                            "A.TABLE_NAME =" + "'" + sTablas[i] + "'" +
                            " AND A.SCHEMA_NAME=" + "'" + sBaseDatos + "' " +
                            " AND A.DEFAULT_VALUE<>''" +
                            " ORDER BY POSITION";
                    // Only columns whose HANA default is not empty are read, which is the same set
                    // of columns that CrearScriptHANA gives a default constraint.
                    oDatos = RegresarResultado(sConsulta, "Valores_Default");

                    if (oDatos != null && oDatos.Tables["Valores_Default"].Rows.Count > 0)
                    {
                        foreach (DataRow dw in oDatos.Tables["Valores_Default"].Rows)
                        {
                            String sNombreConstraint = "DF_" + sTablas[i] + "_" + dw["NOMBRE_COLUMNA"].ToString();

                            // sysobjects type 'D' is a default constraint. The test lets the
                            // script run on a target where the constraint does not exist.
                            sScriptEliminarTabla = sScriptEliminarTabla + "IF  EXISTS (SELECT * FROM dbo.sysobjects WHERE id = OBJECT_ID(N'[" + sNombreConstraint + "]') AND type = 'D')"
                                + Environment.NewLine +
                                "BEGIN" + Environment.NewLine +
                                "ALTER TABLE [dbo].[" + sTablas[i] + "] DROP CONSTRAINT [" + sNombreConstraint + "]" + Environment.NewLine +
                                "END" + Environment.NewLine + Environment.NewLine +
                                "GO" + Environment.NewLine + Environment.NewLine;
                        }
                    }

                    // Defaults are dropped before their table, and DROP TABLE is guarded the same
                    // way, so the script can be run more than once.
                    sScriptEliminarTabla = sScriptEliminarTabla + "/****** Object:  Table [dbo].[" + sTablas[i] + "]    Script Date: " + dSysDate + " ******/" + Environment.NewLine +
                            "IF" + @"  EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[" + sTablas[i] + @"]') AND type in (N'U'))" + Environment.NewLine +
                            "DROP TABLE [dbo].[" + sTablas[i] + "]" + Environment.NewLine +
                            "GO" + Environment.NewLine + Environment.NewLine;

                    // Each table's block is appended as soon as it is built.
                    File.AppendAllText(sArchivo, sScriptEliminarTabla, Encoding.UTF8);
                    sScriptEliminarTabla = "";
                }

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return false;
            }
        }


        /// <summary>
        /// Runs bcp.exe from sRutaServicioWeb with sComando as its whole argument string, waits for
        /// it without a time limit, and reports success only if sArchivo exists afterwards; bcp's
        /// exit code is not read. On failure the command is copied into sError with the -P value
        /// replaced by asterisks.
        /// </summary>
        private bool CrearArchivoExportacion(string sArchivo, string sComando, bool bUseShellExecute )
        {
            Process sProceso;

            try
            {

                // Deleting the target first makes the existence test below prove that this bcp run
                // created the file; otherwise a file from an earlier run would count as success.
                if (File.Exists(sArchivo))
                    File.Delete(sArchivo);

				sProceso = new Process();

                // Neither stream is redirected. .NET requires this when UseShellExecute is true,
                // so the caller may pass either value.
                sProceso.StartInfo.RedirectStandardError = false;
                sProceso.StartInfo.RedirectStandardOutput = false;

                // bcp.exe is taken from sRutaServicioWeb, not from PATH. A missing file makes
                // Start throw, and the catch handles it.
                sProceso.StartInfo.FileName = sRutaServicioWeb + @"\bcp.exe";
                // ExportarDatos and ExportarDatosEspecificos pass false; the other callers pass
                // true.
                sProceso.StartInfo.UseShellExecute = bUseShellExecute;
                // A console window is shown while bcp runs.
                sProceso.StartInfo.CreateNoWindow = false;

                sProceso.StartInfo.Arguments = sComando;
                sProceso.Start();

                sProceso.WaitForExit();
                sProceso.Dispose();
                if (!File.Exists(sArchivo))
                {
                    // The message is appended, so earlier text in sError is kept.
                    sError += "Error al crear el archivo " + sArchivo + Environment.NewLine + sComando.Replace(" -P" + sContraseñaBD, " -P*****");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString() + Environment.NewLine + sComando.Replace(" -P" + sContraseñaBD, " -P*****");
                return false;
            }
            finally
            {
                sProceso = null;
            }
        }

        /// <summary>
        /// Takes the first ten characters of sCadena, tries to parse them as a date in the current
        /// culture and, on success, writes a reformatted value to sFechaCorrecta. Returns false
        /// when the text is shorter than ten characters or does not parse; sFechaCorrecta then
        /// keeps the input unchanged.
        /// </summary>
        private bool EsDatoFecha(string sCadena, out String sFechaCorrecta)
        {
            sFechaCorrecta = sCadena;
            try
            {
                if (sCadena.Length >= 10)
                {
                    String sSoloFecha = sCadena.Substring(0, 10);
                    DateTime dFecha;
                    if (DateTime.TryParse(sSoloFecha, out dFecha))
                        sFechaCorrecta = dFecha.ToString("yyyy-MM-dd 00:mm:ss.ffff", System.Globalization.CultureInfo.InvariantCulture);
                    else
                        return false;
                }
                else
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString() + Environment.NewLine + sCadena;
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Writes the rows of sConsulta to sArchivo without bcp, in the same text layout: '\t*@*\t'
        /// between fields and a line holding '@*@' after each row, in UTF-16 little-endian. It
        /// first runs the query to learn its columns, then builds one or more SELECT statements
        /// that turn every column into text and concatenate a whole row on the server. It runs them
        /// and joins their one-column results row by row. On SQL Server all columns go into one
        /// statement; on HANA they are split into statements of 50 columns.
        /// </summary>
        private bool CrearArchivoExportacionHANAOLD(string sArchivo, string sConsulta, eTipoServidor oTipoServidor)
        {
            string sBitacora = "";
            string sSql = "";
            string sPatchAnteponerColumnas;
            int iCol;
            DataSet oDatos;
            string sConcatena = "";
            string sNombreFuncionISNULL = "ISNULL";
            string sConcatenado = "+";
            string sSalidaCadenaSinValorNull = "";
            List<string> lConsultas = new List<string>();
            List<DataTable> dtSobrantes = new List<DataTable>();
            int iLimiteOracionSql = -1;
            int iContAuxiliar = 0;
            DataSet oResultado = null;

            try
            {
                if (File.Exists(sArchivo))
                    File.Delete(sArchivo);

                // Only HANA changes the syntax: IFNULL and || replace ISNULL and +, everywhere in
                // the query text, and the 50-column limit applies. On SQL Server the limit stays
                // -1, which the counter never reaches.
                switch(oTipoServidor){
                    case eTipoServidor.SQL:
                        break;
                    case eTipoServidor.HANA: //Se realiza el cambio a la sintaxis de HANA
                        sNombreFuncionISNULL = "IFNULL";
                        sConcatenado = "||";
                        iLimiteOracionSql = 50;
                        sConsulta = sConsulta.Replace("ISNULL", "IFNULL").Replace("+", "||");
                        break;
                }

                // For the joined OBTQ and OSRQ queries, the extra column from the joined table is
                // cut out so the probe returns only the columns of A, and every generated column
                // reference gets the prefix 'A.'. On HANA an expression for the cut column is
                // appended when each statement is closed.
                if (oTipoServidor == eTipoServidor.HANA)
                {
                    if (sConsulta.Contains("OBTQ A"))
                    {
                        sPatchAnteponerColumnas = "A.";
                        sConsulta = sConsulta.Replace(", B.\"DistNumber\" U_SO1_01CADENAR1", "");
                    }
                    else if (sConsulta.Contains("OSRQ A"))
                    {
                        sPatchAnteponerColumnas = "A.";
                        sConsulta = sConsulta.Replace(", B.\"Location\" U_SO1_01CADENAR1", "");
                    }
                    else
                        sPatchAnteponerColumnas = "";
                }
                else
                {
                    // The SQL Server tests look for the bracketed table names and cut the
                    // upper-case fragments exactly as RegresarTablasInstalacion writes them; any
                    // other spelling is left in place.
                    if (sConsulta.Contains("[OBTQ]"))
                    {
                        sPatchAnteponerColumnas = "A.";
                        sConsulta = sConsulta.Replace(", B.DISTNUMBER U_SO1_01CADENAR1", "");
                    }
                    else if (sConsulta.Contains("[OSRQ]"))
                    {
                        sPatchAnteponerColumnas = "A.";
                        sConsulta = sConsulta.Replace(", B.LOCATION U_SO1_01CADENAR1", "");
                    }
                    else
                        sPatchAnteponerColumnas = "";
                }
                
                // The probe loads the complete result just to read the column names, their .NET
                // types and whether there is any row.
                oDatos = RegresarResultado(sConsulta, "Datos");

                // Null means the query failed, and RegresarResultado has already stored the error.
                if (oDatos == null)
                    return false;

                if (oDatos.Tables["Datos"].Rows.Count > 0)
                {
                    sSql = "SELECT ";
                    // iCol counts columns from 1, so equality with Columns.Count marks the last
                    // column, which gets no trailing separator.
                    iCol = 0;

                    foreach (DataColumn dColumna in oDatos.Tables["Datos"].Columns)
                    {                      
						iCol++;

                        if(iCol.Equals(oDatos.Tables["Datos"].Columns.Count))
                            sSalidaCadenaSinValorNull = "";
                        else
                            sSalidaCadenaSinValorNull = " CHAR(9) " + sConcatenado + " '*@*' " + sConcatenado + " CHAR(9) " + sConcatenado;

                        switch (dColumna.DataType.ToString())
                        {
							// Binary columns are written as an empty field.
							case "System.Byte[]"://Colmnas tipo blob, se envían en blanco (no hay posibilidad de serializarlo a otro tipo)
								if(oTipoServidor == eTipoServidor.HANA)
									sConcatena = " '' " + sConcatenado + sSalidaCadenaSinValorNull;
								else
									sConcatena = " '' " + sConcatenado + " CHAR(9) " + (iCol.Equals(oDatos.Tables["Datos"].Columns.Count) ? "" : sConcatenado + " '*@*' " + sConcatenado + " CHAR(9) " + sConcatenado);
							break;                            
                            // Dates become eight-digit yyyymmdd text: CONVERT style 112 on SQL
                            // Server, TO_CHAR with 'YYYYMMDD' on HANA. A null date gives an empty
                            // field.
                            case "System.DateTime"://Colmnas tipo datetime, se envían en formato YYYYMMDD
                                if(oTipoServidor == eTipoServidor.HANA)
                                    sConcatena = " CAST(TO_CHAR((" + sNombreFuncionISNULL + "(" + sPatchAnteponerColumnas + "{0},'')),'YYYYMMDD') AS NVARCHAR) " + sConcatenado + sSalidaCadenaSinValorNull;
                                else
                                    sConcatena = " " + sNombreFuncionISNULL + "(CAST(CONVERT(VARCHAR(10), (" + sPatchAnteponerColumnas + "{0}),112) AS NVARCHAR),'') " + (iCol.Equals(oDatos.Tables["Datos"].Columns.Count) ? "" : sConcatenado + sSalidaCadenaSinValorNull);
                            break;
                            // Numbers become NVARCHAR text. On SQL Server a null gives an empty
                            // field; on HANA, IFNULL with 0 writes it as 0.
                            case "System.Int16": //Columnas tipo SQLShort
                            case "System.Int32": //Columnas tipo SQLInt
                            case "System.Double": //Columnas tipo SQLDouble
                            case "System.Decimal": //Columnas tipo SQLDecimal
                                if(oTipoServidor == eTipoServidor.HANA)
                                    sConcatena = " CAST(" + sNombreFuncionISNULL + "(" + sPatchAnteponerColumnas + "{0}, 0) AS NVARCHAR) " + sConcatenado + sSalidaCadenaSinValorNull;
                                else
                                    sConcatena = sNombreFuncionISNULL + "(CAST(" + sPatchAnteponerColumnas + "{0} AS NVARCHAR),'') " + (iCol.Equals(oDatos.Tables["Datos"].Columns.Count) ? "" : sConcatenado + sSalidaCadenaSinValorNull);
                                break;

                            // Any other type is cast to NVARCHAR(MAX) on SQL Server and to
                            // NVARCHAR on HANA, with null read as an empty string.
                            default: //Se cambiará a NVARCHAR y se tomara un Default en ''
                                if(oTipoServidor == eTipoServidor.HANA)
                                    sConcatena = " CAST(" + sNombreFuncionISNULL + "(" + sPatchAnteponerColumnas + "{0}, '') AS NVARCHAR) " + sConcatenado + sSalidaCadenaSinValorNull;
                                else
                                    sConcatena = " CAST(" + sNombreFuncionISNULL + "(" + sPatchAnteponerColumnas + "{0}, '') AS NVARCHAR(MAX)) " + (iCol.Equals(oDatos.Tables["Datos"].Columns.Count) ? "" : sConcatenado + sSalidaCadenaSinValorNull);
                                break;
                        }
                        // {0} becomes the column name in double quotes. Example on SQL Server with
                        // columns ItemCode (text) and OnHand (decimal) and the query SELECT * FROM
                        // [db]..[OITM]: the statement becomes SELECT  CAST(ISNULL("ItemCode", '')
                        // AS NVARCHAR(MAX)) + CHAR(9) + '*@*' + CHAR(9) +ISNULL(CAST("OnHand" AS
                        // NVARCHAR),'')  FROM [DB]..[OITM]. The query tail is upper-cased, quoted
                        // literals included.
                        sSql += string.Format(sConcatena, @"""" + dColumna.ColumnName + @"""");


                        // A statement is closed when the counter reaches the chunk limit or at the
                        // last column. Example on HANA with 120 columns: statements of 50, 50 and
                        // 20 columns, whose results are later joined side by side.
                        iContAuxiliar++;
                        if (iContAuxiliar.Equals(iLimiteOracionSql) || iCol.Equals(oDatos.Tables["Datos"].Columns.Count))
                        {
                            if(oTipoServidor == eTipoServidor.HANA)
                            {
                                if(sConsulta.ToUpper().Contains("OBTQ A"))
                                {
                                    sConsulta = sConsulta.Replace("SELECT A.*", "");
                                    sSql += " CHAR(9) " + sConcatenado + " '*@*' " + sConcatenado + " CHAR(9) " + sConcatenado + "CAST(" + sNombreFuncionISNULL + "(B.\"DistNumber\", '') AS NVARCHAR) " + sConcatenado + sSalidaCadenaSinValorNull;
                                }
                                else if(sConsulta.ToUpper().Contains("OSRQ A"))
                                {
                                    sConsulta = sConsulta.Replace("SELECT  A.* ", "");
                                    sSql += " CHAR(9) " + sConcatenado + " '*@*' " + sConcatenado + " CHAR(9) " + sConcatenado + "CAST(" + sNombreFuncionISNULL + "(B.\"Location\", 0) AS NVARCHAR) " + sConcatenado + sSalidaCadenaSinValorNull;
                                }
                                // Substring drops the final '||' left by the last template, and
                                // the query without its 'SELECT * ' becomes the FROM part. A chunk
                                // that ends before the last column keeps its trailing separator,
                                // so the joined chunks still read as one row.
                                sSql = sSql.Substring(0, sSql.Length - 2) + sConsulta.Replace("SELECT * ", " ");
                                
                            }
                            else
                            {
                                if(sConsulta.ToUpper().Contains("[OBTQ]"))
                                {
                                    sConsulta = sConsulta.ToUpper().Replace("SELECT *", "");
                                    sSql += @" " + sConsulta.ToUpper().Replace("SELECT A.* ", "");
                                }
                                else if(sConsulta.ToUpper().Contains("[OSRQ]"))
                                {
                                    sConsulta = sConsulta.ToUpper().Replace("SELECT * ", "");
                                    sSql += @" " + sConsulta.ToUpper().Replace("SELECT A.* ", "");
                                }
                                else
                                    sSql += @" " + sConsulta.ToUpper().Replace("SELECT * ", "");
                            }


                            // Each finished statement is stored, and the buffer restarts for the
                            // next chunk.
                            lConsultas.Add(sSql);
                            sSql = "SELECT ";
                            iContAuxiliar = 0;

                        }
                    }
                   

                    // Each statement returns one text column per row; the results are kept in
                    // chunk order.
                    foreach (string sQry in lConsultas)
                    {
                        sConsulta = sQry;
                        oResultado = RegresarResultado(sQry, "Prueba");
                        dtSobrantes.Add(oResultado.Tables["Prueba"]);
                    }

                    sBitacora = "";
                    // Rows are joined by position: row i of every chunk result is taken as the
                    // same source row, and the first result sets the row count.
                    for(int i = 0; i < dtSobrantes[0].Rows.Count; i++)
                    {
                        int j = 0;
                        while(j < dtSobrantes.Count)
                        {
                            try
                            {
                                // After the last chunk of a row, a line holding '@*@' is added,
                                // the same row marker the bcp commands use.
                                sBitacora = sBitacora + dtSobrantes[j].Rows[i][0].ToString() + (j.Equals(dtSobrantes.Count - 1) ? Environment.NewLine + @"@*@" + Environment.NewLine : "");
                            }
                            catch
                            {
                                // If appending a value throws, the text gathered so far is written
                                // out, the buffer is emptied and the same value is appended again;
                                // a second failure goes to the outer catch.
                                File.AppendAllText(sArchivo, sBitacora, new UnicodeEncoding(false, true));
                                sBitacora = "";
                                sBitacora = sBitacora + dtSobrantes[j].Rows[i][0].ToString() + (j.Equals(dtSobrantes.Count - 1) ? Environment.NewLine + @"@*@" + Environment.NewLine : "");
                            }
                            j++;
                        }
                    }

                    // UnicodeEncoding(false, true) is UTF-16 little-endian with a byte-order mark,
                    // the Unicode family that bcp -w also writes.
                    File.AppendAllText(sArchivo, sBitacora, new UnicodeEncoding(false, true));
                    return true;
                }

                // With no rows, an empty file is still created, so the package has an entry for
                // the table.
                sBitacora = "";
                File.AppendAllText(sArchivo, sBitacora, new UnicodeEncoding(false, true));
                return true;
            }
            catch (Exception ex)
            {
                // The exception is appended together with the statement last assigned to
                // sConsulta; during the run loop that is the chunk statement being executed.
                sError = sError + ex.ToString() + Environment.NewLine + sConsulta;
                return false;
            }
            finally
            {
                sConsulta = "";
                sBitacora = "";
                iCol = 0;
                oDatos = null;
            }
        }
		
		/// <summary>
		/// Streams the result of sConsulta over ODBC straight into sArchivo as UTF-16 text: fields
		/// are separated by '\t*@*\t' and each row is followed by a line holding '@*@'. Dates are
		/// written as yyyyMMdd, doubles and decimals with '.' as decimal mark, binary columns as
		/// empty fields, and everything else with ToString, where a null becomes an empty field.
		/// Returns false with the exception and the query in sError.
		/// </summary>
		private bool CrearArchivoExportacionHANA(string sArchivo, string sConsulta)
        {
            int iCol;
                        
            DateTime dCalendario = DateTime.Now;  // Establece una fecha mínima aceptable en SBO
            System.IO.StreamWriter file = null;
            System.Globalization.CultureInfo mxCulture = null;

            try
            {
                if (File.Exists(sArchivo))
                    File.Delete(sArchivo);

                // Si no tiene el calendario arabe, establecemos la fecha que necesitemos: si tiene el calendario arabe, no es necesario establecer la fecha, solamente el formato es el que se ocupa
                if(!bCalendarioArabe){
                    // Dates at or before this minimum are all written as the same fixed
                    // eight-digit value, so earlier dates never reach the file.
                    dCalendario = DateTime.ParseExact("19000101", "yyyyMMdd", null); 
                }else{
                    // With the Arabic-calendar flag, dates are formatted with the es-MX culture
                    // and are not clamped.
                    mxCulture = new System.Globalization.CultureInfo("es-MX");
                }

                // Si el servidor no es SQL, se aplica la sintaxis para tines de HANA
                if (sTipoServidor.ToUpper() == "HANA")
                    sConsulta = sConsulta.Replace("ISNULL", "IFNULL").Replace("+", "||");

                // The query is appended to sError before it runs, so after a successful call Error
                // still contains it.
                sError = sError + sConsulta + Environment.NewLine;              
                using (OdbcConnection cCon = new OdbcConnection(sCadenaConexionHANA))
                {
                    using (OdbcCommand cCmd = new OdbcCommand(sConsulta, cCon))
                    {                        
                        cCon.Open();
                        using (OdbcDataReader dr = cCmd.ExecuteReader())
                        {
                            // Encoding.Unicode is UTF-16 little-endian. The file is created only
                            // after the query has executed, so a failing query leaves no file.
                            file = new System.IO.StreamWriter(sArchivo, false, Encoding.Unicode);

                            while (dr.Read())
                            {
                                // Example with three columns: iCol is decremented to 2, 1 and 0 in
                                // turn, so the separator follows the first two fields and not the
                                // third.
                                iCol = dr.FieldCount; // Se toma la segunda variable idCol como referencia de las columnas contenidas en la consulta que devuelve DataReader, pues la primera (idxCol) se incrementa conforme se lee cada una de las columnas en el SELECT

                                for (int idxCol = 0; idxCol < dr.FieldCount; idxCol++)
                                {
                                    iCol--; // Se le va restando 1 porque las columnas en el DataReader cuentan desde el 0 y en el DataSet se toman a partir del 1                                                                                                                                
                                    switch (dr.GetFieldType(idxCol).Name)
                                    {
                                        case "DateTime":
                                            // Si no tiene el calendario arabe, establecemos la fecha que necesitemos, al no existir debemos de dar formato a la fecha, ya que la fecha

                                            if(!bCalendarioArabe){
                                                // Null dates give an empty field; a date at or
                                                // before dCalendario gives the fixed minimum value.
                                                file.Write((dr.IsDBNull(idxCol) ? "" : Convert.ToDateTime(dr.GetValue(idxCol)).CompareTo(dCalendario) <= 0 ? "19000101" : Convert.ToDateTime(dr.GetValue(idxCol)).ToString("yyyyMMdd")) + (iCol != 0 ? "\t*@*\t" : ""));
                                            }else{
                                                file.Write((dr.IsDBNull(idxCol) ? "" : Convert.ToDateTime(dr.GetValue(idxCol)).ToString("yyyyMMdd", mxCulture) ) + (iCol != 0 ? "\t*@*\t" : ""));
                                            }
                                            break;
                                        case "Double":
                                            // ToString uses the current culture; replacing ','
                                            // with '.' turns 1234,5 into 1234.5 where that culture
                                            // uses a decimal comma.
                                            file.Write((dr.IsDBNull(idxCol) ? "" : Convert.ToDouble(dr.GetValue(idxCol)).ToString().Replace(",", ".")) + (iCol != 0 ? "\t*@*\t" : "")); //Tipo Moneda
                                            break;
                                        case "Decimal":
                                            file.Write((dr.IsDBNull(idxCol) ? "" : Convert.ToDecimal(dr.GetValue(idxCol)).ToString().Replace(",", ".")) + (iCol != 0 ? "\t*@*\t" : "")); //Tipo Moneda 
                                            break;
                                        case "Byte[]": //Columnas tipo blob, se envían en blanco (no hay posibilidad de serializarlo a otro tipo)
                                            // Binary values are not written; only the separator
                                            // keeps the column count.
                                            file.Write(iCol != 0 ? "\t*@*\t" : "");
                                            break;
                                        default:
                                            file.Write(dr.GetValue(idxCol).ToString() + (iCol != 0 ? "\t*@*\t" : ""));
                                            break;
                                    }                                    
                                }
                                file.Write(Environment.NewLine + @"@*@" + Environment.NewLine);
                            }

                            // The finally block closes the writer again when an exception skips
                            // this line; closing an already closed writer does nothing.
                            file.Close();
                        }

                    }
                }                

                return true;

            }
            catch (Exception ex)
            {
                // sError is replaced by the exception and the query, dropping the query text
                // appended before the run.
                sError = ex.ToString() + Environment.NewLine + sConsulta;
                return false;
            }
            finally
            {
                sConsulta = "";
                iCol = 0;
                if (file != null) file.Close();
                file = null;
            }
        }

        /// <summary>
        /// Zips the given files at the archive root with the package password, replacing any
        /// existing sArchivo, and deletes the source files only after Save succeeds. A missing
        /// source makes AddFile throw, so the method returns false and keeps every file.
        /// </summary>
        private bool CrearPaqueteComprimido(string sArchivo, string[] sArchivos)
        {
            try
            {
                using (ZipFile oPaquete = new ZipFile())
                {
                    oPaquete.Password = "Retail1_Compresion";

                    foreach (string sArch in sArchivos)
                    {
                        oPaquete.AddFile(sArch, "");
                    }

                    if (File.Exists(sArchivo))
                        File.Delete(sArchivo);

                    oPaquete.Save(sArchivo);
                }

                // SE ELIMINAN LOS ARCHIVOS TEMPORALES
                foreach (string sArch in sArchivos)
                {
                    File.Delete(sArch);
                }

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// Reads the numeric database version from the first row of CINF, e.g. 910000. Callers
        /// compare it with 880000, 900000 and 910000 to decide which system tables exist. Returns
        /// -1 when CINF has no row or on any error, with the reason in sError.
        /// </summary>
        private Int32 ObtenerVersionSBO(string sCadenaConexion)
        {
            string sConsulta;
            SqlDataAdapter oAdapter;

            try
            {
				
				// Quoting "Version" keeps the same query valid in both dialects.
				sConsulta = @"SELECT
												A.""Version"" VERSION
										FROM
												CINF A";

				if(sTipoServidor.Equals("SQL")) //Sintaxis para Validacion de la version de SBO para SQL
				{
					// On SQL Server the connection string is built here from the fields.
					using (SqlConnection oConexion = new SqlConnection("Data Source = " + sServidor + ";Initial Catalog = " + sBaseDatos + "; user id = " + sUsuarioBD + ";password = " + sContraseñaBD))
					{
						using (DataSet oDatos = new DataSet())
						{
							oAdapter = new SqlDataAdapter(sConsulta, oConexion);

							// Fill opens and closes the connection itself.
							oAdapter.Fill(oDatos, "SBO");

							if (oDatos.Tables["SBO"].Rows.Count == 0)
							{
								sError = "Registro de versión no encontrado";
								return -1;
							}

							return Convert.ToInt32(oDatos.Tables["SBO"].Rows[0]["VERSION"]);
						}
					}
				}
				else //Sintaxis para la validación de la versión de SBO en HANA
				{
					using (OdbcConnection cCon = new OdbcConnection(sCadenaConexion))
					{
						using (OdbcDataAdapter dAdapter = new OdbcDataAdapter(sConsulta, cCon))
						{
							using (DataSet dDatos = new DataSet())
							{
								// The ODBC path opens the connection before Fill, which leaves an
								// opened connection open; the using block then closes it.
								cCon.Open();

								dAdapter.Fill(dDatos, "SBO");
								if (dDatos.Tables["SBO"].Rows.Count == 0)
								{
									sError = "Registro de versión no encontrado";
									return -1;
								}

								return Convert.ToInt32(dDatos.Tables["SBO"].Rows[0]["Version"]);
							}
						}
					}
				}
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return -1;
            }
            finally
            {
                oAdapter = null;
            }
        }

        /// <summary>
        /// Returns the table's columns as a comma-separated select list of double-quoted names. Any
        /// column named in sCamposRemplazo (comma-separated, compared ignoring case) is replaced by
        /// an expression that swaps its first three characters for '000', so C01234 becomes 000234.
        /// Returns an empty string when the query fails or the table is not found.
        /// </summary>
        private string ObtenerCamposTabla(string sTabla, string sCamposRemplazo)
        {
            string sCampos, sConsulta;
            Boolean bReplazado;
            string[] sArrayCamposRemplazo;

            try
            {
                sArrayCamposRemplazo = sCamposRemplazo.Split(',');
                sCampos = "";

                // Puede haber diferencia al momento de consultar los campos entre SQL y HANA
                if(sTipoServidor.Equals("SQL")) // Consulta para SQL
                {
                    // On SQL Server the columns come from INFORMATION_SCHEMA of the connected
                    // database in ordinal order; on HANA they come from M_CS_COLUMNS for the
                    // schema sBaseDatos.
                    sConsulta = "SELECT " +
                                "S.COLUMN_NAME COLUMNA " +
                                "FROM INFORMATION_SCHEMA.COLUMNS S " +
                                "WHERE S.TABLE_NAME = '" + sTabla + "' " +
                                "ORDER BY ORDINAL_POSITION";
                }
                else // Consulta para HANA
                {

                    sConsulta = @"SELECT
                                    S.COLUMN_NAME COLUMNA
                                  FROM
                                    ""PUBLIC"".""M_CS_COLUMNS"" S
                                  WHERE
                                    S.TABLE_NAME = '" + sTabla + @"'
                                  AND S.SCHEMA_NAME= '" + sBaseDatos + @"'";
                }

                using (DataSet oEsquema = RegresarResultado(sConsulta, "Esquema"))
                {
                    if (oEsquema == null)
                        return "";

                    if (oEsquema.Tables["Esquema"].Rows.Count == 0)
                    {
                        sError = "Definición de tabla " + sTabla + " no encontrada";
                        return "";
                    }

                    foreach (DataRow dr in oEsquema.Tables["Esquema"].Rows)
                    {
                        bReplazado = false;
                        foreach (string scr in sArrayCamposRemplazo)
                        {
                            if (scr.ToUpper() == dr["COLUMNA"].ToString().ToUpper())
                            {
                                // SUBSTRING(x,4,100) keeps characters 4 to 103, so longer values
                                // are cut; the alias keeps the original column name.
                                sCampos += @"'000' + SUBSTRING(""" + scr + @""",4,100) " + dr["COLUMNA"].ToString() + @",";
                                bReplazado = true;
                                break;
                            }
                        }

                        if (!bReplazado)
                            sCampos += @"""" + dr["COLUMNA"].ToString() + @""",";
                    }

                    // Drops the final comma. At least one column exists here, because the empty
                    // case returned above.
                    sCampos = sCampos.Substring(0, sCampos.Length - 1);
                }
                return sCampos;
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return "";
            }
            finally
            {
                sArrayCamposRemplazo = null;
            }
        }

        private eTipoSucursal RegresarTipoSucursal()
        {
            string sConsulta;

            try{
                
                // Consultas para el tipo de sucursal para los servers de SQL y HANA
                if(sTipoServidor.Equals("SQL")) // Consulta para Servidores SQL
                {
                    sConsulta = "SELECT " +
                            "ISNULL(S.U_SO1_TIPOSUCURSAL,'N') TIPO " +
                            "FROM [@SO1_01SUCURSAL] S " +
                            "WHERE S.CODE = '" + sSucursal + "'";
                }else // Consulta para Servidores HANA
                {
                    sConsulta = "SELECT " +
                            "IFNULL(S.U_SO1_TIPOSUCURSAL,'N') TIPO " +
                            "FROM \"@SO1_01SUCURSAL\" S " +
                            "WHERE S.\"Code\" = '" + sSucursal + "'";
                }

                using (DataSet oDatos = RegresarResultado(sConsulta, "Sucursal"))
                {
                    if (oDatos == null)
                        return eTipoSucursal.Normal;

                    if (oDatos.Tables["Sucursal"].Rows.Count > 0)
                    {
                        switch(oDatos.Tables["Sucursal"].Rows[0]["TIPO"].ToString()){
                        case "M":
                               return eTipoSucursal.Movil;
                        case "T":
                               return eTipoSucursal.Telefonica;
                        default:
                               return eTipoSucursal.Normal;
                        }
                    }
                    return eTipoSucursal.Normal;
                    
                }
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return eTipoSucursal.Normal;
            }
        }

        private string[,] RegresarTablasInstalacion()
        {            
            int i, iVersion, iNumTablasSeriesLotes, iNumTablasTallaColor;
            int iNumTablasDescuento, iNumTablasArticulo, iNumTablasUbicacion, iNumTablasUnidades, iNumTablasContacto;
            string sTabla;
            string[,] sTablas;

            Queue<string> qTablasTallaColor = new Queue<string>();
            // Fixed to true, so the talla/color tables are always looked up and counted.
            bool bConfiguracionTallaColor = true;

            try
            {

                // sError is reset here, and numbered markers are appended as steps complete. On an
                // exception the exception text is appended after the last marker reached, while
                // the other failures overwrite it.
                sError = "1" + Environment.NewLine;

                // Sintaxis para Servidores SQL
                if(sTipoServidor.Equals("SQL"))
                {
                    iVersion = ObtenerVersionSBO("Data Source = " + sServidor + ";Initial Catalog = " + sBaseDatos + "; user id = " + sUsuarioBD + ";password = " + sContraseñaBD);
                }                    
                else // Sintaxis para Servidores HANA
                {
                     iVersion = ObtenerVersionSBO(sCadenaConexionHANA);

                    // Cuando sea HANA, realizar la transformación de la fecha correctamente (Intercambio de formato)
                    try{
                        // On HANA the field itself is rewritten to yyyyMMdd using the current
                        // culture's date parsing. Text that does not parse is left as it is, and
                        // an empty value stays empty.
                        sFechaRecuOper = sFechaRecuOper != "" ? DateTime.Parse(sFechaRecuOper).ToString("yyyyMMdd") : sFechaRecuOper;
                    }catch{
                    }

                }

                sError =  sError + "2" + Environment.NewLine;

                if (iVersion == -1) return null;
                if (iVersion >= 880000)
                {
                    // The six are OSRN, OSRQ, OBTN, OBTQ, OCDC and CDC1, written further down
                    // under the same threshold.
                    iNumTablasSeriesLotes = 6; //NUMERO DE TABLAS ADICIONALES DE SERIES, LOTES Y CENTROS DE COSTO
                }
                else
                {
                    iNumTablasSeriesLotes = 0;
                }

                sError =  sError + "3" + Environment.NewLine;

                if (iVersion >= 900000)
                {
                    // These four counters add up to the thirteen tables written from 900000 on:
                    // two (OEDG, EDG1), one (ITM2), five (OBIN, OBBQ, OSBQ, OIBQ, OBSL) and five
                    // (OBCD, OUOM, UGP1, ITM9, ITM12).
                    iNumTablasDescuento = 2;
                    iNumTablasArticulo = 1;
                    iNumTablasUbicacion = 5;
                    iNumTablasUnidades = 5;
                }
                else
                {
                    iNumTablasDescuento = 0;
                    iNumTablasArticulo = 0;
                    iNumTablasUbicacion = 0;
                    iNumTablasUnidades = 0;
                }

                if (iVersion >= 910000)
                {
                    iNumTablasContacto = 1;
                }
                else
                {
                    iNumTablasContacto = 0;
                }

                sError =  sError + "4" + Environment.NewLine;

                if (bConfiguracionTallaColor)
                {
                    // A failure here stops the whole export, unlike in GenerarScript. The queue
                    // can be empty when the configuration does not enable the lookup.
                    if (ObtenerTablasTallaColor(out qTablasTallaColor))
                    {
                        iNumTablasTallaColor = qTablasTallaColor.Count;
                    }
                    else
                    {
                        sError = "Error al obtener configuración de talla y color";
                        return null;
                    }
                }
                else
                    iNumTablasTallaColor = 0;

                sError =  sError + "5" + Environment.NewLine;

                // CONSULTA PARA TABLAS DE INSTALACIÓN
                String sConsulta = @"SELECT
                                    T.U_SO1_TABLA TABLA,
                                    T.U_SO1_FILTRARSUCUR FILTRAR_SUCURSAL,
                                    T.U_SO1_CAMPOSUCURSAL CAMPO_SUCURSAL,
									T.U_SO1_FILTRARFECHA FILTRAR_FECHA,
									T.U_SO1_CONSULTAFECHA CONSULTA_FECHA
                                FROM " +
                                @"""@SO1_01TABLAINSTALA""" + " T " +
                                    "WHERE      T.U_SO1_EXPORTAR = 'Y' ";

                sError =  sError + "6" + Environment.NewLine;

                using (DataSet oDatos = RegresarResultado(sConsulta, "Tablas"))
                {
                    // A failed query returns null, and RegresarResultado has replaced sError with
                    // the reason.
                    if (oDatos == null)
                        return null;
                        
                     sError =  sError + "7" + Environment.NewLine;
                    if (sEstacionTrabajo != "")
                    {                        
                        // Row count: the configured tables, plus 6 for OITW, OWHS and the four
                        // workstation tables (2 without a workstation), plus every counter.
                        // Example: 10 configured tables, a workstation, version 910000 and two
                        // talla/color tables give 10 + 6 + 6 + 2 + 2 + 1 + 5 + 5 + 1 = 38 rows.
                        // Each counter must equal the number of rows its block writes below.
                        sTablas = new string[oDatos.Tables["Tablas"].Rows.Count + 6 + iNumTablasSeriesLotes + iNumTablasTallaColor + iNumTablasDescuento + iNumTablasArticulo + iNumTablasUbicacion + iNumTablasUnidades + iNumTablasContacto, 3];
                    }
                    else
                    {                        
                        sTablas = new string[oDatos.Tables["Tablas"].Rows.Count + 2 + iNumTablasSeriesLotes + iNumTablasTallaColor + iNumTablasDescuento + iNumTablasArticulo + iNumTablasUbicacion + iNumTablasUnidades + iNumTablasContacto, 3];
                    }
                    
                    i = 0;

                     sError =  sError + "8" + Environment.NewLine;
                    foreach (DataRow dr in oDatos.Tables["Tablas"].Rows)
                    {
                        sTabla = dr["TABLA"].ToString();
                        sTablas[i, 0] = sTabla;

                        // OWHS gets the warehouses linked to the branch plus every warehouse
                        // flagged U_SO1_01ALMACENCOLEC = 'Y'. Phone branches pick linked
                        // warehouses by U_SO1_REPLICAREXISTE instead of U_SO1_ACTIVO.
                        if(sTabla == "OWHS"){                            
                            sError =  sError + "9" + Environment.NewLine;
                            switch (oTipoSucursal)
                            {                                
                                case eTipoSucursal.Telefonica:
                                    if (sTipoServidor.Equals("SQL"))// Consulta para servidores SQL
                                    {
                                        // comando para exportar OWHS sucursales telefonicas
                                        sTablas[i, 0] = "OWHS";
                                        // The doubled backslashes put \t and \n on bcp's command
                                        // line, where bcp reads them as tab and newline; -w
                                        // selects Unicode output.
                                        sTablas[i, 1] = "\"SELECT * FROM [" + sBaseDatos + "]..[OWHS] " +
                                            "WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos +
                                            "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_REPLICAREXISTE = 'Y' AND CODE = '" + sSucursal +
                                            "' UNION SELECT WHSCODE FROM [" + sBaseDatos + "]..[OWHS] WHERE U_SO1_01ALMACENCOLEC = 'Y')" +
                                            "\" queryout \"" +
                                            sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                                            "_OWHS.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                                            sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OWHS] WHERE WHSCODE IN " +
                                            "(SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] " +
                                            "WHERE U_SO1_REPLICAREXISTE = 'Y' AND CODE = '" + sSucursal +
                                            "' UNION SELECT WHSCODE FROM [" + sBaseDatos + "]..[OWHS] WHERE U_SO1_01ALMACENCOLEC = 'Y')";
                                    }
                                    
                                    else // Consulta para servidores HANA
                                    {
                                        // comando para exportar OWHS sucursales telefonicas en HANA
                                        sTablas[i, 0] = "OWHS";
                                        sTablas[i, 1] = "SELECT * FROM " + "\"" + sBaseDatos + "\"" +
                                            ".\"OWHS\" " +
                                            "WHERE " + @"""WhsCode""" + " IN (SELECT U_SO1_CODIGOALMACEN FROM " +
                                            "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" WHERE U_SO1_REPLICAREXISTE = 'Y'" +
                                            " AND " + @"""Code""" + " = '" + sSucursal +
                                            "' UNION SELECT " + @"""WhsCode""" + " FROM " +
                                            "\"" + sBaseDatos + "\"" + "." + @"""OWHS"" " +
                                            "WHERE U_SO1_01ALMACENCOLEC = 'Y')";
                                    }

                                    break;
                                default:
                                    if(sTipoServidor.Equals("SQL"))// Consulta para servidores SQL
                                    {
                                        // comando para exportar OWHS
                                        sTablas[i, 0] = "OWHS";
                                        sTablas[i, 1] = "\"SELECT * FROM [" + sBaseDatos + "]..[OWHS] " +
                                            "WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" +
                                            sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal +
                                            "' UNION SELECT WHSCODE FROM [" + sBaseDatos + "]..[OWHS] WHERE U_SO1_01ALMACENCOLEC = 'Y')" +
                                            "\" queryout \"" +
                                            sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                                            "_OWHS.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                                            sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OWHS] " +
                                            "WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" +
                                            sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal +
                                            "' UNION SELECT WHSCODE FROM [" + sBaseDatos + "]..[OWHS] WHERE U_SO1_01ALMACENCOLEC = 'Y')";
                                    }
                                    
                                    else // Consulta para servidores HANA
                                    {   
                                        // comando para exportar OWHS en HANA
                                        sTablas[i, 0] = "OWHS";
                                        sTablas[i, 1] = "SELECT * FROM " + "\"" + sBaseDatos + "\"" +
                                            ".\"OWHS\" " +
                                            "WHERE " + @"""WhsCode""" + " IN (SELECT U_SO1_CODIGOALMACEN FROM " +
                                            "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" " +
                                            "WHERE U_SO1_ACTIVO = 'Y' AND " + @"""Code""" + " = '" + sSucursal +
                                            "' UNION SELECT " + @"""WhsCode""" + " FROM " +
                                            "\"" + sBaseDatos + "\"" + "." + @"""OWHS"" " +
                                            "WHERE U_SO1_01ALMACENCOLEC = 'Y')";
                                    }
                                    break;
                            }
                        }else if (oTipoSucursal == eTipoSucursal.Telefonica &&
                        (sTabla == "@SO1_01SUCURSAL" ||
                        sTabla == "@SO1_01SUCURSALALMA" ||
                        sTabla == "OITW"))
                        {
                            // Comando para exporar sucursales telefonicas
                            if (sTipoServidor.Equals("SQL"))// Consulta para servidores SQL
                            {
                                // 'out' copies the whole table directly instead of running a query
                                // as 'queryout' does.
                                sTablas[i, 1] =
                                "\"[" + sBaseDatos + "]..[" + sTabla + "]\" out \"" +
                                sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTabla + ".dat\"" +
                                " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[" + sTabla + "]";
                            }
                            else // Consulta para servidores HANA
                            {
                                sTablas[i, 1] = "SELECT * FROM " +
                                "\"" + sBaseDatos + "\"" + "." + "\"" + sTabla + "\"" +
                                " ";
                            }
                        }
                        else
                        { // Comando para exportar todas las demás tablas de las sucursales
                            // Only 'N' means no filter. Any other value, including an empty one,
                            // takes the filtered branch below and needs CAMPO_SUCURSAL.
                            if (dr["FILTRAR_SUCURSAL"].ToString() == "N")
                            {
                                if(sTipoServidor.Equals("SQL"))
                                {
                                    // Consulta para servidores SQL
                                    sTablas[i, 1] =
                                    "\"[" + sBaseDatos + "]..[" + sTabla + "]\" out \"" +
                                    sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTabla + ".dat\"" +
                                    " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                    sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[" + sTabla + "]";
                                }
                                else
                                { // Consulta para servidores HANA
                                    sTablas[i, 1] = "SELECT * FROM " +
                                    "\"" + sBaseDatos + "\"" + "." + "\"" + sTabla + "\"" +
                                    " ";

                                }

                            }
                            else
                            {
                                if (sTipoServidor.Equals("SQL"))// Consulta para servidores SQL
                                {
                                    // CAMPO_SUCURSAL and CONSULTA_FECHA are string.Format
                                    // templates: {0} becomes sFechaRecuOper, {1} the branch code
                                    // and {2} the '[db]..' prefix. Example: CAMPO_SUCURSAL
                                    // 'U_SO1_SUCURSAL' with branch S01 gives WHERE U_SO1_SUCURSAL
                                    // = 'S01'. A literal brace in either value must be doubled, or
                                    // Format throws and the method returns null.
                                    sTablas[i, 1] =
                                    "\"SELECT * FROM [" + sBaseDatos + "]..[" + sTabla + "] WHERE " +
                                    string.Format(dr["CAMPO_SUCURSAL"].ToString(), sFechaRecuOper, sSucursal, "[" + sBaseDatos + "]..") +
                                    " = '" + sSucursal + "' " +
                                    (dr["FILTRAR_FECHA"].ToString() == "Y" ? "AND " + string.Format(dr["CONSULTA_FECHA"].ToString(), sFechaRecuOper, sSucursal, "[" + sBaseDatos + "]..") : "") +
                                    "\" queryout \"" +
                                    sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTabla + ".dat\"" +
                                    " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                    sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[" + sTabla + "] WHERE "
                                        + string.Format(dr["CAMPO_SUCURSAL"].ToString(), sFechaRecuOper, sSucursal, "[" + sBaseDatos + "]..") + " = '" + sSucursal + "' " +
                                        (dr["FILTRAR_FECHA"].ToString() == "Y" ? "AND " + string.Format(dr["CONSULTA_FECHA"].ToString(), sFechaRecuOper, sSucursal, "[" + sBaseDatos + "]..") : "");

                                }
                                else
                                { // Consulta para servidores HANA
                                    // HANA form: brackets in the templates become double quotes,
                                    // an empty date is replaced by a fixed default date, and every
                                    // lower-case 'code' or 'name' in the formatted field, even
                                    // inside a longer word, becomes 'Code' or 'Name'.
                                    sTablas[i, 1] =
                                    "SELECT * FROM " + "\"" + sBaseDatos + "\"" + "." + "\"" + sTabla + "\"" + " WHERE " +
                                    string.Format(dr["CAMPO_SUCURSAL"].ToString().Replace("[", "\"").Replace("]", "\""),
                                        sFechaRecuOper.Equals("") ? "19900101" : sFechaRecuOper, sSucursal, "\"" + sBaseDatos + "\".").Replace("code", "Code").Replace("name", "Name") +
                                    " = '" + sSucursal + "' " +
                                    (dr["FILTRAR_FECHA"].ToString() == "Y" ? "AND " + string.Format(dr["CONSULTA_FECHA"].ToString().Replace("[", "\"").Replace("]", "\""),
                                        sFechaRecuOper.Equals("") ? "19900101" : sFechaRecuOper, sSucursal, "\"" + sBaseDatos + "\".") : "");

                                }


                            }

                            
                        }
                        i++;
                    }
                }                

                 sError =  sError + "10" + Environment.NewLine;
                // After the loop i equals the number of configured rows, the first of the fixed
                // slots reserved in the size above.
                sTablas[i, 0] = "OITW";
                if (sTipoServidor.Equals("SQL"))// Consulta para servidores SQL
                {
                    // OITW is limited to branch warehouses that are active or marked for stock
                    // replication. With bOmitirOITWInstalacion, an always-false condition leaves
                    // the bcp output empty.
                    sTablas[i, 1] =
                    "\"SELECT * FROM [" + sBaseDatos + "]..[OITW] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" +
                    sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y') AND CODE = '" + sSucursal + "') " +
                        (bOmitirOITWInstalacion ? "AND (1 = 2) " : "") + "\" queryout \"" +
                    sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                    "_OITW.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                    sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                    sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OITW] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" +
                        sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y') AND CODE = '" + sSucursal + "')";

                }
                else // Consulta para servidores HANA
                {
                    sTablas[i, 1] =
                    "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OITW WHERE " + @"""WhsCode""" + " IN (SELECT U_SO1_CODIGOALMACEN FROM " +
                    "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y')" +
                    " AND " + @"""Code""" + " = '" + sSucursal + "')";
                }
                

                 sError =  sError + "11" + Environment.NewLine;

                i = i + 1;
                // OWHS always takes the active-warehouse filter here, whatever the branch type.
                sTablas[i, 0] = "OWHS";

                if(sTipoServidor.Equals("SQL")) //Instalación para servidores de SQL
                {
                    // comando para exportar OWHS
                    sTablas[i, 1] =
                    "\"SELECT * FROM [" + sBaseDatos + "]..[OWHS] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" +
                    sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal +
                    "' UNION SELECT WHSCODE FROM [" + sBaseDatos + "]..[OWHS] WHERE U_SO1_01ALMACENCOLEC = 'Y')" +
                    "\" queryout \"" +
                    sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                    "_OWHS.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                    sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                    sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OWHS] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" +
                    sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal +
                    "' UNION SELECT WHSCODE FROM [" + sBaseDatos + "]..[OWHS] WHERE U_SO1_01ALMACENCOLEC = 'Y')";
                }
                else // Instalación para servidores HANA
                {
                   sTablas[i, 1] =
                    "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".\"OWHS\" WHERE " + @"""WhsCode""" + " IN (SELECT U_SO1_CODIGOALMACEN FROM " +
                    "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" WHERE U_SO1_ACTIVO = 'Y' AND " + @"""Code""" + " = '" + sSucursal +
                    "' UNION SELECT " + @"""WhsCode""" + " FROM " +
                    "\"" + sBaseDatos + "\"" + "." + @"""OWHS"" WHERE U_SO1_01ALMACENCOLEC = 'Y')";
                }
                

                 sError =  sError + "12" + Environment.NewLine;
                // Each workstation table is filtered by CODE equal to the workstation code.
                if (sEstacionTrabajo != "")
                {

                    i = i + 1;
                    sTablas[i, 0] = "@SO1_01ESTTRABAJO";
                    if (sTipoServidor.Equals("SQL"))// Consulta para servidores SQL
                    {
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[@SO1_01ESTTRABAJO] WHERE CODE = '" + sEstacionTrabajo +
                        "'\" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                        "_@SO1_01ESTTRABAJO.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                        sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[@SO1_01ESTTRABAJO] WHERE CODE = '" + sEstacionTrabajo + "'";
                    }
                    
                    else // Consulta para servidores HANA
                    {
                        sTablas[i, 1] = "SELECT * FROM " + "\"" + sBaseDatos + "\"" +
                            ".\"@SO1_01ESTTRABAJO\" WHERE " + @"""Code""" + " = '" + sEstacionTrabajo + "'";
                    }
                    

                    i = i + 1;
                    sTablas[i, 0] = "@SO1_01COLUMNAVENTA";
                    if(sTipoServidor.Equals("SQL"))// Consulta para servidores SQL
                    {
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[@SO1_01COLUMNAVENTA] WHERE CODE = '" + sEstacionTrabajo +
                        "'\" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                        "_@SO1_01COLUMNAVENTA.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                        sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[@SO1_01COLUMNAVENTA] WHERE CODE = '" + sEstacionTrabajo + "'";
                    }
                    else // Consulta para servidores HANA
                    {
                        sTablas[i, 1] =
                        "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".\"@SO1_01COLUMNAVENTA\" WHERE " + @"""Code""" + " = '" + sEstacionTrabajo + "'";
                    }
                    

                    i = i + 1;
                    sTablas[i, 0] = "@SO1_01ESTTRABAJOIMP";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[@SO1_01ESTTRABAJOIMP] WHERE CODE = '" + sEstacionTrabajo +
                        "'\" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                        "_@SO1_01ESTTRABAJOIMP.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                        sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[@SO1_01ESTTRABAJOIMP] WHERE CODE = '" + sEstacionTrabajo + "'";
                    }
                    else // Consulta para servidores HANA
                    {
                        sTablas[i, 1] =
                        "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".\"@SO1_01ESTTRABAJOIMP\" WHERE " + @"""Code""" + " = '" + sEstacionTrabajo + "'";
                    }
                   

                    i = i + 1;
                    sTablas[i, 0] = "@SO1_01ESTTRABAJO2IM";
                    if(sTipoServidor.Equals("SQL")) // Consulta para servidores SQL
                    {
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[@SO1_01ESTTRABAJO2IM] WHERE CODE = '" + sEstacionTrabajo +
                        "'\" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                        "_@SO1_01ESTTRABAJO2IM.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                        sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[@SO1_01ESTTRABAJO2IM] WHERE CODE = '" + sEstacionTrabajo + "'";
                    }
                    else // Consulta para servidores HANA
                    {
                        sTablas[i, 1] = "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".\"@SO1_01ESTTRABAJO2IM\" WHERE " + @"""Code""" + " = '" + sEstacionTrabajo + "'";
                    }
                   

                    // Both branches leave i on the first free row: just after the four workstation
                    // tables, or just after OWHS.
                    i = i + 1;
                }
                else
                {
                    i = i + 1;
                }

                 sError =  sError + "13" + Environment.NewLine;
                if (iVersion >= 880000)
                {
                    sTablas[i, 0] = "OSRN";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar OSRN
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OSRN] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OSRN.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OSRN] ";
                    }
                    else
                    {
                        sTablas[i, 1] = "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OSRN ";
                    }
                    
                    i = i + 1;
                    sTablas[i, 0] = "OSRQ";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar OSRQ
                        sTablas[i, 1] =
                        "\"SELECT  A.*, B.LOCATION U_SO1_01CADENAR1 FROM [" + 
            sBaseDatos + "]..[OSRQ] A JOIN " +
                        "[" +
                        sBaseDatos + "]..[OSRN] B ON (A.MDABSENTRY = B.ABSENTRY)" +
                        " WHERE A.WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" +
            sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal +
            "')\" queryout \"" +
            sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
            "_OSRQ.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
            sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT  A.*, B.LOCATION U_SO1_01CADENAR1 FROM [" + sBaseDatos + "]..[OSRQ]" +
                            " A JOIN [" + sBaseDatos + "]..[OSRN] B ON (A.MDABSENTRY = B.ABSENTRY)" +
                            " WHERE A.WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA]" +
                            " WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')";
                    }
                    else
                    {
                        sTablas[i, 1] = "SELECT  A.*, B.\"Location\" U_SO1_01CADENAR1 FROM " +
                            "\"" + sBaseDatos + "\"" + ".OSRQ A JOIN \"" + sBaseDatos + "\"" +
                            ".OSRN B ON (A.\"MdAbsEntry\" = B.\"AbsEntry\")" +
                            " WHERE A.\"WhsCode\" IN (SELECT U_SO1_CODIGOALMACEN FROM " + "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" WHERE U_SO1_ACTIVO = 'Y'" +
                            " AND " + @"""Code""" + " = '" + sSucursal + "')";
                    }

                    i = i + 1;
                    sTablas[i, 0] = "OBTN";
                    if(sTipoServidor.Equals("SQL")) 
                    {
                        // comando para exportar OBTN
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OBTN] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OBTN.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OBTN]";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OBTN A";//OBTN
                    }

                    i = i + 1;
                    sTablas[i, 0] = "OBTQ";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // Same pattern for OBTQ with DISTNUMBER from OBTN; on HANA the query below
                        // selects only the columns of OBTQ.
                        sTablas[i, 1] =
                        "\"SELECT A.*, B.DISTNUMBER U_SO1_01CADENAR1 FROM [" + sBaseDatos +
                        "]..[OBTQ] A JOIN [" + sBaseDatos + "]..[OBTN] B ON (A.MDABSENTRY = B.ABSENTRY)" +
                        " WHERE A.WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" +
            sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal +
            "')\" queryout \"" +
            sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
            "_OBTQ.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
            sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT A.*, B.DISTNUMBER U_SO1_01CADENAR1 FROM [" + sBaseDatos + "]..[OBTQ] A " +
                            "JOIN [" + sBaseDatos + "]..[OBTN] " +
                            "B ON (A.MDABSENTRY = B.ABSENTRY) WHERE A.WHSCODE IN (SELECT U_SO1_CODIGOALMACEN " +
                            "FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT A.* FROM " + "\"" + sBaseDatos + "\"" + ".OBTQ A JOIN \"" + sBaseDatos + "\"" + ".OBTN B ON (A.\"MdAbsEntry\" = B.\"AbsEntry\")" +
            " WHERE A.\"WhsCode\" IN (SELECT U_SO1_CODIGOALMACEN FROM " + "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" WHERE U_SO1_ACTIVO = 'Y'" +
            " AND " + @"""Code""" + " = '" + sSucursal + "')";
                    }
                    
                    i = i + 1;
                    sTablas[i, 0] = "OCDC";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar OCDC
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OCDC] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OCDC.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OCDC] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OCDC ";
                    }

                    i = i + 1;
                    sTablas[i, 0] = "CDC1";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar CDC1
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[CDC1] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_CDC1.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[CDC1] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".CDC1 ";
                    }

                    i = i + 1;
                }

                 sError =  sError + "14" + Environment.NewLine;
                if (iVersion >= 900000)
                {
                    sTablas[i, 0] = "OEDG";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar OEDG
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OEDG] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OEDG.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OEDG] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OEDG ";
                    }

                    i = i+1;
                    sTablas[i, 0] = "EDG1";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar EDG1
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[EDG1] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_EDG1.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[EDG1] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".EDG1 ";
                    }

                    i = i + 1;
                    sTablas[i, 0] = "ITM2";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar ITM2
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[ITM2] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_ITM2.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[ITM2] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".ITM2 ";
                    }

                    i = i + 1;
                    sTablas[i, 0] = "OBIN";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar OBIN
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OBIN] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos +
                        "]..[@SO1_01SUCURSALALMA] WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y') AND CODE = '" + sSucursal + "')" +
                        "\" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                        "_OBIN.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                        sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OBIN] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] " +
                            "WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y') AND CODE = '" + sSucursal + "')";

                    }
                    else
                    {
                        sTablas[i, 1] =
                        "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OBIN WHERE " + @"""WhsCode""" + @" IN (SELECT U_SO1_CODIGOALMACEN FROM " +
                        "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y')" +
                        " AND " + @"""Code""" + " = '" + sSucursal + "')";
                    }

                    i = i + 1;
                    sTablas[i, 0] = "OBBQ";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar OBBQ
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OBBQ] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos +
                        "]..[@SO1_01SUCURSALALMA] WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y') AND CODE = '" + sSucursal + "')" +
                        "\" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                        "_OBBQ.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                        sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OBBQ] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" +
                            sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y') AND CODE = '" + sSucursal + "')";
                    }
                    else
                    {
                        sTablas[i, 1] =
                        "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OBBQ WHERE " + @"""WhsCode""" + @" IN (SELECT U_SO1_CODIGOALMACEN FROM " +
                        "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y')" +
                        " AND " + @"""Code""" + " = '" + sSucursal + "')";
                    }
                    

                    i = i + 1;
                    sTablas[i, 0] = "OSBQ";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar OSBQ
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OSBQ] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos +
                        "]..[@SO1_01SUCURSALALMA] WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y') AND CODE = '" + sSucursal + "')" +
                        "\" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                        "_OSBQ.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                        sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OSBQ] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos +
                            "]..[@SO1_01SUCURSALALMA] WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y') AND CODE = '" + sSucursal + "')";
                    }
                    else
                    {
                        sTablas[i, 1] =
                            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OSBQ WHERE " + @"""WhsCode""" + @" IN (SELECT U_SO1_CODIGOALMACEN FROM " +
                            "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y')" +
                            " AND " + @"""Code""" + " = '" + sSucursal + "')";
                    }
                    

                    i = i + 1;
                    sTablas[i, 0] = "OIBQ";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar OIBQ
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OIBQ] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos +
                        "]..[@SO1_01SUCURSALALMA] WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y') AND CODE = '" + sSucursal + "')" +
                        "\" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                        "_OIBQ.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                        sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OIBQ] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos +
                            "]..[@SO1_01SUCURSALALMA] WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y') AND CODE = '" + sSucursal + "')";
                    }
                    else
                    {
                        sTablas[i, 1] =
                            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OIBQ WHERE " + @"""WhsCode""" + @" IN (SELECT U_SO1_CODIGOALMACEN FROM " +
                            "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" WHERE (U_SO1_ACTIVO = 'Y' OR U_SO1_REPLICAREXISTE = 'Y')" +
                            " AND " + @"""Code""" + " = '" + sSucursal + "')";
                    }
                    

                    i = i + 1;
                    sTablas[i, 0] = "OBSL";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar OBSL
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OBSL] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OBSL.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OBSL] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OBSL ";
                    }

                    i = i + 1;
                    sTablas[i, 0] = "OBCD";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar OBCD
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OBCD] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OBCD.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OBCD] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OBCD ";
                    }

                    i = i + 1;
                    sTablas[i, 0] = "OUOM";
                    if(sTipoServidor.Equals("SQL")) 
                    {
                        // comando para exportar OUOM
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[OUOM] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OUOM.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OUOM] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
                        "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OUOM ";
                    }

                    i = i + 1;
                    sTablas[i, 0] = "UGP1";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar UGP1
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[UGP1] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_UGP1.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[UGP1] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".UGP1 ";
                    }

                    i = i + 1;
                    sTablas[i, 0] = "ITM9";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar ITM9
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[ITM9] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_ITM9.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[ITM9] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".ITM9 ";
                    }

                    i = i + 1;
                    sTablas[i, 0] = "ITM12";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar ITM12
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[ITM12] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_ITM12.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[ITM12] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".ITM12 ";
                    }

                    i = i + 1;
                }
                if (iVersion >= 910000)
                {
                    sTablas[i, 0] = "CRD8";
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // comando para exportar CRD8
                        sTablas[i, 1] =
                        "\"SELECT * FROM [" + sBaseDatos + "]..[CRD8] \" queryout \"" +
                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_CRD8.dat\"" +
                        " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                        
                        sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[CRD8] ";
                    }
                    else
                    {
                        sTablas[i, 1] =
            "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".CRD8 ";
                    }

                    i = i + 1;
                }

                 sError =  sError + "15" + Environment.NewLine;
                if (bConfiguracionTallaColor)
                {
                    foreach (var item in qTablasTallaColor)
                    {
                        // ObtenerTablasTallaColor returns names without '@'; the prefix is added
                        // here and so also appears in the file name.
                        sTablas[i, 0] = "@" + item;
                        if(sTipoServidor.Equals("SQL"))
                        {
                            sTablas[i, 1] = "\"SELECT * FROM [" + sBaseDatos + "]..[@" + item + "]\" queryout \"" +
                                    sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_@" + item + ".dat\"" +
                                    " -w -k -t\\t*@*\\t -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                            sTablas[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[@" + item + "]";
                        }
                        else
                        {
                            sTablas[i, 1] = "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".\"@" + item + "\"";
                        }
                        
                        i = i + 1;
                    }
                }
                 sError =  sError + "16" + Environment.NewLine;
                // The array is the return value before the finally block runs, so setting sTablas
                // to null there does not affect the caller.
                return sTablas;
            }
            catch (Exception ex)
            {
                // Appended, so the progress markers show how far the method got.
                sError += ex.ToString();
                return null;
            }
            finally
            {
                sTablas = null;
                qTablasTallaColor = null;
            }
        }

        /// <summary>
        /// Runs one query and returns its rows in a new DataSet under the table name sTabla. SQL
        /// Server uses a fresh SqlClient connection built from the fields with a 1200-second
        /// (20-minute) command timeout; HANA uses ODBC with sCadenaConexionHANA. On failure it
        /// returns null and replaces sError with the exception and the query, so every caller must
        /// test for null before reading Tables[sTabla].
        /// </summary>
        private DataSet RegresarResultado(string sConsulta, string sTabla)
        {
            DataSet oDatos;
            SqlDataAdapter oAdapter;

            try
            {
                oDatos = new DataSet();
                if (sTipoServidor.Equals("SQL"))
                {
                    using (SqlConnection oConexion = new SqlConnection("Data Source = " + sServidor + ";Initial Catalog = " + sBaseDatos + "; user id = " + sUsuarioBD + ";password = " + sContraseñaBD))
                    {
                        using (SqlCommand oComando = new SqlCommand(sConsulta, oConexion))
                        {

                            oComando.CommandType = CommandType.Text;
                            oComando.CommandTimeout = 1200;
                            oComando.CommandText = sConsulta;

                            oAdapter = new SqlDataAdapter(oComando);

                            oAdapter.Fill(oDatos, sTabla);
                        }
                    }

                    oAdapter.Dispose();
                    return oDatos;
                }
                else
                {
                    using (OdbcConnection cCon = new OdbcConnection(sCadenaConexionHANA))
                    {
                        using (OdbcDataAdapter dAdapter = new OdbcDataAdapter(sConsulta, cCon))
                        {
                            cCon.Open();
                            dAdapter.Fill(oDatos, sTabla);
                        }
                    }                    
                }

                return oDatos;
            }
            catch (Exception ex)
            {
                sError = ex.ToString() + " " + sConsulta;
                return null;
            }
            finally
            {
                oDatos = null;
                oAdapter = null;
            }
        }

        /// <summary>
        /// Writes a creation script for the tables named in sEstacionTrabajo (comma-separated) and
        /// moves it, unzipped, to sRutaFTP. Before version 880000 the names OSRN, OSRQ, OBTN and
        /// OBTQ are dropped from the list. SQL Server scripts come from SMO without existence
        /// tests, HANA scripts from CrearScriptHANA. When OCRD is listed, two guarded OCRD
        /// statements are appended.
        /// </summary>
        public bool GenerarScriptTablas()
        {
            int i, iVersion;
            char[] cSeparador = { ',' };
            string sCadenaConexion;
            string[] sTablasInstala = null;
            Queue<string> qTablas = new Queue<string>();
            Boolean bExisteOCRD = false;

            Server oServidor;
            Database oBaseDatos;
            Scripter scrp;
            SqlSmoObject[] oTablas;

            try
            {
                if (!Directory.Exists(sRutaServicioWeb + @"\Archivos temporales"))
                    Directory.CreateDirectory(sRutaServicioWeb + @"\Archivos temporales");

                if (!string.IsNullOrEmpty(sEstacionTrabajo))
                {
                    // Split does not trim, so 'OITM, OITW' yields ' OITW' with a leading space,
                    // which is then looked up as written.
                    sTablasInstala = sEstacionTrabajo.Split(cSeparador);
                }
                else
                {
                    sError = "No se han inicializado las tablas de instalación";
                    return false;
                }

                if (sTipoServidor.Equals("SQL"))
                {
                    sCadenaConexion = "Data Source = " + sServidor + ";Initial Catalog = " + sBaseDatos + ";user id = " + sUsuarioBD + ";password = " + sContraseñaBD;
                    iVersion = ObtenerVersionSBO(sCadenaConexion);
                }
                else
                {
                    iVersion = ObtenerVersionSBO(sCadenaConexionHANA);
                }
                

                if (iVersion == -1)
                {
                    sError = "Error al obtener versión de SBO";
                    return false;
                }

                foreach (string s in sTablasInstala)
                {
                    if (iVersion >= 880000)
                    {
                        qTablas.Enqueue(s);
                    }
                    else
                    {
                        if (!(s == "OSRN" || s == "OSRQ" || s == "OBTN" || s == "OBTQ"))
                        {
                            qTablas.Enqueue(s);
                        }
                    }
                }

                // The queue is empty only when every listed name was one of the four dropped
                // above.
                if (qTablas.Count == 0)
                {
                    sError = "No se han inicializado las tablas de instalación";
                    return false;
                }

                if(sTipoServidor.Equals("SQL"))
                {
                    oServidor = new Server(sServidor);
                    oServidor.ConnectionContext.LoginSecure = false;
                    oServidor.ConnectionContext.Login = sUsuarioBD;
                    oServidor.ConnectionContext.Password = sContraseñaBD;
                    oServidor.ConnectionContext.Connect();

                    oBaseDatos = oServidor.Databases[sBaseDatos];

                    i = 0;
                    oTablas = new SqlSmoObject[qTablas.Count];
                    foreach (string s in qTablas)
                    {
                        if (s == "OCRD") bExisteOCRD = true;

                        oTablas[i] = oBaseDatos.Tables[s];
                        i++;
                    }

                    scrp = new Scripter(oServidor);
                    scrp.Options.AnsiFile = true;
                    scrp.Options.AppendToFile = false;
                    scrp.Options.ClusteredIndexes = true;
                    scrp.Options.ContinueScriptingOnError = false;
                    scrp.Options.Default = true;
                    scrp.Options.DriAllConstraints = true;
                    scrp.Options.DriDefaults = true;
                    scrp.Options.DriAllKeys = true;
                    scrp.Options.DriIndexes = true;
                    scrp.Options.DriPrimaryKey = true;
                    scrp.Options.DriUniqueKeys = true;
                    scrp.Options.IncludeHeaders = true;
                    // Unlike the export scripts, the CREATE statements are not wrapped in
                    // existence tests, so the script fails on a target where a table already
                    // exists.
                    scrp.Options.IncludeIfNotExists = false;
                    scrp.Options.Indexes = true;
                    scrp.Options.NoCollation = false;
                    scrp.Options.ToFileOnly = true;
                    scrp.Options.NoFileGroup = true;
                    scrp.Options.ScriptDataCompression = false;
                    scrp.Options.TargetServerVersion = SqlServerVersion.Version105;
                    // The script goes straight to the file that is moved below; AppendToFile false
                    // replaces any older one.
                    scrp.Options.FileName = sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion;

                    scrp.Script(oTablas);    
                }
                else
                {
                    i = 0;
                    sTablasInstala = new string[qTablas.Count];
                    foreach (string s in qTablas)
                    {
                        if (s == "OCRD") bExisteOCRD = true;

                        sTablasInstala[i] = s;
                        i++;
                    }

                    if (!CrearScriptHANA(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, sTablasInstala))
                        return false;

                }                

                // The OCRD statements are added only when OCRD was listed, unlike GenerarScript,
                // which always adds them.
                if (bExisteOCRD)
                {
                    using (StreamWriter oInstalacion = File.AppendText(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion))
                    {
                        oInstalacion.WriteLine(@"IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.[COLUMNS] A WHERE A.TABLE_NAME = 'OCRD' AND A.COLUMN_NAME = 'DOCENTRY')   
                                            BEGIN
                                                ALTER TABLE OCRD ALTER COLUMN DOCENTRY INT NULL
                                            END; ");
                        oInstalacion.WriteLine(@"IF  EXISTS (SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID(N'[dbo].[OCRD]') AND name = N'OCRD_ABS_ENTRY')
                                            BEGIN
                                                DROP INDEX [OCRD_ABS_ENTRY] ON [dbo].[OCRD]
                                            END ");
                    }
                }

                //MOVEMOS EL ARCHIVO A LA RUTA FTP
                if (File.Exists(sRutaFTP + @"\" + sArchivoExportacion))
                    File.Delete(sRutaFTP + @"\" + sArchivoExportacion);

                File.Move(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, sRutaFTP + @"\" + sArchivoExportacion);

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return false;
            }
            finally
            {
                qTablas = null;

                oServidor = null;
                oBaseDatos = null;
                scrp = null;
                oTablas = null;
            }
        }

        public bool ExportarReplicaCatalogosSM()
        {
            string sComando, sArchivoScriptCreate, sArchivoScriptDrop, sConsulta;
            string[] archivos;
            string[] sTablas;
            int i = 0;

            Server Serverinstance;
            Database db;
            Scripter scrp;
            SqlSmoObject[] sSmoTablas;

            try
            {
                if (!Directory.Exists(sRutaServicioWeb + @"\Archivos temporales"))
                    Directory.CreateDirectory(sRutaServicioWeb + @"\Archivos temporales");

                // Quoted identifiers let the same query run in both dialects; each row's Name is a
                // table to export.
                sConsulta = @"SELECT 
                                ""Name"" Tabla
                              FROM 
                                ""@SO1_01TABCATALOGOSM""";

                // OBTENER LOS CATALOGOS A REPLICAR
                using (DataSet oCatalogos = RegresarResultado(sConsulta, "Catalogos"))
                {	
                    // Null means the query failed, with the reason already in sError.
                    if (oCatalogos == null)
                        return false;

                    if (oCatalogos.Tables["Catalogos"].Rows.Count > 0)
                    {
                        // Both arrays are sized from the same row count, so they always match.
                        sTablas = new string[oCatalogos.Tables["Catalogos"].Rows.Count];
                        archivos = new string[oCatalogos.Tables["Catalogos"].Rows.Count];

                        foreach (DataRow dw in oCatalogos.Tables["Catalogos"].Rows)
                        {
                            sTablas[i] = dw["Tabla"].ToString();
                            i++;
                        }
                    }
                    else
                    {
                        sError = "No se han inicializado los catálogos a replicar";
                        return false;
                    }
                }

                i = 0;
                for (i = 0; i < sTablas.Length; i++)
                {
                    archivos[i] = sSucursal + "_" + sTablas[i] + ".dat";

                    if(sTipoServidor.Equals("SQL"))
                    {
                        // The whole table is read through a query, with the same terminators as
                        // the other exports and no -k switch.
                        sComando = "\"SELECT * FROM [" + sBaseDatos + "]..[" + sTablas[i] + "] \" queryout \"" +
                                sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablas[i] + ".dat\"" +
                                            " -w -t\\t*@*\\t -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                        sConsulta = "SELECT * FROM [" + sBaseDatos + "]..[" + sTablas[i] + "] ";


                        // REPLICAR CATALOGOS DE SBO SM
                        if (!CrearArchivoExportacion(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i], sComando, true))
                        {
							if (!CrearArchivoExportacionHANAOLD(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i], sConsulta, eTipoServidor.SQL))
								return false;
						}
                    }
                    else
                    {
                        if (File.Exists(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i]))
                            File.Delete(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i]);

                        // On HANA the table is read whole and streamed without a fallback.
                        sComando = @"SELECT * FROM " + "\"" + sBaseDatos + "\"" + "." + "\"" + sTablas[i] + "\"" + " ";
                        if (!CrearArchivoExportacionHANA(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i], sComando))
                            return false;
                    }
                }

                sArchivoScriptCreate = sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_CREATE.sql";
                sArchivoScriptDrop = sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_DROP.sql";

                if(sTipoServidor.Equals("SQL"))
                {
                    Serverinstance = new Server(sServidor);
                    Serverinstance.ConnectionContext.LoginSecure = false;
                    Serverinstance.ConnectionContext.Login = sUsuarioBD;
                    Serverinstance.ConnectionContext.Password = sContraseñaBD;
                    Serverinstance.ConnectionContext.Connect();

                    db = Serverinstance.Databases[sBaseDatos];
                    i = 0;
                    sSmoTablas = new SqlSmoObject[sTablas.Length];
                    foreach (string sTabla in sTablas)
                    {
                        sSmoTablas[i] = db.Tables[sTabla];
                        i++;
                    }

                    scrp = new Scripter(Serverinstance);

                    scrp.Options.AnsiFile = true;
                    scrp.Options.AppendToFile = false;
                    scrp.Options.ClusteredIndexes = true;
                    scrp.Options.ContinueScriptingOnError = false;
                    scrp.Options.Default = true;
                    scrp.Options.DriAllConstraints = true;
                    scrp.Options.DriDefaults = true;
                    scrp.Options.DriAllKeys = true;
                    scrp.Options.DriIndexes = true;
                    scrp.Options.DriPrimaryKey = true;
                    scrp.Options.DriUniqueKeys = true;
                    scrp.Options.IncludeHeaders = true;
                    scrp.Options.IncludeIfNotExists = true;
                    scrp.Options.Indexes = true;
                    scrp.Options.NoCollation = false;
                    scrp.Options.NoFileGroup = true;
                    scrp.Options.ToFileOnly = true;
                    scrp.Options.ScriptDataCompression = false;
                    scrp.Options.TargetServerVersion = SqlServerVersion.Version105;

                    scrp.Options.FileName = sArchivoScriptCreate;
                    scrp.Script(sSmoTablas);

                    scrp.Options.ScriptDrops = true;
                    scrp.Options.FileName = sArchivoScriptDrop;
                    scrp.Script(sSmoTablas);
                }else
                {
                    if (!CrearScriptHANA(sArchivoScriptCreate, sTablas))
                        return false;

                    if (!CrearScriptEliminarTablaHANA(sArchivoScriptDrop, sTablas))
                        return false;
                }

                // Crear archivo de exportación
                using (ZipFile oPaquete = new ZipFile())
                {
                    oPaquete.Password = "Retail1_Compresion";
                    for (i = 0; i < sTablas.Length; i++)
                    {
                        // The scripts go in once, before the first data file. The list is never
                        // empty here, because an empty one returned earlier.
                        if (i.Equals(0))
                        {
                            oPaquete.AddFile(sArchivoScriptCreate, "");
                            oPaquete.AddFile(sArchivoScriptDrop, "");
                        }
                        oPaquete.AddFile(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i], "");
                    }

                    if (File.Exists(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion))
                        File.Delete(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion);

                    oPaquete.Save(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion);
                }

                // Mover archivo a la carpeta necesaria para generar la consulta
                if (File.Exists(sRutaFTP + @"\" + sArchivoExportacion))
                    File.Delete(sRutaFTP + @"\" + sArchivoExportacion);

                File.Move(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, sRutaFTP + @"\" + sArchivoExportacion);

                // The temporary files are deleted only after the move succeeds.
                File.Delete(sArchivoScriptCreate);
                File.Delete(sArchivoScriptDrop);
                for (i = 0; i < sTablas.Length; i++)
                {
                    File.Delete(sRutaServicioWeb + @"\Archivos temporales\" + archivos[i]);
                }
                return true;

            }
            catch (Exception ex)
            {
                sError = ex.ToString() + sVersion + Environment.NewLine +
                    sRutaServicioWeb + "\\bcp.exe";
                return false;
            }
            finally
            {
                archivos = null;
                sTablas = null;
            }
        }
        #endregion

        /// <summary>
        /// Like ExportarDatos, but exports only the tables named in sEstacionTrabajo, with rows
        /// built by RegresarTablasInstalacionEspecificas. Each .dat is written by bcp with
        /// in-process fallback on SQL Server or by ODBC on HANA, then zipped, the .dat files
        /// deleted and the zip moved to sRutaFTP. It does not read the branch type.
        /// </summary>
        public bool ExportarDatosEspecificos()
        {
            int i;
            string[] sArchivosInstala;
            string[,] sTablasInstala;

            try
            {

                // Here sEstacionTrabajo holds the comma-separated table list, so an empty value
                // means there is nothing to export.
                if (string.IsNullOrEmpty(sEstacionTrabajo))
                {
                    sError = "No se han inicializado las tablas de exportacion";
                    return false;
                }

                if (!Directory.Exists(sRutaServicioWeb + @"\Archivos temporales"))
                    Directory.CreateDirectory(sRutaServicioWeb + @"\Archivos temporales");

                // Null when the version lookup, the talla/color configuration or the table query
                // failed.
                sTablasInstala = RegresarTablasInstalacionEspecificas();

                if (sTablasInstala == null)
                    return false;

                sArchivosInstala = new string[sTablasInstala.GetLength(0)];

                for (i = 0; i < sTablasInstala.GetLength(0); i++)
                {
                    if(sTipoServidor.Equals("SQL"))
                    {
                        // As in ExportarDatos, the path must match the one embedded in column 1,
                        // and bcp runs with UseShellExecute false.
                        if(!CrearArchivoExportacion(sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablasInstala[i, 0] + ".dat", sTablasInstala[i, 1], false))
                        {
							if (!CrearArchivoExportacionHANAOLD(sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablasInstala[i, 0] + ".dat", sTablasInstala[i, 2], eTipoServidor.SQL))
								return false;
						}

                        sArchivosInstala[i] = sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablasInstala[i, 0] + ".dat";
                    }
                    else
                    {
                        if (!CrearArchivoExportacionHANA(sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablasInstala[i, 0] + ".dat", sTablasInstala[i, 1]))
                            return false;

                        sArchivosInstala[i] = sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + sTablasInstala[i, 0] + ".dat";
                    }
                    
                }

                if (!CrearPaqueteComprimido(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, sArchivosInstala))
                    return false;

                if (File.Exists(sRutaFTP + @"\" + sArchivoExportacion))
                    File.Delete(sRutaFTP + @"\" + sArchivoExportacion);

                File.Move(sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion, sRutaFTP + @"\" + sArchivoExportacion);

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return false;
            }
            finally
            {
                sTablasInstala = null;
                sArchivosInstala = null;
            }
        }

        private string[,] RegresarTablasInstalacionEspecificas()
        {
            char[] cSeparador = { ',' };
            Queue<string> qTablasInstala = new Queue<string>();
            Queue<string> qTablasTallaColor = new Queue<string>();

            int i, iVersion;
            int iNumTablasVirtuales = 0;
            string sConsulta, sIn;
            string[] sTablasUsuario;
            string[,] sTablasInstala;

            try
            {
                if (sTipoServidor.Equals("SQL"))
                {
                    iVersion = ObtenerVersionSBO("Data Source = " + sServidor + ";Initial Catalog = " + sBaseDatos + "; user id = " + sUsuarioBD + ";password = " + sContraseñaBD);
                }
                else
                {
                    iVersion = ObtenerVersionSBO(sCadenaConexionHANA);
                }
                
                if (iVersion == -1) return null;

                sTablasUsuario = sEstacionTrabajo.Split(cSeparador);

                // ASIGNAR TABLAS VIRTUALES QUE NO ESTÁN EN LA TABLA DE INSTALACIÓN
                foreach (string s in sTablasUsuario)
                {
                    // Each requested occurrence is counted, so a name listed twice takes two rows.
                    if (iVersion >= 880000)
                    {
                        if (s == "OSRN" || s == "OSRQ" || s == "OBTN" || s == "OBTQ")
                        {
                            iNumTablasVirtuales++;
                            qTablasInstala.Enqueue(s);
                        }
                    }
                }

                // Example: 'OITM,OWHS' becomes 'OITM','OWHS' for the IN list; names are used as
                // given.
                sIn = sEstacionTrabajo;
                sIn = sIn.Replace(",", @"','");
                sIn = "'" + sIn + "'";

                sConsulta = "SELECT "+ 
                            "T.U_SO1_TABLA TABLA," +
                            "T.U_SO1_FILTRARSUCUR FILTRAR_SUCURSAL," +
                            "T.U_SO1_CAMPOSUCURSAL CAMPO_SUCURSAL " +
                            "FROM " +
							 @"""@SO1_01TABLAINSTALA""" + " T " +
                            "WHERE      T.U_SO1_TABLA IN(" + sIn + ") ";

                if (ObtenerTablasTallaColor(out qTablasTallaColor))
                {
                    foreach (var item in qTablasTallaColor)
                    {
                        // Each talla/color table is added as a constant row that survives only if
                        // its '@' name appears in the list. HANA needs FROM DUMMY, while SQL
                        // Server accepts a WHERE on a SELECT without FROM. UNION ALL keeps the row
                        // even when the same table also came from the configuration table.
                        sConsulta = sConsulta + "UNION ALL " +
                                    "SELECT '@" + item + "' TABLA, " +
                                    "       'N' FILTRAR_SUCURSAL, " +
                                    "       '' CAMPO_SUCURSAL " +
                                    (sTipoServidor.Equals("SQL") ? "" : "FROM DUMMY ") +
                                    "WHERE  '@" + item + "' IN (" + sIn + ") ";
                    }

                }
                else
                {
                    sError = "Error al obtener configuración de talla y color";
                    return null;
                }

                using (DataSet oDatos = RegresarResultado(sConsulta, "Tablas"))
                {
                    if (oDatos == null)
                        return null;

                    // Size is the query rows plus the requested virtual tables, and the two loops
                    // below fill exactly that many rows.
                    sTablasInstala = new string[oDatos.Tables["Tablas"].Rows.Count + iNumTablasVirtuales, 3];

                    i = 0;
                    foreach (DataRow dr in oDatos.Tables["Tablas"].Rows)
                    {
                        sTablasInstala[i, 0] = dr["TABLA"].ToString();
                        if (dr["TABLA"].ToString() == "OWHS")
                        {
                            sTablasInstala[i, 0] = "OWHS";
                            if (sTipoServidor.Equals("SQL"))
                            {
                                // comando para exportar OWHS
                                sTablasInstala[i, 1] = "\"SELECT * FROM [" + sBaseDatos + "]..[OWHS] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "' UNION SELECT WHSCODE FROM [" + sBaseDatos + "]..[OWHS] WHERE U_SO1_01ALMACENCOLEC = 'Y')" + "\" queryout \"" +
                                sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OWHS.dat\"" + " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                sTablasInstala[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OWHS] WHERE WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "' UNION SELECT WHSCODE FROM [" + sBaseDatos + "]..[OWHS] WHERE U_SO1_01ALMACENCOLEC = 'Y')";
                            }
                            else
                            {
                                sTablasInstala[i, 1] = "SELECT * FROM " + "\"" + sBaseDatos + "\""+".OWHS WHERE " + @"""WhsCode""" + " IN (SELECT U_SO1_CODIGOALMACEN FROM " + "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA"" WHERE U_SO1_ACTIVO = 'Y'" +
                                " AND " + @"""Code""" + " = '" +
                                sSucursal + "' UNION SELECT " + @"""WhsCode""" + " FROM " + "\"" + sBaseDatos + "\"" +
                                ".OWHS WHERE U_SO1_01ALMACENCOLEC = 'Y')";
                            }
                        }
                        else
                        {
                            if(dr["FILTRAR_SUCURSAL"].ToString() == "N")
                            {
                                if (sTipoServidor.Equals("SQL"))
                                {
                                    // comando para exportar la tabla completa
                                    sTablasInstala[i, 1] =
                                        "\"[" + sBaseDatos + "]..[" + dr["TABLA"].ToString() + "]\" out \"" +
                                        sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" +
                                        dr["TABLA"].ToString() +
                                        ".dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                                        sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                                    
                                    sTablasInstala[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[" + dr["TABLA"].ToString() + "]";
                                }
                                else
                                {
                                    sTablasInstala[i, 1] = "SELECT * FROM " +
                                        "\"" + sBaseDatos + "\"" + "." + "\"" + dr["TABLA"].ToString() + "\"" +  " ";
                                }
                            }else
                            {
                                // CAMPO_SUCURSAL is inserted as written, so 'U_SO1_SUCURSAL' with
                                // branch S01 gives WHERE U_SO1_SUCURSAL = 'S01'.
                                if (sTipoServidor.Equals("SQL"))
                                {
                                    // comando para exportar la tabla filtrada por sucursal
                                    sTablasInstala[i, 1] =
                                    "\"SELECT * FROM [" + sBaseDatos + "]..[" + dr["TABLA"].ToString() + "] WHERE " + dr["CAMPO_SUCURSAL"].ToString() +
                                                        " = '" + sSucursal + "'\" queryout \"" +
                                    sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_" + dr["TABLA"].ToString() + ".dat\"" +
                                    " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                    sTablasInstala[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[" + dr["TABLA"].ToString() + "] WHERE " + dr["CAMPO_SUCURSAL"].ToString() + " = '" + sSucursal + "'";
                                }
                                else
                                {
                                    sTablasInstala[i, 1] = "SELECT * FROM " +
                                        "\"" + sBaseDatos + "\"" + "." + "\"" + dr["TABLA"].ToString() + "\"" + " WHERE " + dr["CAMPO_SUCURSAL"].ToString() +
                                                        " = '" + sSucursal + "'";
                                }
                            }
                           
                        }
                        i++;
                    }
                }

                // AGREGAR TABLAS VIRTUALES QUE NO ESTÁN EN LA TABLA DE INSTALACIÓN
                if (iVersion >= 880000 && iNumTablasVirtuales > 0)
                {
                    foreach (string s in qTablasInstala)
                    {
                        switch (s)
                        {
                            case "OSRN":
                                sTablasInstala[i, 0] = "OSRN";
                                if(sTipoServidor.Equals("SQL"))
                                {
                                    sTablasInstala[i, 1] = "\"SELECT * FROM [" + sBaseDatos + "]..[OSRN] \" queryout \"" +
                                    sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OSRN.dat\"" +
                                    " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                    sTablasInstala[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OSRN] ";
                                }
                                else
                                {
                                    sTablasInstala[i, 1] = "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OSRN ";
                                }

                                break;
                            case "OSRQ":
                                sTablasInstala[i, 0] = "OSRQ";
                                if(sTipoServidor.Equals("SQL"))
                                {
                                    sTablasInstala[i, 1] =
                                    "\"SELECT A.*, B.LOCATION U_SO1_01CADENAR1 FROM [" + sBaseDatos + "]..[OSRQ]" +
                                    " A JOIN [" + sBaseDatos + "]..[OSRN] B ON " +
                                    "(A.MDABSENTRY = B.ABSENTRY)" +
                                    " WHERE A.WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos +
                                    "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')" +
                                        "\" queryout \"" +
                                    sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                                    "_OSRQ.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                                    sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                    sTablasInstala[i, 2] = "SELECT A.*, B.LOCATION U_SO1_01CADENAR1 FROM [" + sBaseDatos + "]..[OSRQ] A JOIN [" + sBaseDatos + "]..[OSRN] B ON (A.MDABSENTRY = B.ABSENTRY)" +
                                        " WHERE A.WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" +
                                    sBaseDatos + "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')";
                                }
                                else
                                {
                                    sTablasInstala[i, 1] = "SELECT A.*, B.\"Location\" U_SO1_01CADENAR1 FROM " +
                                        "\"" + sBaseDatos + "\"" + ".OSRQ A JOIN \"" + sBaseDatos + "\"" +
                                        ".OSRN B ON (A.\"MdAbsEntry\" = B.\"AbsEntry\")" +
                                        " WHERE A.\"WhsCode\" IN " +
                                            "(" +
                                                "SELECT U_SO1_CODIGOALMACEN FROM " + "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA""" +
                                                " WHERE U_SO1_ACTIVO = 'Y' AND " + @"""Code""" +
                                                " = '" + sSucursal + @"'" +
                                            ")";
                                }
                                break;
                            case "OBTN":
                                sTablasInstala[i, 0] = "OBTN";
                                if(sTipoServidor.Equals("SQL"))
                                {
                                    sTablasInstala[i, 1] = "\"SELECT * FROM [" + sBaseDatos + "]..[OBTN] \" queryout \"" +
                                    sRutaServicioWeb + @"\Archivos temporales\" + sSucursal + "_OBTN.dat\"" +
                                    " -w -t\\t*@*\\t -k -r\\n@*@\\n -U" + sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;
                                    
                                    sTablasInstala[i, 2] = "SELECT * FROM [" + sBaseDatos + "]..[OBTN] ";
                                }
                                else
                                {
                                    sTablasInstala[i, 1] = "SELECT * FROM " + "\"" + sBaseDatos + "\"" + ".OBTN ";
                                }
                                break;
                            case "OBTQ":
                                sTablasInstala[i, 0] = "OBTQ";
                                if(sTipoServidor.Equals("SQL"))
                                {
                                    sTablasInstala[i, 1] =
                                    "\"SELECT A.*, B.DISTNUMBER U_SO1_01CADENAR1" +
                                    " FROM [" + sBaseDatos + "]..[OBTQ] A JOIN [" + sBaseDatos + "]..[OBTN] B ON " +
                                    "(A.MDABSENTRY = B.ABSENTRY)" +
                                    " WHERE A.WHSCODE IN (SELECT U_SO1_CODIGOALMACEN FROM [" + sBaseDatos +
                                    "]..[@SO1_01SUCURSALALMA] WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "')" +
                                        "\" queryout \"" +
                                    sRutaServicioWeb + @"\Archivos temporales\" + sSucursal +
                                    "_OBTQ.dat\" -w -t\\t*@*\\t -k -r\\n@*@\\n -U" +
                                    sUsuarioBD + " -P" + sContraseñaBD + " -S" + sServidor;

                                    sTablasInstala[i, 2] = "SELECT A.*, B.DISTNUMBER U_SO1_01CADENAR1 FROM [" +
                                        sBaseDatos + "]..[OBTQ] A " +
                                        "JOIN [" + sBaseDatos + "]..[OBTN] " +
                                        "B ON (A.MDABSENTRY = B.ABSENTRY) WHERE A.WHSCODE IN " +
                                        "(" +
                                            "SELECT U_SO1_CODIGOALMACEN " +
                                            "FROM [" + sBaseDatos + "]..[@SO1_01SUCURSALALMA] " +
                                            "WHERE U_SO1_ACTIVO = 'Y' AND CODE = '" + sSucursal + "'" +
                                        ")";
                                }
                                else
                                {
                                    // On HANA this OBTQ query also returns the batch number as
                                    // U_SO1_01CADENAR1.
                                    sTablasInstala[i, 1] =
                                    "SELECT A.*, B.\"DistNumber\" U_SO1_01CADENAR1" +
                                    " FROM " + "\"" + sBaseDatos + "\"" + ".OBTQ A JOIN \"" + sBaseDatos + "\"" + ".OBTN B ON (A.\"MdAbsEntry\" = B.\"AbsEntry\")" +
                                    " WHERE A.\"WhsCode\" IN " +
                                        "(" +
                                            "SELECT U_SO1_CODIGOALMACEN FROM " + "\"" + sBaseDatos + "\"" + "." + @"""@SO1_01SUCURSALALMA""" +
                                            " WHERE U_SO1_ACTIVO = 'Y' AND " + @"""Code""" +
                                            " = '" + sSucursal + @"'" +
                                        ")";
                                }
                                break;
                            default:
                                continue;
                        }
                        i++;
                    }
                }

                // Setting sTablasInstala to null in finally does not change the array being
                // returned.
                return sTablasInstala;

            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return null;
            }
            finally
            {
                sTablasInstala = null;
                sTablasUsuario = null;
                qTablasInstala = null;
            }
        }

        // FUNCIONES PARA LA BÚSQUEDA POR TALLA Y COLOR
        private bool ObtenerTablasTallaColor(out Queue<string> qTablas)
        {
            // Assigned first, so the out parameter is a valid queue even when the method returns
            // false. Reads configuration row Code = '1'. Mode 'C' needs both the option and size
            // table names and queues the option table, then the size table. Mode 'M' queues the
            // brand-color table if set and then the size table. Any other mode returns true with
            // an empty queue. No configuration row, missing 'C' names or any exception give false.
            // Names come back without the '@' prefix.
            qTablas = new Queue<string>();
            string sConsulta;
            string sTablaOpcion = "", sTablaTallas = "";

            try

            {
                sConsulta = "SELECT " +
                            "A.U_SO1_COLORYTALLA HABILITAR_BUSQUEDA_TALLA_COLOR," +
                            "A.U_SO1_TABLATALLAS TABLA_TALLAS," +
                            "A.U_SO1_TABLAOPCION TABLA_OPCIONES_PIEL_COLOR," +
                            "A.U_SO1_CAMPOPOSICION CAMPO_POSICION," +
                            "A.U_SO1_CAMPOMODELO CAMPO_MODELO," +
                            "A.U_SO1_CAMPOCOLOR CAMPO_COLOR," +
                            "A.U_SO1_CAMPOOPCION CAMPO_OPCION," +
                            "A.U_SO1_CAMPOPADRE CAMPO_ARTICULO_PADRE," +
                            "A.U_SO1_NOMTABCOLORES TABLA_COLORES_MARCA " +
                            "FROM " +
                            @"""@SO1_01CONFIGURACION""" + " A " +
                            "WHERE " +
                            "A." + @"""Code""" + " = '1'";


                using (DataSet oDatos = RegresarResultado(sConsulta, "ConfiguracionTallaColor"))
                {
                    if (oDatos.Tables["ConfiguracionTallaColor"].Rows.Count == 0)
                    {
                        sError = "No existe una configuración para tabla y color";
                        return false;
                    }

                    if (oDatos.Tables["ConfiguracionTallaColor"].Rows[0]["HABILITAR_BUSQUEDA_TALLA_COLOR"].ToString().Equals("C"))
                    {
                        sTablaOpcion = oDatos.Tables["ConfiguracionTallaColor"].Rows[0]["TABLA_OPCIONES_PIEL_COLOR"] is DBNull ? ""
                                    : oDatos.Tables["ConfiguracionTallaColor"].Rows[0]["TABLA_OPCIONES_PIEL_COLOR"].ToString();

                        sTablaTallas = oDatos.Tables["ConfiguracionTallaColor"].Rows[0]["TABLA_TALLAS"] is DBNull ? ""
                                    : oDatos.Tables["ConfiguracionTallaColor"].Rows[0]["TABLA_TALLAS"].ToString();

                        if (string.IsNullOrEmpty(sTablaOpcion) || string.IsNullOrEmpty(sTablaTallas))
                        {
                            sError = "Las tablas para búsqueda por talla y color no están configuradas correctamente";
                            return false;
                        }

                        qTablas.Enqueue(sTablaOpcion);
                        qTablas.Enqueue(sTablaTallas);
                    }
                    else if (oDatos.Tables["ConfiguracionTallaColor"].Rows[0]["HABILITAR_BUSQUEDA_TALLA_COLOR"].ToString().Equals("M"))
                    {
                        sTablaOpcion = oDatos.Tables["ConfiguracionTallaColor"].Rows[0]["TABLA_COLORES_MARCA"].ToString();

                        sTablaTallas = oDatos.Tables["ConfiguracionTallaColor"].Rows[0]["TABLA_TALLAS"] is DBNull ? ""
                                    : oDatos.Tables["ConfiguracionTallaColor"].Rows[0]["TABLA_TALLAS"].ToString();

                        if (!string.IsNullOrEmpty(sTablaOpcion))
                            qTablas.Enqueue(sTablaOpcion);

                        // The size table is queued without an emptiness check.
                        qTablas.Enqueue(sTablaTallas);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return false;
            }
        }
        #region METODOS PRIVADOS 
        private string ArmarCadenaConexionHANA() // Función para la instalación para servidores HANA
        {
            string sDriverAUsar = null;
            try
            {
                if (IntPtr.Size == 8) // Validación sistemas x64
                {
                    sDriverAUsar = "{HDBODBC}"; 
                }else // Valdiación sistemas 86
                {
                    sDriverAUsar = "{HDBODBC32}";
                }

                // Validación de la cadena de conexión para la extracción de los datos
                // DE SERVER , DATABASE , CS
                string strServerConn = "SERVERNODE=" + sServidor + ";";
                // Only a server argument that already carries a databasename= setting takes the
                // other path, which sets the schema with currentSchema= instead of
                // DATABASE=NDB;CS=.
                if (!strServerConn.ToLower().Contains("databasename="))
                    strServerConn = strServerConn + "DATABASE=NDB;" +
                        "CS=";
                else
                    strServerConn = strServerConn + "currentSchema=";

                // UTILIZACION DE ODBC PARA LA CONEXIÓN
                string sCadenaConexionHANA = "DRIVER=" + sDriverAUsar + ";" +
                    "UID=" + sUsuarioBD + ";" +
                    "PWD=" + sContraseñaBD + ";" +
                    strServerConn +
                    "\"" + sBaseDatos + "\"";

                return sCadenaConexionHANA;
            }catch {
                return "";
            }
            finally
            {
                sDriverAUsar = "";
            }
        }

        /// <summary>
        /// Compares the cleaned company name with two exact values: one turns on bCalendarioArabe,
        /// the other bOmitirOITWInstalacion. Any other name, including the empty string after a
        /// failed lookup, leaves both flags false.
        /// </summary>
        private void EstablecerVariablesPorRazonSocial()
        {
            try
            {
                switch (ObtenerRazonSocial())
                {
                    case "الشركة العالمية للصناعات الحديثة":
                        bCalendarioArabe = true;
                        break;
                    case "BALLESTEROS PROD":
                        bOmitirOITWInstalacion = true;
                        break;
                    default:
                    break;
                }
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
            }
        }

        /// <summary>
        /// Scripts, through SMO with SQL Server authentication, every table named in the NOMBRE
        /// column of oDatos' 'Tablas' table, in row order, into the temp copy of
        /// sArchivoExportacion. A name missing from the database throws ArgumentException carrying
        /// that name, which the catch stores in sError before anything is scripted. The CREATE
        /// statements carry no existence tests.
        /// </summary>
        private bool GenerarScriptSQL(DataSet oDatos){
            int i = 0;

            Server Serverinstance;
            Database db;
            Scripter scrp;
            SqlSmoObject[] sSmoTablas;
            try
            {
                Serverinstance = new Server(sServidor);
                Serverinstance.ConnectionContext.LoginSecure = false;
                Serverinstance.ConnectionContext.Login = sUsuarioBD;
                Serverinstance.ConnectionContext.Password = sContraseñaBD;
                Serverinstance.ConnectionContext.Connect();

                db = Serverinstance.Databases[sBaseDatos];

                i = 0;
                sSmoTablas = new SqlSmoObject[oDatos.Tables["Tablas"].Rows.Count];
                foreach (DataRow dr in oDatos.Tables["Tablas"].Rows)
                {
                    if (db.Tables[dr["NOMBRE"].ToString()] != null)
                        sSmoTablas[i] = db.Tables[dr["NOMBRE"].ToString()];
                    else
                        throw new System.ArgumentException("No existe la tabla " + dr["NOMBRE"].ToString());
                    i++;
                }

                scrp = new Scripter(Serverinstance);

                scrp.Options.AnsiFile = true;
                scrp.Options.AppendToFile = false;
                scrp.Options.ClusteredIndexes = true;
                scrp.Options.ContinueScriptingOnError = false;
                scrp.Options.Default = true;
                scrp.Options.DriAllConstraints = true;
                scrp.Options.DriDefaults = true;
                scrp.Options.DriAllKeys = true;
                scrp.Options.DriIndexes = true;
                scrp.Options.DriPrimaryKey = true;
                scrp.Options.DriUniqueKeys = true;
                scrp.Options.IncludeHeaders = true;
                scrp.Options.IncludeIfNotExists = false;
                scrp.Options.Indexes = true;
                scrp.Options.NoCollation = false;
                scrp.Options.ToFileOnly = true;
                scrp.Options.NoFileGroup = true;
                scrp.Options.ScriptDataCompression = false;
                scrp.Options.TargetServerVersion = SqlServerVersion.Version105;
                scrp.Options.FileName = sRutaServicioWeb + @"\Archivos temporales\" + sArchivoExportacion;

                scrp.Script(sSmoTablas);
                
                return true;
            }
            catch (Exception ex)
            {
                sError = ex.ToString();
                return false;
            }
            finally
            {
                Serverinstance = null;
                db = null;
                scrp = null;
                sSmoTablas = null;
            }


        }
        #endregion
    }
}
