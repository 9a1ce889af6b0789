/*
 * Picks one export or script-generation task from the action code of a single exporter object and
 * runs it. When the chosen method returns false and the exporter has an error text, a transfer
 * folder and an error-file name, a line with the time and that error is appended to the file.
 * Exceptions are written to the same file when the folder and file name are set. Otherwise they go
 * to standard error and the exit code becomes 1.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace RetailOneExportadorDatos
{
    class SO1_CL_Aplicacion
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the main thread, which this attribute
        /// gives.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // This is declared outside the try so the catch can still read the folder and file
            // name. It stays null if the constructor throws.
            SO1_CL_Exportacion objExportacion = null;
            try
            {
                // Both calls must come before any window exists; SetCompatibleTextRenderingDefault
                // throws InvalidOperationException if a window was already created.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // After construction, Accion, Error, RutaFTP and ArchivoError are all read from
                // this one instance, so every branch and the catch report through the same
                // settings.
                objExportacion = new SO1_CL_Exportacion();
                // Matching is exact and case-sensitive. Any other code, including null, matches no
                // case, so nothing runs and nothing is logged.
                switch (objExportacion.Accion)
                {
                    case "E":
                        // Only a false result leads to logging. A successful run writes nothing
                        // here.
                        if (objExportacion.ExportarDatos() == false)
                        {
                            // All three values must be non-empty. If the exporter leaves Error
                            // empty on failure, nothing is recorded.
                            if (objExportacion.Error != "" & objExportacion.RutaFTP != "" & objExportacion.ArchivoError != "")
                            {
                                // For example, RutaFTP "C:\out" and ArchivoError "err.log" give
                                // "C:\out\err.log". AppendAllText creates the file if it is
                                // missing. The time uses a 12-hour clock with no AM/PM marker and
                                // is followed by a tab.
                                File.AppendAllText((objExportacion.RutaFTP + "\\" +
                                                    objExportacion.ArchivoError), (System.DateTime.Now.ToString("hh:mm:ss")
                                                     + "\t" + objExportacion.Error));
                            }
                        }
                        break;

                    case "S":
                        if (objExportacion.GenerarScript() == false)
                        {
                            if (objExportacion.Error != "" && objExportacion.RutaFTP != "" && objExportacion.ArchivoError != "")
                            {
                                File.AppendAllText((objExportacion.RutaFTP + "\\" +
                                                        objExportacion.ArchivoError), (System.DateTime.Now.ToString("hh:mm:ss")
                                                            + "\t" + objExportacion.Error));
                            }
                        }
                        break;

                    // This code calls ExportarExistenciasSucursalMovil, while "EESL" below calls
                    // ExportarExistencias. The two codes differ only in their last letter.
                    case "EESM":
                        if (objExportacion.ExportarExistenciasSucursalMovil() == false)
                        {
                            if (objExportacion.Error != "" && objExportacion.RutaFTP != "" && objExportacion.ArchivoError != "")
                            {
                                File.AppendAllText((objExportacion.RutaFTP + "\\" +
                                                        objExportacion.ArchivoError), (System.DateTime.Now.ToString("hh:mm:ss")
                                                            + "\t" + objExportacion.Error));
                            }
                        }
                        break;

                    case "EESL":
                        if (objExportacion.ExportarExistencias() == false)
                        {
                            if (objExportacion.Error != "" && objExportacion.RutaFTP != "" && objExportacion.ArchivoError != "")
                            {
                                File.AppendAllText((objExportacion.RutaFTP + "\\" +
                                                        objExportacion.ArchivoError), (System.DateTime.Now.ToString("hh:mm:ss")
                                                            + "\t" + objExportacion.Error));
                            }
                        }
                        break;

                    // "ET" and "ST" call ExportarDatosEspecificos and GenerarScriptTablas, the
                    // counterparts of "E" and "S" that share their names.
                    case "ET":
                        if (objExportacion.ExportarDatosEspecificos()== false)
                        {
                            if (objExportacion.Error != "" & objExportacion.RutaFTP != "" & objExportacion.ArchivoError != "")
                            {
                                File.AppendAllText((objExportacion.RutaFTP + "\\" +
                                                    objExportacion.ArchivoError), (System.DateTime.Now.ToString("hh:mm:ss")
                                                     + "\t" + objExportacion.Error));
                            }
                        }
                        break;

                    case "ST":
                        if (objExportacion.GenerarScriptTablas()==false)
                        {
                            if (objExportacion.Error!= "" && objExportacion.RutaFTP!=""
                                                                    && objExportacion.ArchivoError!= "")
                            {
                                File.AppendAllText((objExportacion.RutaFTP + "\\" +
                                                        objExportacion.ArchivoError), (System.DateTime.Now.ToString("hh:mm:ss")
                                                            +"\t" + objExportacion.Error ));
                            }
                        }
                        break;

                    // "RCSM" calls ExportarReplicaCatalogosSM and logs a failure the same way as
                    // every other branch.
                    case "RCSM":
                        if (objExportacion.ExportarReplicaCatalogosSM() == false)
                        {
                            if (objExportacion.Error != "" && objExportacion.RutaFTP != ""
                                                                    && objExportacion.ArchivoError != "")
                            {
                                File.AppendAllText((objExportacion.RutaFTP + "\\" +
                                                        objExportacion.ArchivoError), (System.DateTime.Now.ToString("hh:mm:ss")
                                                            + "\t" + objExportacion.Error));
                            }
                        }
                        break;
                }

            }

            catch (Exception ex1)
            {
                // Like the per-action branches, it appends only when the transfer folder and the error
                // file name are known. Otherwise (for example when Windows Forms can't start, before the
                // exporter exists) the exception goes to standard error and the exit code is 1.
                if (objExportacion != null && !string.IsNullOrEmpty(objExportacion.RutaFTP) && !string.IsNullOrEmpty(objExportacion.ArchivoError))
                    File.AppendAllText((objExportacion.RutaFTP + "\\" +
                                                               objExportacion.ArchivoError), (System.DateTime.Now.ToString("hh:mm:ss")
                                                                    + "\t" + ex1.ToString()));
                else
                {
                    Console.Error.WriteLine(ex1.ToString());
                    Environment.ExitCode = 1;
                }
            }
            finally
            {
                // The reference is cleared on every exit path, after the catch has already used
                // it.
                objExportacion = null;
            }
        }
    }
}
