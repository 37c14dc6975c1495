// Stand-in for the KNmPlCavWCF application server, which can't be had: it answers each call of IAppServerService
// from what it was sent and from its session (login, company, rows by provider). Run it under Mono:
//     mono stubs/KNmPlCavWCF/bin/Debug/net48/KNmPlCavWCF.exe PORT
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using AppServerBridge.ServiceReference;

namespace KNmPlCavWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KNmPlCavWCF : IAppServerService
    {
        #region variables de sesion
        private string usuario = null;
        private string empresa = "";
        private Dictionary<string, List<object>> filas = new Dictionary<string, List<object>>();
        private Dictionary<string, object> parametros = new Dictionary<string, object>();
        #endregion

        private void VerificaSesion()
        {
            if (usuario == null)
            {
                throw new FaultException("sesión no iniciada");
            }
        }

        private List<object> Filas(string ProviderName)
        {
            VerificaSesion();
            if (!filas.ContainsKey(ProviderName))
            {
                filas[ProviderName] = new List<object>();
            }
            return filas[ProviderName];
        }

        #region Metodos de IAppServer

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Filas(ProviderName).Add(Delta);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            List<object> registros = Filas(ProviderName);
            object[] result = registros.Take(Count >= 0 ? Count : registros.Count).ToArray();
            RecsOut = result.Length;
            return result;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            VerificaSesion();
            return Data;
        }

        public object AS_GetProviderNames()
        {
            VerificaSesion();
            return string.Join(",", filas.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            VerificaSesion();
            return parametros.ContainsKey(ProviderName) ? parametros[ProviderName] : null;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            VerificaSesion();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            VerificaSesion();
            parametros[ProviderName] = Params;
        }

        #endregion

        #region Metodos de IAppServerClient

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = Convert.ToString(pDataIN[0]);
            if (user == "" || Convert.ToString(pDataIN[1]) == "")
            {
                pDataOUT = null;
                pStError = "usuario o clave vacíos";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { user, DateTime.Now };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            VerificaSesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            VerificaSesion();
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("código de programa vacío");
            }
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            VerificaSesion();
            pDataOUT = pArrPrograma.Select(programa => (object)(programa + ".exe " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            VerificaSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            VerificaSesion();
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            VerificaSesion();
            string sql = Convert.ToString(pDataIN[0]);
            if (sql == "")
            {
                pDataOUT = null;
                pStError = "sentencia SQL vacía";
                return 1;
            }
            pDataOUT = new object[] { empresa, sql };
            pStError = "";
            return 0;
        }

        #endregion
    }

    // Mono's dispatcher drops ServiceKnownType(typeof(object[])) on synchronous operations: pass it to the serializer.
    public class SerializadorConArreglos : DataContractSerializerOperationBehavior
    {
        public SerializadorConArreglos(OperationDescription operacion) : base(operacion)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, knownTypes.Concat(new[] { typeof(object[]) }).ToList());
        }
    }

    // Mono's net.tcp faults lack RelatesTo, so the .NET client never matches them: set it to the request's MessageId
    // (with a named fault code: Mono can't write FaultException's empty one).
    public class ManejadorFallas : IErrorHandler, IServiceBehavior
    {
        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            fault = Message.CreateMessage(version, MessageFault.CreateFault(new FaultCode("Sender"), error.Message), null);
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }

        public void AddBindingParameters(ServiceDescription description, ServiceHostBase host, System.Collections.ObjectModel.Collection<ServiceEndpoint> endpoints, BindingParameterCollection parameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription description, ServiceHostBase host)
        {
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
            {
                dispatcher.ErrorHandlers.Add(this);
            }
        }

        public void Validate(ServiceDescription description, ServiceHostBase host)
        {
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string direccion = "net.tcp://localhost:" + args[0] + "/KNmPlCavWCF";
            ServiceHost host = new ServiceHost(typeof(KNmPlCavWCF));
            ServiceEndpoint punto = host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), direccion);
            foreach (OperationDescription operacion in punto.Contract.Operations)
            {
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new SerializadorConArreglos(operacion));
            }
            host.Description.Behaviors.Add(new ManejadorFallas());
            host.Open();
            Console.WriteLine("KNmPlCavWCF escuchando en " + direccion);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
