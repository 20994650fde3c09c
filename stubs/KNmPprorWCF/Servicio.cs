// Stand-in for the Kactus application server: the KNmPprorWCF service, one instance per session,
// over one SQLite database in memory that all sessions share for the life of the process.
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace KNmPprorWCF
{
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servicio : KNmPprorBD.ServiceReference.IKNmPprorWCF
    {
        static readonly SqliteConnection Conexion = Abrir();
        string usuario;
        string empresa;

        static SqliteConnection Abrir()
        {
            SqliteConnection conexion = new SqliteConnection("Data Source=:memory:");
            conexion.Open();
            return conexion;
        }

        static SqliteCommand Comando(string sql, IEnumerable<object> parametros)
        {
            SqliteCommand comando = new SqliteCommand(sql, Conexion);
            foreach (object valor in parametros)
                comando.Parameters.Add(new SqliteParameter { Value = valor });
            return comando;
        }

        static int Ejecutar(string sql, IEnumerable<object> parametros)
        {
            lock (Conexion)
                using (SqliteCommand comando = Comando(sql, parametros))
                    return comando.ExecuteNonQuery();
        }

        static List<string> Consultar(string sql, IEnumerable<object> parametros, int maximo)
        {
            List<string> filas = new List<string>();
            lock (Conexion)
                using (SqliteCommand comando = Comando(sql, parametros))
                using (SqliteDataReader lector = comando.ExecuteReader())
                    while (filas.Count != maximo && lector.Read())
                    {
                        object[] valores = new object[lector.FieldCount];
                        lector.GetValues(valores);
                        filas.Add(string.Join("\t", valores));
                    }
            return filas;
        }

        void Verificar()
        {
            if (usuario == null)
                throw new System.ServiceModel.FaultException("Debe ingresar primero con ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string nombre = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pDataOUT = null;
            pStError = null;
            if (nombre == "")
            {
                pStError = "Usuario requerido";
                return 1;
            }
            usuario = nombre;
            pDataOUT = new object[] { usuario, System.ServiceModel.OperationContext.Current.SessionId };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Verificar();
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Verificar();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Verificar();
            empresa = Convert.ToString(pDataIN[0]);
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Verificar();
            Ejecutar("create table if not exists salidas (programa, usuario, empresa, fecha)", new object[0]);
            Ejecutar("insert into salidas values (?, ?, ?, ?)", new object[] { pStCodProg, usuario, empresa, DateTime.Now });
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Verificar();
            pDataOUT = pArrPrograma.Select(programa => (object)(programa + ".exe" + (string.IsNullOrEmpty(pStParams) ? "" : " " + pStParams))).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Verificar();
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Verificar();
            pDataOUT = null;
            pStError = null;
            try
            {
                pDataOUT = Consultar(Convert.ToString(pDataIN[0]), pDataIN.Skip(1), -1).ToArray<object>();
                return 0;
            }
            catch (SqliteException ex)
            {
                pStError = ex.Message;
                return 1;
            }
        }

        public object AS_GetProviderNames()
        {
            Verificar();
            return string.Join(",", Consultar("select name from sqlite_master where type = 'table' order by name", new object[0], -1));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Verificar();
            return string.Join(",", Consultar("select name from pragma_table_info(?)", new object[] { ProviderName }, -1));
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Verificar();
            List<string> filas = Consultar(CommandText == "" ? "select * from " + ProviderName : CommandText, Params, Count);
            RecsOut = filas.Count;
            return string.Join("\n", filas);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Verificar();
            Params = Ejecutar(CommandText, Params as object[] ?? new object[] { Params });
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Verificar();
            List<string> errores = new List<string>();
            foreach (string sentencia in Convert.ToString(Delta).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                try
                {
                    Ejecutar(sentencia, new object[0]);
                }
                catch (SqliteException ex)
                {
                    errores.Add(ex.Message);
                }
            }
            ErrorCount = errores.Count;
            return errores.Count == 0 ? null : string.Join("\n", errores);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Verificar();
            return string.Join(",", Data);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Verificar();
            return Row;
        }
    }
}
