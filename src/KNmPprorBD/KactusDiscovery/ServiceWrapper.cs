namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string servicio)
        {
            System.ServiceModel.ChannelFactory<T> fabrica = new System.ServiceModel.ChannelFactory<T>(new System.ServiceModel.NetTcpBinding(), "net.tcp://" + servidor + "/" + servicio);
            Channel = fabrica.CreateChannel();
        }
    }
}
