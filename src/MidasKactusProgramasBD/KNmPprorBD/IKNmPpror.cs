/*
 * Declares the COM-visible interface, under a fixed GUID, that COM clients use to reach KNmPpror.
 * Set_Appserver must come first. Array arguments are typed Object so a COM variant can carry them,
 * and KNmPpror casts them to object[].
 */
using System;
using System.Runtime.InteropServices;

namespace KNmPprorBD
{
    [Guid("D7176F6A-B4F0-46ED-B024-125A39D31BB4")]
    [ComVisible(true)]
    public interface IKNmPpror
    {
        void Set_Appserver(string servidor, string servicio);
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }
}
