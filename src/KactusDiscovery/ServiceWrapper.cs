using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal WCF (net.tcp con sesion) hacia el servidor de aplicaciones Kactus
    /// </summary>
    public class ServiceWrapper<T>
    {
        #region Constructor
        /// <param name="pStUrl">URL del servidor de aplicaciones (net.tcp://localhost/KNmTaskiWCF)</param>
        /// <param name="pStPuerto">Puerto del servidor de aplicaciones (8523)</param>
        public ServiceWrapper(string pStUrl, string pStPuerto)
        {
            UriBuilder direccion = new UriBuilder(pStUrl);
            direccion.Port = int.Parse(pStPuerto);
            // Binding and security must match the host endpoint.
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), new EndpointAddress(direccion.Uri));
            Channel = factory.CreateChannel();
        }
        #endregion

        #region Miembros
        public T Channel { get; private set; }
        #endregion
    }
}
