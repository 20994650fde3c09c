/*
 * Exposes a COM class that forwards each call to a WCF service proxy and turns WCF failures into
 * COMExceptions for COM clients. Callers first call Set_Appserver, which stores the server and
 * service names and builds the proxy, and then ProgramLogin, which saves its input. On a dropped
 * connection or timeout some methods call InicializaServer, which rebuilds the proxy and logs in
 * again from those saved values, then repeat the call once. Others report the inactivity message
 * instead, and Dispose closes or aborts the proxy.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPprorBD
{
    /// <summary>
    /// AutoDual makes COM generate a dual class interface over the public members, and the ProgId
    /// is the string COM clients use to create the object.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("9B047FB6-AFDB-42F2-A84F-D774E85FC9D6")]
    [ProgId("KNmPprorBD.KNmPpror")]
    public class KNmPpror : IKNmPpror, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Text sent to COM callers when a timeout or dropped connection is reported rather than
        /// retried; it is appended to the exception type name.
        /// </summary>
        string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Null until Set_Appserver runs. Every forwarding method calls it inside its try, so a
        /// call made before Set_Appserver ends as a COMException wrapping a NullReferenceException.
        /// </summary>
        ServiceReference.IKNmPprorWCF com;

        /// <summary>
        /// COM activation needs a public parameterless constructor; no proxy exists until
        /// Set_Appserver is called.
        /// </summary>
        public KNmPpror()
        {

        }

        /// <summary>
        /// g_data_in holds the last login input saved by ProgramLogin so InicializaServer can
        /// replay it; g_data_out and g_Txterror receive that replayed login's results.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Saved by Set_Appserver so InicializaServer can rebuild the proxy with the same server
        /// and service.
        /// </summary>
        string g_servidor;
        string g_servicio;

        /// <summary>
        /// Replaces the current proxy with a new one and repeats the last login. Set_Appserver and
        /// ProgramLogin must both have run before, since this reads only their saved values.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            // A login result of 1 is treated as failure and raised with the server's error text.
            // ProgramLogin returns 0 when the relogin itself hits a connection or timeout error,
            // so no exception is raised then and the caller goes on to retry on the new proxy.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }
        #region Midas.AppServer Members

        /// <summary>
        /// A null result from the service is returned as DBNull.Value, which COM interop marshals
        /// as a null variant.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object as_apply_update = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (as_apply_update == null)
                     return DBNull.Value;

                return as_apply_update;

            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // ahead of the CommunicationException one; otherwise a fault reported by the
                // server would trigger a reconnect and retry instead of surfacing its message.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnects and retries once. An exception from the retry is not caught by the
                // sibling catches, so it reaches the caller unwrapped.
                InicializaServer();
                var as_apply_update = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (as_apply_update == null)
                    return DBNull.Value;

                return as_apply_update;

            }
            catch (System.TimeoutException)
            {
                // Timeouts get the same reconnect and single retry here, unlike AS_DataRequest and
                // the other methods that report the inactivity message.
                InicializaServer();
                var as_apply_update = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (as_apply_update == null)
                    return DBNull.Value;

                return as_apply_update;
            }
            catch (Exception ex)
            {
                // The message is the full type name followed directly by the text, with no
                // separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes COM inputs before forwarding: the service takes a string and an object[] for
        /// Params.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";

            // Params always reaches the service as an array. DBNull becomes "", which is not an
            // array, so it ends up as [""]; a single value such as 5 becomes [5]; an object[]
            // passes through unchanged.
            if (Params is DBNull) Params = "";
            object[] param;
            if (Params is object[] && !(Params is DBNull))
                param = (object[])Params;
            else
            {
                param = new object[1];
                param[0] = Params;
            }

            try
            {
                var as_get_records = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);

                // The caller's Params is reset to "" on success, so anything the service wrote
                // back through param is not returned.
                Params = "";
                return as_get_records;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same reconnect and single retry as AS_ApplyUpdates, reusing the already
                // normalized param array.
                InicializaServer();
                var as_get_records = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);

                Params = "";
                return as_get_records;

            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                var as_get_records = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref param, ref OwnerData);

                Params = "";
                return as_get_records;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object[]. The cast runs before the try, so any other type
        /// throws an InvalidCastException that is not wrapped; DBNull is sent as [""].
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] param;

            if (!(Data is DBNull))
                param = (object[])Data;
            else
            {
                param = new object[1];
                param[0] = "";
            }

            try { return com.AS_DataRequest(ProviderName, param); }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Only a lost connection gets a reconnect and one retry; a timeout is reported
                // below as inactivity.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (System.TimeoutException ex)
            {
                // The message is the exception type name followed directly by the inactivity text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same error handling as AS_DataRequest: reconnect and retry once on a lost connection,
        /// inactivity message on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try { return com.AS_GetProviderNames(); }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
            }

            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Forwards OwnerData by reference, so the service's updated value reaches the COM caller;
        /// errors are handled as in AS_DataRequest.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try { return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row and RequestType pass through unchanged; errors are handled as in AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try { return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects or retries. A lost connection is reported with its own message, while a
        /// timeout carries the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try { com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData); }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion


        /// <summary>
        /// The names are saved before the proxy is built, so later reconnects through
        /// InicializaServer use the same endpoint. The proxy is the Channel of a new
        /// ServiceWrapper.
        /// </summary>
        public void Set_Appserver(string servidor, string servicio)
        {
            g_servidor = servidor;
            g_servicio = servicio;
            com = (new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmPprorWCF>(servidor, servicio)).Channel;
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast and the call, so the input stays available for
                // InicializaServer even if this login fails.
                g_data_in = p_data_in;

                // p_data_in must be an object[]. Any other type is caught by the catch-all and
                // reported as a COMException.
                object[] data_in = (object[])p_data_in;
                object[] data_out;

                // The returned code is passed to the caller as is; InicializaServer treats 1 as a
                // failed login.
                int programlogin = com.ProgramLogin(data_in, out data_out, out p_txtError);
                p_data_out = data_out;

                return programlogin;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Connection failures do not throw here: the method returns 0, sets p_data_out to
                // a boxed 0 and puts the error text in p_txtError, so callers must check
                // p_txtError as well as the result.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                // Timeouts are reported the same way as connection failures, returning 0 with the
                // text in p_txtError.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                // Unlike most other methods, this message carries only the exception text, without
                // its type name.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as [""]; any other input must be an object[], and the cast runs
        /// before the try, so a wrong type throws an unwrapped InvalidCastException.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] datain;
            if (!(pDataIN is DBNull))
                datain = (object[])pDataIN;
            else
            {
                datain = new object[1];
                datain[0] = "";
            }


            try
            {
                object[] data_out;

                int generic = com.Generic(datain, out data_out);
                pDataOUT = data_out;

                return generic;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No retry here: both a lost connection and a timeout are reported with the
                // inactivity message.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// No retry. Connection and timeout errors become the type name, two spaces, then the
        /// inactivity message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Same error mapping as BuscarFechaServidor, with no return value.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {

            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast runs inside the try, so a non-array pArrPrograma surfaces as a wrapped
                // InvalidCastException.
                object[] pArrProg = (object[])pArrPrograma;
                object[] data_out;
                com.BuscarPathProgramaArreglo(pArrProg, pStParams, pStTipUsua, pStCodUsua, out data_out);
                pDataOUT = data_out;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The input must be an object[]. The service's integer result is returned unchanged, and
        /// errors map as in BuscarFechaServidor.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] datain = (object[])pDataIN;

                return com.GenerarRMT(datain);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }

        }

        /// <summary>
        /// The input must be an object[]; errors map as in BuscarFechaServidor.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] datain = (object[])pDataIN;

                com.AsignaEmpresa(datain);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Does nothing if Set_Appserver never ran. A faulted channel cannot be closed gracefully,
        /// so it is aborted; any other state gets an orderly Close.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                {
                    ((System.ServiceModel.IClientChannel)com).Abort();

                }
                else
                {
                    ((System.ServiceModel.IClientChannel)com).Close();
                }
            }
        }

        /// <summary>
        /// Retries once after reconnecting on both a lost connection and a timeout, like
        /// AS_ApplyUpdates. The input must be an object[], and the cast is inside the try.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] datain = (object[])pDataIN;
                object[] data_out;

                int retorno = com.EjecutarSQL(datain, out data_out, out pStError);
                pDataOUT = data_out;

                return retorno;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Rebuilds the proxy and logs in again, then repeats the cast and the call. An
                // error in this retry reaches the caller unwrapped.
                InicializaServer();
                object[] datain = (object[])pDataIN;
                object[] data_out;

                int retorno = com.EjecutarSQL(datain, out data_out, out pStError);
                pDataOUT = data_out;

                return retorno;
            }
            catch (System.TimeoutException)
            {
                // A timeout follows the same reconnect and single retry path as a lost connection.
                InicializaServer();
                object[] datain = (object[])pDataIN;
                object[] data_out;

                int retorno = com.EjecutarSQL(datain, out data_out, out pStError);
                pDataOUT = data_out;

                return retorno;
            }
            catch (Exception e)
            {
                // Other errors are reported as the type name, two spaces, and the message.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
         }
    }
}
