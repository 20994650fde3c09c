// Plays the part of the Delphi MIDAS client: creates KNmPprorBD.KNmPpror as it would through COM.
using System;

namespace KNmPprorCliente
{
    class Programa
    {
        static void Main(string[] args)
        {
            KNmPprorBD.KNmPpror kactus = new KNmPprorBD.KNmPpror();
            // The program needs four arguments: the server address and service name in args[0] and
            // args[1], the user name in args[2] and a SQL query in args[3]; a missing one throws
            // before any output.
            kactus.Set_Appserver(args[0], args[1]);
            object data_out;
            string error;
            int login = kactus.ProgramLogin(new object[] { args[2] }, out data_out, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + error);
            // A return of 0 means the login succeeded, and the later calls are made only then.
            if (login == 0)
            {
                Console.WriteLine("BuscarFechaServidor: " + kactus.BuscarFechaServidor());
                // On 0, data_out holds an array with one entry per result row; on any other
                // return, error holds the message.
                if (kactus.EjecutarSQL(new object[] { args[3] }, out data_out, out error) == 0)
                    foreach (object fila in (object[])data_out)
                        Console.WriteLine("EjecutarSQL: " + fila);
                else
                    Console.WriteLine("EjecutarSQL: " + error);
                Console.WriteLine("AS_GetProviderNames: " + kactus.AS_GetProviderNames());
            }
            // This runs whether or not the login succeeded.
            kactus.Dispose();
        }
    }
}
