// Stand-in: ocupa el lugar del servidor de aplicaciones Kactus (contrato IKNmTaskiWCF), que no se puede
// obtener aqui. Cada respuesta se calcula con lo que llega en la llamada y lo que la sesion envio antes.
using KNmTaskiBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace KNmTaskiWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKNmTaski : IKNmTaskiWCF
    {
        #region Miembros
        /// <summary>Una linea por llamada recibida (operacion y argumentos)</summary>
        public static readonly List<string> Lineas = new List<string>();
        static readonly Dictionary<string, List<string>> Registros = new Dictionary<string, List<string>>();
        string codigoObjeto;
        string baseDatos;

        static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]));
            Console.WriteLine("KNmTaskiWCF escuchando en " + host.Description.Endpoints[0].Address + " (Enter termina)");
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            host.Close();
        }

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorKNmTaski));
            host.AddServiceEndpoint(typeof(IKNmTaskiWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/KNmTaskiWCF");
            host.Open();
            return host;
        }

        static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            if (arreglo != null)
                return "{" + string.Join(", ", arreglo.Select(Texto)) + "}";
            return valor is string ? "\"" + valor + "\"" : valor == null ? "null" : valor.ToString();
        }

        void Llamada(string operacion, params object[] argumentos)
        {
            string linea = operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")";
            Console.WriteLine(linea);
            lock (Lineas)
                Lineas.Add(linea);
            if (operacion != "ProgramLogin" && codigoObjeto == null)
                throw new FaultException("Se requiere ProgramLogin antes de " + operacion);
        }
        #endregion

        #region IKNmTaskiWCF
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("ProgramLogin", new object[] { pDataIN });
            pDataOUT = new object[0];
            pStError = "";
            if (pDataIN == null || pDataIN.Length < 2 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
            {
                pStError = "Falta el codigo de objeto o el nombre de la base de datos";
                return 1;
            }
            codigoObjeto = pDataIN[0].ToString();
            baseDatos = pDataIN[1].ToString();
            pDataOUT = new object[] { codigoObjeto, baseDatos };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Llamada("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (Registros)
            {
                if (!Registros.ContainsKey(ProviderName))
                    Registros[ProviderName] = new List<string>();
                Registros[ProviderName].Add(Convert.ToString(Delta));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Llamada("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            List<string> registros;
            lock (Registros)
                registros = Registros.ContainsKey(ProviderName) ? Registros[ProviderName].Take(Count < 0 ? int.MaxValue : Count).ToList() : new List<string>();
            RecsOut = registros.Count;
            return string.Join("\n", registros);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Llamada("AS_DataRequest", ProviderName, Data);
            return Texto(Data);
        }

        public object AS_GetProviderNames()
        {
            Llamada("AS_GetProviderNames");
            lock (Registros)
                return string.Join(",", Registros.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Llamada("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Llamada("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Llamada("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Params = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Llamada("Generic", new object[] { pDataIN });
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Llamada("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Llamada("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Llamada("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Llamada("GenerarRMT", new object[] { pDataIN });
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Llamada("AsignaEmpresa", new object[] { pDataIN });
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Llamada("EjecutarSQL", new object[] { pDataIN });
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public int EnviaMail(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Llamada("EnviaMail", new object[] { pDataIn });
            pDataOut = pDataIn;
            pStError = "";
            return pDataIn.Length;
        }
        #endregion
    }
}
