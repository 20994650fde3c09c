namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            System.ServiceModel.ChannelFactory<T> fabrica = new System.ServiceModel.ChannelFactory<T>(new System.ServiceModel.NetTcpBinding(), "net.tcp://" + valueA + "/" + valueB);
            Channel = fabrica.CreateChannel();
        }
    }
}
