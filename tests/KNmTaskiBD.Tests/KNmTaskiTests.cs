/*
 * Tests the KNmTaski client against the stub server, which is started on a free loopback port for
 * each test instance. Reiniciar aborts the host and opens a new one on the same port. This drops
 * the client's session and the login stored in it, while the stub's static rows and call log
 * survive. That lets the tests check how the client handles a lost session, when it logs in again
 * and repeats the call and when it throws. Other tests check how the client converts null and
 * DBNull, and that server faults arrive as COMException.
 */
using KNmTaskiBD;
using KNmTaskiWCF;
using System;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

namespace KNmTaskiBD.Tests
{
    public class KNmTaskiTests : IDisposable
    {
        readonly int puerto;
        ServiceHost host;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own client, port and
        /// host.
        /// </summary>
        readonly KNmTaski servidor = new KNmTaski();

        public KNmTaskiTests()
        {
            // Binding to port 0 makes the system pick a free port. The listener is stopped right
            // away so the host can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = ServidorKNmTaski.Abrir(puerto);
            servidor.Set_Appserver("net.tcp://localhost/KNmTaskiWCF", puerto.ToString());
        }

        /// <summary>
        /// The client is disposed while the host is still open, then the host is aborted.
        /// </summary>
        public void Dispose()
        {
            servidor.Dispose();
            host.Abort();
        }

        /// <summary>
        /// Only the database name varies. An empty name makes the stub reject the login with return
        /// code 1.
        /// </summary>
        int Login(string baseDatos, out object salida, out string error)
        {
            return servidor.ProgramLogin(new object[] { "KNM001", baseDatos, "", "", "", "localhost", "net.tcp" }, out salida, out error);
        }

        void Login()
        {
            object salida;
            string error;
            Assert.Equal(0, Login("KACTUS", out salida, out error));
        }

        /// <summary>
        /// Aborting the host cuts the client's channel. The new host starts sessions without a
        /// login, but the static Registros and Lineas keep their contents.
        /// </summary>
        void Reiniciar()
        {
            host.Abort();
            host = ServidorKNmTaski.Abrir(puerto);
        }

        /// <summary>
        /// Lineas is static and shared by every host in the process, so the last entry is the most
        /// recent call received. The lock matches the one the stub takes when adding lines.
        /// </summary>
        static string UltimaLinea()
        {
            lock (ServidorKNmTaski.Lineas)
                return ServidorKNmTaski.Lineas.Last();
        }

        [Fact]
        public void ProgramLogin_DevuelveLosDatosDelServidorOElErrorSiFaltaLaBaseDeDatos()
        {
            object salida;
            string error;
            Assert.Equal(0, Login("KACTUS", out salida, out error));
            Assert.Equal(new object[] { "KNM001", "KACTUS" }, (object[])salida);

            Assert.Equal(1, Login("", out salida, out error));
            Assert.Equal("Falta el codigo de objeto o el nombre de la base de datos", error);

            Reiniciar();
            // After a restart, this test expects a valid login to return 1 rather than throw.
            Assert.Equal(1, Login("KACTUS", out salida, out error));
        }

        [Fact]
        public void LecturaPorProveedor_ConvierteCommandTextNuloYParamsDBNull()
        {
            // Each test writes to its own provider name, because the stub's rows are static and
            // survive across tests and restarts.
            Login();
            object owner = "", parametros = DBNull.Value;
            int errores, registros;
            servidor.AS_ApplyUpdates("lectura", "1;Ana", 0, out errores, ref owner);
            servidor.AS_ApplyUpdates("lectura", "2;Luis", 0, out errores, ref owner);
            Assert.Contains("lectura", ((string)servidor.AS_GetProviderNames()).Split(','));

            // Count 1 takes only the first of the two rows stored.
            Assert.Equal("1;Ana", servidor.AS_GetRecords("lectura", 1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(1, registros);
            // Params goes in as DBNull and is expected to come back as an empty string.
            Assert.Equal("", parametros);
            // The logged arguments show that the null CommandText reached the server as "" and
            // DBNull Params as an array holding one "". Owner is "".
            Assert.Equal("AS_GetRecords(\"lectura\", 1, 0, \"\", {\"\"}, \"\")", UltimaLinea());
            parametros = new object[] { "p1" };
            servidor.AS_GetRecords("lectura", 1, out registros, 0, "", ref parametros, ref owner);
            // Params given as a one-item array is also expected to come back as "".
            Assert.Equal("", parametros);

            Assert.Equal("lectura", servidor.AS_GetParams("lectura", ref owner));
            // The stub returns its own text form of Data, so this shows that DBNull arrived as an
            // array holding one "".
            Assert.Equal("{\"\"}", servidor.AS_DataRequest("lectura", DBNull.Value));
        }

        [Fact]
        public void EscrituraPorProveedor_DevuelveDBNullCuandoElServidorDevuelveNull()
        {
            Login();
            object owner = "", parametros = "";
            int errores;
            // The stub returns null here, and the client is expected to turn it into DBNull.
            Assert.Equal(DBNull.Value, servidor.AS_ApplyUpdates("escritura", "1;Ana", 0, out errores, ref owner));
            Assert.Equal(0, errores);
            Assert.Equal("1;Ana", servidor.AS_RowRequest("escritura", "1;Ana", 1, ref owner));
            servidor.AS_Execute("escritura", "DELETE FROM EMPLEADOS", ref parametros, ref owner);
            Assert.Equal("DELETE FROM EMPLEADOS", parametros);

            Reiniciar();
            // After a restart, AS_ApplyUpdates is expected to throw with the inactivity message
            // rather than log in again and repeat.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => servidor.AS_ApplyUpdates("escritura", "2;Luis", 0, out errores, ref owner)).Message);
        }

        [Fact]
        public void Generic_DevuelveLaRespuestaDelServidor()
        {
            Login();
            object salida;
            Assert.Equal(2, servidor.Generic(new object[] { "BUSCAR", "KNM001" }, out salida));
            Assert.Equal(new object[] { "BUSCAR", "KNM001" }, (object[])salida);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            Login();
            // The stub returns its local DateTime.Now, so a window of one minute on each side is
            // enough.
            Assert.InRange(servidor.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_LlegaAlServidor()
        {
            Login();
            servidor.ActualizarSalidas("KNM001");
            // This call returns nothing, so the test checks the line the stub logged.
            Assert.Equal("ActualizarSalidas(\"KNM001\")", UltimaLinea());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveLaRespuestaDelServidor()
        {
            Login();
            object salida;
            servidor.BuscarPathProgramaArreglo(new object[] { "KNM001", "KNM002" }, "", "A", "ADMIN", out salida);
            Assert.Equal(new object[] { "KNM001", "KNM002" }, (object[])salida);
        }

        [Fact]
        public void GenerarRMT_DevuelveLaRespuestaDelServidor()
        {
            Login();
            Assert.Equal(3, servidor.GenerarRMT(new object[] { "RMT", "2026", 12 }));
        }

        [Fact]
        public void AsignaEmpresa_LlegaAlServidor()
        {
            Login();
            servidor.AsignaEmpresa(new object[] { "420" });
            Assert.Equal("AsignaEmpresa({\"420\"})", UltimaLinea());
        }

        [Fact]
        public void EjecutarSQL_DevuelveLaRespuestaDelServidor()
        {
            Login();
            object salida;
            string error;
            Assert.Equal(1, servidor.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT 1" }, (object[])salida);
            Assert.Equal("", error);

            Reiniciar();
            // EjecutarSQL is also expected to throw, not retry, once the session is lost.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => servidor.EjecutarSQL(new object[] { "SELECT 1" }, out salida, out error)).Message);
        }

        [Fact]
        public void EnviaMail_DevuelveLaRespuestaDelServidor()
        {
            Login();
            object salida;
            string error;
            Assert.Equal(2, servidor.EnviaMail(new object[] { "ana@kactus.local", "Asunto" }, out salida, out error));
            Assert.Equal(new object[] { "ana@kactus.local", "Asunto" }, (object[])salida);
        }

        [Fact]
        public void ErrorDelServidor_LlegaComoCOMExceptionConSuMensaje()
        {
            // No login in this test, so the stub faults, and its message must arrive unchanged as
            // the COMException message.
            COMException e = Assert.Throws<COMException>(() => servidor.BuscarFechaServidor());
            Assert.Equal("Se requiere ProgramLogin antes de BuscarFechaServidor", e.Message);
        }

        [Fact]
        public void SesionPerdida_IngresaDeNuevoYRepiteLaLlamada()
        {
            Login();
            object owner = "", parametros = DBNull.Value;
            int errores, registros;
            servidor.AS_ApplyUpdates("reconexion", "1;Ana", 0, out errores, ref owner);

            Reiniciar();
            // The row stored before the restart is returned. This needs the client to log in again
            // on the new session and repeat the call, with the data surviving in the stub's static
            // Registros.
            Assert.Equal("1;Ana", servidor.AS_GetRecords("reconexion", -1, out registros, 0, "", ref parametros, ref owner));
        }

        [Fact]
        public void SesionPerdida_SinReintentoOConIngresoRechazado_LanzaCOMException()
        {
            Login();
            Reiniciar();
            // AS_DataRequest is expected to throw after a restart instead of being repeated.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => servidor.AS_DataRequest("p", new object[] { "x" })).Message);

            object owner = "", parametros = "", salida;
            int registros;
            string error;
            // Points the client at the same host again before the failing login that follows.
            servidor.Set_Appserver("net.tcp://localhost/KNmTaskiWCF", puerto.ToString());
            Assert.Equal(1, Login("", out salida, out error));
            Reiniciar();
            // The login is now stored with an empty database name. After the restart, the retry's
            // new login fails, and the stub's login error becomes the exception message.
            COMException e = Assert.Throws<COMException>(() => servidor.AS_GetRecords("p", -1, out registros, 0, "", ref parametros, ref owner));
            Assert.Equal("Falta el codigo de objeto o el nombre de la base de datos", e.Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Login();
            // Reads KNmTaski's private field "com" by reflection, so renaming that field breaks
            // this test.
            IClientChannel canal = (IClientChannel)typeof(KNmTaski).GetField("com", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(servidor);
            servidor.Dispose();
            Assert.Equal(CommunicationState.Closed, canal.State);
        }
    }
}
