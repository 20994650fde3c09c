// Stand-in for the Kactus application server: hosts the KNmPprorWCF service on net.tcp.
using System;

namespace KNmPprorWCF
{
    public class Programa
    {
        static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8090;
            string nombre = args.Length > 1 ? args[1] : "KNmPprorWCF";
            Abrir(puerto, nombre);
            Console.WriteLine("KNmPprorWCF escuchando en net.tcp://localhost:" + puerto + "/" + nombre);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public static System.ServiceModel.ServiceHost Abrir(int puerto, string nombre)
        {
            System.ServiceModel.ServiceHost host = new System.ServiceModel.ServiceHost(typeof(Servicio));
            host.AddServiceEndpoint(typeof(KNmPprorBD.ServiceReference.IKNmPprorWCF), new System.ServiceModel.NetTcpBinding(), "net.tcp://localhost:" + puerto + "/" + nombre);
            host.Open();
            return host;
        }
    }
}
