using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        #region variables de conexion
        private T channel;
        #endregion

        // valueA: servidor de aplicaciones como host:puerto; valueB: nombre del servicio
        public ServiceWrapper(string valueA, string valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress direccion = new EndpointAddress("net.tcp://" + valueA + "/" + valueB);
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
