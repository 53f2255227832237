using System;
using System.Runtime.InteropServices;

namespace KNmTaskiBD
{
    /// <summary>
    /// Fixed COM identifier for this interface; clients bound to it rely on it, so it must not
    /// change.
    /// </summary>
    [Guid("D176455C-2ABC-48B2-AE19-4CF3B7288E3D"),
     ComVisible(true)]
    public interface IAppServerBridge
    {
        /// <summary>
        /// Must be called before any other member, because it creates the service channel and keeps
        /// the URL and port for later reconnects.
        /// </summary>
        void Set_Appserver(string pStUrl, string pStPuerto);
        /// <summary>
        /// Proceso para Conectar Framework y SQL
        /// </summary>
        /// <param name="p_data_in">Codigo de Objeto, Nombre Base Datos, ApplinkURL_OBJ, ApplinkPort_OBJ, Puerto_OBJ, String Host_OBJ, Protocolo_OBJ</param>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Proceso Genérico para Framework
        /// </summary>
        /// <param name="pDataIN">command, codProg, nomMetodo, parametros</param>
        /// <param name="pDataOUT">Valor búsquedas</param>
        int Generic(object pDataIN, out object pDataOUT);

        /// <summary>
        /// Trae la fecha del servidor con hora y minutos
        /// </summary>
        DateTime BuscarFechaServidor();

        /// <summary>
        /// Actualiza el estado de salidas
        /// </summary>
        void ActualizarSalidas(string pStCodProg);
        /// <summary>
        /// Object parameters cross COM as variants and must hold object arrays wherever the service
        /// expects arrays.
        /// </summary>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int EnviaMail(object pDataIn, out object pDataOut, out string pStError);
    }
}
