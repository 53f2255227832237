/*
 * Exposes a COM-visible object that passes each call from a COM client, both the IAppServer
 * provider calls and the framework operations, to a WCF session service through the channel held
 * in com. Set_Appserver must run first, because it creates that channel and keeps the URL and
 * port. ProgramLogin then logs in and keeps its input, so InicializaServer can later rebuild the
 * channel and repeat the login. Most methods turn WCF faults, communication errors and timeouts
 * into COMException, and several reconnect once and repeat the call after a
 * CommunicationException. COM variants arrive as object and are cast or wrapped into the object[]
 * the contract expects, and Dispose closes or aborts the channel.
 */
using KactusDiscovery;
using KNmTaskiBD.ServiceReference;
using Midas;
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KNmTaskiBD
{
    /// <summary>
    /// AutoDual exposes the class's own members to COM clients through both early and late binding,
    /// and the ProgId is the name a COM client uses to create the object.
    /// </summary>
    [ComVisible(true),
     Guid("D71222C2-B7F9-4B07-84EB-9AA49EF79E6B"),
     ClassInterface(ClassInterfaceType.AutoDual), 
     ProgId("KNmTaskiBD.KNmTaski")]
    public class KNmTaski : IAppServerBridge, IAppServer, IDisposable
    {
        /// <summary>
        /// Text appended to an exception's type name when a timeout or communication error is
        /// reported to the COM client, for example "System.TimeoutException" followed by this
        /// sentence.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region Constructor
        /// <summary>
        /// COM activation needs a public parameterless constructor; the object has no channel until
        /// Set_Appserver is called.
        /// </summary>
        public KNmTaski()
        {
        }
        /// <summary>
        /// Reconnects by building a new channel from the saved URL and port and then replaying the
        /// saved login input; it needs earlier calls to Set_Appserver and ProgramLogin to have
        /// filled those fields.
        /// </summary>
        private void InicializaServer()
        {
            // A new channel is needed because the contract requires a session, so the login must
            // be repeated on the fresh channel.
            Set_Appserver(g_url, g_puerto);
            // ProgramLogin returns 1 for its own communication and timeout failures, so a
            // reconnect whose login fails raises the login error text instead of going on with the
            // retry.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        #endregion

        #region Miembros
        /// <summary>
        /// The WCF channel that every call goes through; it is replaced on each Set_Appserver and
        /// therefore on each reconnect.
        /// </summary>
        IKNmTaskiWCF com;
        /// <summary>
        /// Login input saved by ProgramLogin so that InicializaServer can replay it; g_data_out and
        /// g_Txterror only receive that replay's outputs.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;
        string g_url;
        string g_puerto;

        /// <summary>
        /// Saves the endpoint values before opening the channel, so a later reconnect uses the same
        /// address.
        /// </summary>
        public void Set_Appserver(string pStUrl, string pStPuerto)
        {
            g_url = pStUrl;
            g_puerto = pStPuerto;
            com = new ServiceWrapper<IKNmTaskiWCF>(pStUrl, pStPuerto).Channel;
        }
        #endregion

        #region IAppServer Members

        /// <summary>
        /// FaultException is caught before CommunicationException because it derives from it, and
        /// C# rejects a base-type catch placed ahead of a derived one.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object objRetorno;
            try
            {
                objRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is sent back as DBNull so the COM caller receives a null variant
                // rather than an empty one.
                if (objRetorno == null) objRetorno = DBNull.Value;
                return objRetorno;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Retries only once; an exception thrown by the reconnect or the repeated call is
                // not handled by the sibling catch blocks and leaves the method unchanged.
                InicializaServer();
                objRetorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objRetorno == null) objRetorno = DBNull.Value;
                return objRetorno;
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }

            catch (Exception x)
            {
                throw new COMException(x.GetType().FullName + x.Message);
            }
        }


        /// <summary>
        /// Unlike the other provider calls, this one reconnects and retries on a timeout as well as
        /// on a communication error.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The service contract takes a string here, so a missing command text is sent as an
            // empty string.
            if (CommandText == null)
                CommandText = "";

            // A COM null becomes "" and is then wrapped below, so the service receives {""}.
            if (Params is DBNull)
                Params = "";

            object[] _params;
            // The contract wants object[], so a scalar is wrapped: Params = 5 is sent as {5},
            // while an array is passed through as it is.
            if (Params is object[])
                _params = (object[])Params;
            else
            {
                _params = new object[1];
                _params[0] = Params;
            }

            object result;
            try
            {
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _params, ref OwnerData);
                // The caller always gets "" back in Params; any values the service writes into
                // _params are not copied back to it.
                Params = "";
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _params, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or object[]; the cast runs outside the try, so any other value
        /// raises InvalidCastException directly instead of COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] _data;
            if (!(Data is DBNull))
                _data = (object[])Data;
            else
            {
                // A COM null is sent as the one-element array {""}.
                _data = new object[1];
                _data[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, _data);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, _data);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Takes no input, so a retry after reconnecting only repeats the call.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference, so on a retry the caller sees what the second call
        /// wrote.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row is passed through without conversion, unlike Data in AS_DataRequest.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// This provider call never reconnects; a communication error is reported only by its
        /// message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region Metodos Publicos
        /// <summary>
        /// Reports communication and timeout errors through its return value and p_txtError instead
        /// of throwing, which is the contract InicializaServer depends on; it never reconnects, so
        /// a failed login cannot start another login.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                //Inicia llamado del WCF (C# . NET)
                g_data_in = p_data_in;
                // The input is saved above before this cast, so InicializaServer replays exactly
                // what the client sent.
                object[] _data = (object[])p_data_in;
                object[] data_out;

                int _result = com.ProgramLogin(_data, out data_out, out p_txtError);

                p_data_out = data_out;

                return _result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // On failure the caller gets 0 in p_data_out, the exception text in p_txtError,
                // and a return of 1.
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as {""}; any other input must be object[].
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] _data;
            if (pDataIN is DBNull)
            {
                _data = new object[1];
                _data[0] = "";
            }
            else
                _data = (object[])pDataIN;

            try
            {
                object[] _dataOUT;
                int result = com.Generic(_data, out _dataOUT);
                pDataOUT = _dataOUT;
                return result;
            }
            catch (FaultException e) 
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e) 
            {
                // Communication errors do not trigger a reconnect here; the caller receives the
                // type name followed by the inactivity message.
                throw new COMException(e.GetType().FullName + this.Message);
            }
            catch (TimeoutException e) 
            {
                throw new COMException(e.GetType().FullName + this.Message); 
            }
            catch (Exception e) 
            {
                throw new COMException(e.GetType().FullName + e.Message); 
            }
        }

        /// <summary>
        /// From here on, errors are reported as the exception type name, two spaces, and then
        /// either the inactivity message or the exception's own message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Sends the code to the service and returns nothing; errors are reported the same way as
        /// in BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]; the cast is inside the try, so a wrong type becomes a
        /// COMException carrying the InvalidCastException name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] _arrProg = (object[])pArrPrograma;
                object[] _dataOUT;
                com.BuscarPathProgramaArreglo(_arrProg, pStParams, pStTipUsua, pStCodUsua, out _dataOUT);
                // The output is assigned only on success, because every failure path throws.
                pDataOUT = _dataOUT;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result without interpreting it.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] _data = (object[])pDataIN;
                return com.GenerarRMT(_data);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The input is cast to object[] and passed on as it is, with no DBNull handling.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] _data = (object[])pDataIN;
                com.AsignaEmpresa(_data);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// The only framework method besides the provider calls that reconnects and repeats the
        /// call after a CommunicationException.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] _data = (object[])pDataIN;
                object[] _dataOUT;
                int result = com.EjecutarSQL(_data, out _dataOUT, out pStError);
                pDataOUT = _dataOUT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The cast is repeated here because _data from the try block is out of scope in
                // the catch.
                object[] _data = (object[])pDataIN;
                object[] _dataOUT;
                int result = com.EjecutarSQL(_data, out _dataOUT, out pStError);
                pDataOUT = _dataOUT;
                return result;
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Has no reconnect; communication errors and timeouts are both reported with the
        /// inactivity message.
        /// </summary>
        public int EnviaMail(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] _data = (object[])pDataIn;
                object[] _dataOUT;
                int result = com.EnviaMail(_data, out _dataOUT, out pStError);
                pDataOut = _dataOUT;
                return result;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + this.Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Does nothing if Set_Appserver was never called, because com is still null.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel has to be aborted, since Close on a faulted channel
                // throws; a channel in any other state is closed normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion
    }
}
