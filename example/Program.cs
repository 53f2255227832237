// Ejemplo: hace la parte del cliente Delphi, que crea KNmTaskiBD.KNmTaski por COM (solo en Windows).
// Uso: dotnet run --project example -- net.tcp://localhost/KNmTaskiWCF 8523
using KNmTaskiBD;
using System;
using System.Runtime.InteropServices;

namespace Example
{
    class Program
    {
        /// <summary>
        /// Prints one result per call. DBNull prints as "DBNull". An object[] prints its item count
        /// and then one indented line per item, so a two-item array gives "{2 items}", "  [0] ...",
        /// "  [1] ...". Any other value prints through its own string form.
        /// </summary>
        static void Mostrar(string llamada, object valor)
        {
            object[] arreglo = valor as object[];
            Console.WriteLine(llamada + " = " + (valor is DBNull ? "DBNull" : arreglo == null ? valor : "{" + arreglo.Length + " items}"));
            if (arreglo != null)
                for (int i = 0; i < arreglo.Length; i++)
                    Console.WriteLine("  [" + i + "] " + arreglo[i]);
        }

        /// <summary>
        /// Runs one call of each client method in order against the server at args[0] and args[1].
        /// The using block disposes the client even when a call throws.
        /// </summary>
        static void Main(string[] args)
        {
            using (KNmTaski servidor = new KNmTaski())
            {
                try
                {
                    // owner and parametros go by ref to several calls, so each call sees whatever
                    // the previous call left in them. parametros starts as DBNull.
                    object salida, owner = "", parametros = DBNull.Value;
                    string error;
                    int errores, registros;
                    // args[0] is the server URL and args[1] its port. With fewer than two
                    // arguments this throws IndexOutOfRangeException, which the COMException
                    // handler does not catch.
                    servidor.Set_Appserver(args[0], args[1]);
                    // Login comes first because the stub server faults any other operation on a
                    // session that has not logged in. The stub requires the first two items, the
                    // object code and the database name, to be non-empty. On success it echoes
                    // them in p_data_out and returns 0.
                    Mostrar("ProgramLogin", servidor.ProgramLogin(new object[] { "KNM001", "KACTUS", "net.tcp://localhost/Applink", "8524", "8523", "localhost", "net.tcp" }, out salida, out error));
                    Mostrar("  p_data_out", salida);
                    Mostrar("  p_txtError", error);
                    servidor.AsignaEmpresa(new object[] { "420" });
                    Console.WriteLine("AsignaEmpresa hecho");
                    // Both updates go to the same provider, so the stub keeps both rows. Only the
                    // second call's ErrorCount is printed.
                    Mostrar("AS_ApplyUpdates", servidor.AS_ApplyUpdates("dspEmpleados", "1;Ana", 0, out errores, ref owner));
                    Mostrar("AS_ApplyUpdates", servidor.AS_ApplyUpdates("dspEmpleados", "2;Luis", 0, out errores, ref owner));
                    Mostrar("  ErrorCount", errores);
                    Mostrar("AS_GetProviderNames", servidor.AS_GetProviderNames());
                    // A Count of -1 asks for every row. Against the stub this returns "1;Ana" and
                    // "2;Luis" joined by a newline, with RecsOut 2.
                    Mostrar("AS_GetRecords", servidor.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref owner));
                    Mostrar("  RecsOut", registros);
                    Mostrar("AS_GetParams", servidor.AS_GetParams("dspEmpleados", ref owner));
                    Mostrar("AS_DataRequest", servidor.AS_DataRequest("dspEmpleados", new object[] { "filtro", 1 }));
                    Mostrar("AS_RowRequest", servidor.AS_RowRequest("dspEmpleados", "1;Ana", 1, ref owner));
                    parametros = "";
                    servidor.AS_Execute("dspEmpleados", "DELETE FROM EMPLEADOS", ref parametros, ref owner);
                    Mostrar("AS_Execute Params", parametros);
                    Mostrar("Generic", servidor.Generic(new object[] { "BUSCAR", "KNM001", "Empleados", "1" }, out salida));
                    Mostrar("  pDataOUT", salida);
                    Mostrar("BuscarFechaServidor", servidor.BuscarFechaServidor());
                    servidor.ActualizarSalidas("KNM001");
                    Console.WriteLine("ActualizarSalidas hecho");
                    // This method returns nothing. Its result comes only through the out argument.
                    servidor.BuscarPathProgramaArreglo(new object[] { "KNM001", "KNM002" }, "", "A", "ADMIN", out salida);
                    Mostrar("BuscarPathProgramaArreglo", salida);
                    Mostrar("GenerarRMT", servidor.GenerarRMT(new object[] { "RMT", "2026" }));
                    Mostrar("EjecutarSQL", servidor.EjecutarSQL(new object[] { "SELECT COUNT(*) FROM EMPLEADOS" }, out salida, out error));
                    Mostrar("  pDataOUT", salida);
                    Mostrar("EnviaMail", servidor.EnviaMail(new object[] { "ana@kactus.local", "Asunto", "Cuerpo" }, out salida, out error));
                    Mostrar("  pDataOut", salida);
                }
                catch (COMException e)
                {
                    // Server faults reach the client as COMException carrying the fault's message.
                    // This handler catches only those.
                    Console.WriteLine("COMException: " + e.Message);
                }
            }
            // Runs after the client has been disposed, whether or not a COMException was caught.
            Console.WriteLine("Dispose hecho");
        }
    }
}
