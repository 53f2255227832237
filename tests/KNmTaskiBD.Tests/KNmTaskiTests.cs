using KNmTaskiBD;
using KNmTaskiWCF;
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using Xunit;

namespace KNmTaskiBD.Tests
{
    public class KNmTaskiTests : IDisposable
    {
        readonly int puerto;
        ServiceHost host;
        readonly KNmTaski servidor = new KNmTaski();

        public KNmTaskiTests()
        {
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = ServidorKNmTaski.Abrir(puerto);
            servidor.Set_Appserver("net.tcp://localhost/KNmTaskiWCF", puerto.ToString());
        }

        public void Dispose()
        {
            servidor.Dispose();
            host.Abort();
        }

        int Login(string baseDatos, out object salida, out string error)
        {
            return servidor.ProgramLogin(new object[] { "KNM001", baseDatos, "", "", "", "localhost", "net.tcp" }, out salida, out error);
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
        }
    }
}
