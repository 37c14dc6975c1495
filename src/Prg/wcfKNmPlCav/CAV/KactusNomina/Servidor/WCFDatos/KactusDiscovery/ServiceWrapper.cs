using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        #region variables de conexion
        private T channel;
        #endregion

        // servidor: servidor de aplicaciones como host:puerto; servicio: nombre del servicio
        public ServiceWrapper(string servidor, string servicio)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress direccion = new EndpointAddress("net.tcp://" + servidor + "/" + servicio);
            // The factory is not kept; this one channel is all Channel ever returns.
            channel = new ChannelFactory<T>(binding, direccion).CreateChannel();
        }

        public T Channel
        {
            get
            {
                return channel;
            }
        }
    }
}
