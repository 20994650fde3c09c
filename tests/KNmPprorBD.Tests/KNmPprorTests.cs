/*
 * Exercises KNmPpror against the net.tcp service host from KNmPprorWCF, run in the same process.
 * xUnit builds a new instance for each test, so the constructor opens a fresh host on a free
 * loopback port and logs in a shared "admin" client, and Dispose closes both. Conectar and
 * Ejecutar assert a return code of 0, so a failed login or query fails the test right there. The
 * tests check results round-tripped through the server, DBNull and null arguments, server faults
 * surfacing as COMException with their message, and how clients behave after the host restarts.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmPprorBD.Tests
{
    public class KNmPprorTests : IDisposable
    {
        const string Nombre = "KNmPprorWCF";
        readonly int puerto;
        System.ServiceModel.ServiceHost host;
        readonly KNmPpror kactus;

        public KNmPprorTests()
        {
            // Binding a listener to port 0 makes the OS choose a free port. The listener is
            // stopped at once so the host can bind that port next.
            System.Net.Sockets.TcpListener libre = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((System.Net.IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = KNmPprorWCF.Programa.Abrir(puerto, Nombre);
            // The login name "admin" is what ActualizarSalidas_GuardaProgramaUsuarioYEmpresa
            // expects to find in the salidas row.
            kactus = Conectar("admin");
        }

        public void Dispose()
        {
            // The client is disposed before the host is closed.
            kactus.Dispose();
            host.Close();
        }

        KNmPpror Conectar(string usuario)
        {
            KNmPpror cliente = new KNmPpror();
            cliente.Set_Appserver("localhost:" + puerto, Nombre);
            object data_out;
            string error;
            // The login comes first because the service rejects every other call from a session
            // that has not logged in.
            Assert.Equal(0, cliente.ProgramLogin(new object[] { usuario }, out data_out, out error));
            return cliente;
        }

        static object[] Ejecutar(KNmPpror cliente, params object[] datos)
        {
            object data_out;
            string error;
            // The first element of datos is the SQL text and the rest are its positional
            // parameters. The returned array has one entry per row, with its columns joined by
            // tabs.
            Assert.Equal(0, cliente.EjecutarSQL(datos, out data_out, out error));
            return (object[])data_out;
        }

        [Fact]
        public void ProgramLogin_DevuelveUsuarioOErrorSinUsuario()
        {
            KNmPpror cliente = new KNmPpror();
            cliente.Set_Appserver("localhost:" + puerto, Nombre);
            object data_out;
            string error;
            // An empty user name must give return code 1 and the message "Usuario requerido", with
            // no session established.
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "" }, out data_out, out error));
            Assert.Equal("Usuario requerido", error);
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "nomina" }, out data_out, out error));
            // The first element of data_out is the logged-in user name.
            Assert.Equal("nomina", ((object[])data_out)[0]);
            cliente.Dispose();
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaHoraDelServidor()
        {
            // The allowed window is one minute either side of the local clock, since client and
            // host run in the same process.
            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Generic_ConDBNullEnvia_UnValorVacio()
        {
            object data_out;
            // DBNull.Value is passed instead of an array. The test expects the call to send one
            // empty value, which the service echoes back and counts, giving 1 and { "" }.
            Assert.Equal(1, kactus.Generic(DBNull.Value, out data_out));
            Assert.Equal(new object[] { "" }, data_out);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveUnaRutaPorPrograma()
        {
            object data_out;
            kactus.BuscarPathProgramaArreglo(new object[] { "NMPPROR", "NMLIQUI" }, "/p", "A", "admin", out data_out);
            // Each program name gets ".exe" appended, then a space and the parameters, so
            // "NMPPROR" with "/p" becomes "NMPPROR.exe /p".
            Assert.Equal(new object[] { "NMPPROR.exe /p", "NMLIQUI.exe /p" }, data_out);
        }

        [Fact]
        public void ActualizarSalidas_GuardaProgramaUsuarioYEmpresa()
        {
            // The company set here is kept per session and written by ActualizarSalidas together
            // with the session's user. It is then read back through EjecutarSQL with the program
            // code as a parameter.
            kactus.AsignaEmpresa(new object[] { "E07" });
            kactus.ActualizarSalidas("NMSALID");
            Assert.Equal(new object[] { "admin\tE07" }, Ejecutar(kactus, "select usuario, empresa from salidas where programa = ?", "NMSALID"));
        }

        [Fact]
        public void GenerarRMT_DevuelveElNumeroDeValores()
        {
            // The result is the count of values sent, here 3.
            Assert.Equal(3, kactus.GenerarRMT(new object[] { "a", 2, "c" }));
        }

        [Fact]
        public void EjecutarSQL_DevuelveFilasOElErrorDeLaBase()
        {
            // The parameters bind in order, so the first row is 6 * 7 and "x", giving "42\tx", and
            // the second is "1\ty".
            Assert.Equal(new object[] { "42\tx", "1\ty" }, Ejecutar(kactus, "select 6 * 7, ? union all select 1, ?", "x", "y"));
            object data_out;
            string error;
            // The misspelled keyword makes SQLite raise an error. The service catches it and
            // returns 1 with the database's message instead of faulting.
            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "selec 1" }, out data_out, out error));
            Assert.Contains("syntax error", error);
        }

        [Fact]
        public void Proveedores_AplicanLeenYEjecutan()
        {
            object owner = "dueño";
            int errores;
            // The delta is split on newlines and each statement runs on its own. With no errors
            // the test expects DBNull.Value back and an error count of 0.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("prov", "create table prov (codigo integer, nombre text)\ninsert into prov values (1, 'uno')\ninsert into prov values (2, 'dos')", 0, out errores, ref owner));
            Assert.Equal(0, errores);
            // A failing statement does not stop the others. Its message is collected and counted,
            // here one "no such table".
            Assert.Contains("no such table", (string)kactus.AS_ApplyUpdates("prov", "insert into nada values (1)", 0, out errores, ref owner));
            Assert.Equal(1, errores);
            Assert.Contains("prov", ((string)kactus.AS_GetProviderNames()).Split(','));
            // AS_GetParams returns the table's column names joined by commas. The following assert
            // checks that OwnerData comes back unchanged.
            Assert.Equal("codigo,nombre", kactus.AS_GetParams("prov", ref owner));
            Assert.Equal("dueño", owner);
            object parametros = DBNull.Value;
            int filas;
            // With null command text and DBNull parameters, the test expects a read of the whole
            // table, cut off at Count rows: 1 here, so only "1\tuno".
            Assert.Equal("1\tuno", kactus.AS_GetRecords("prov", 1, out filas, 0, null, ref parametros, ref owner));
            Assert.Equal(1, filas);
            // A single value that is not an array is sent as the only parameter. After the call,
            // Params holds the number of rows changed, 1.
            parametros = "2";
            kactus.AS_Execute("prov", "update prov set nombre = 'otro' where codigo = ?", ref parametros, ref owner);
            Assert.Equal(1, parametros);
            parametros = 2;
            // A Count of -1 means no row limit.
            Assert.Equal("otro", kactus.AS_GetRecords("prov", -1, out filas, 0, "select nombre from prov where codigo = ?", ref parametros, ref owner));
            Assert.Equal("a,b", kactus.AS_DataRequest("prov", new object[] { "a", "b" }));
            Assert.Equal("fila", kactus.AS_RowRequest("prov", "fila", 0, ref owner));
        }

        [Fact]
        public void LlamadaSinLogin_LlegaComoCOMExceptionConElMensaje()
        {
            KNmPpror cliente = new KNmPpror();
            cliente.Set_Appserver("localhost:" + puerto, Nombre);
            COMException ex = Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
            Assert.Equal("Debe ingresar primero con ProgramLogin", ex.Message);
            cliente.Dispose();
        }

        [Fact]
        public void ServidorReiniciado_ReconectanAlgunasLlamadas()
        {
            // These extra sessions are logged in before the restart, so they exist only on the old
            // host.
            KNmPpror registros = Conectar("registros");
            KNmPpror generico = Conectar("generico");
            host.Close();
            // The field is reassigned so that Dispose closes the new host.
            host = KNmPprorWCF.Programa.Abrir(puerto, Nombre);
            // After the restart the test expects EjecutarSQL on kactus and AS_GetRecords on
            // registros still to succeed.
            Assert.Equal(new object[] { "7" }, Ejecutar(kactus, "select 7"));
            object parametros = DBNull.Value;
            object owner = null;
            int filas;
            Assert.Equal("8", registros.AS_GetRecords("", -1, out filas, 0, "select 8", ref parametros, ref owner));
            object data_out;
            // For Generic, the test expects a COMException whose message ends with the
            // inactivity-timeout text instead.
            COMException ex = Assert.Throws<COMException>(() => generico.Generic(new object[] { "a" }, out data_out));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", ex.Message);
        }

        [Fact]
        public void TrasDispose_LaLlamadaEsCOMException()
        {
            KNmPpror cliente = Conectar("cerrado");
            cliente.Dispose();
            // Any call on a disposed client must surface as a COMException.
            Assert.Throws<COMException>(() => cliente.GenerarRMT(new object[] { "a" }));
        }
    }
}
