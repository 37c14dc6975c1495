/*
 * Exposes a remote WCF service to COM callers and forwards each call over the IAppServerService
 * channel held in com. Set_Appserver must run first: it builds that channel and saves the server
 * and service names that InicializaServer later reuses. ProgramLogin keeps its input in g_data_in
 * so that a reconnect can replay the login. Arguments arrive as plain objects and are cast or
 * wrapped into object[] before sending, with DBNull replaced by placeholders. Errors leave as
 * COMException, and on a lost connection some methods reconnect, log in again and retry once.
 */
using System;
using System.Resources;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using Midas;
using AppServerBridge.ServiceReference;

namespace AppServerBridge
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("70B82B67-9BE3-4DFB-9092-781DFC626715")]
    [ProgId("KNmPlCavBD.KNmPlCav")]

    public class AppServerClient : IAppServerClient, IAppServer, IDisposable
    {


        #region variables de conexion 
        /// <summary>
        /// Suffix for timeout and lost-connection errors, joined straight after the exception type
        /// name. In the AS_ methods and Generic it follows with no separator, e.g.
        /// "System.TimeoutException" then this text; from BuscarFechaServidor on, two spaces come
        /// between.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// WCF channel proxy used by every forwarding method. It stays null until Set_Appserver
        /// runs, and each reconnect through InicializaServer replaces it with a new channel.
        /// </summary>
        IAppServerService com = null;


        #endregion


        #region Metodos reemplazados IAppServer

        /// <summary>
        /// Forwards a delta to the service. A null reply becomes DBNull.Value, so the COM caller
        /// receives a database null instead of a null reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            // Catch order matters. FaultException derives from CommunicationException, so it must
            // be caught first, or service faults would trigger a reconnect instead of surfacing
            // their message. TimeoutException is not a CommunicationException and needs its own
            // clause.
            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return result == null ? DBNull.Value : result;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel, repeats the last login and retries once. An exception from
                // the retry is thrown inside this catch, so the later clauses do not wrap it and
                // it reaches the caller as it is.
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return result == null ? DBNull.Value : result;
            }
            catch (TimeoutException e)
            {
                // The channel is renewed for later calls, but this call still fails with the
                // timeout text.
                InicializaServer();

                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);

            }
            catch (Exception error)
            {
                // Any other error keeps its type name, e.g. a bad cast yields
                // "System.InvalidCastException" followed directly by its message.
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }


        }

        /// <summary>
        /// Normalises arguments before forwarding. A null CommandText and DBNull parameters both
        /// become empty strings, because the service contract takes Params as object[] and a single
        /// placeholder must then be wrapped.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null)
            {
                CommandText = "";
            }

            if (Params is DBNull)
            {
                Params = "";
            }

            object[] data;
            // A caller's array is passed on as it is, and any single value is wrapped. For
            // example, Params = 5 gives { 5 }, and DBNull gives { "" } after the step above.
            if (Params is object[] && !(Params is DBNull))
            {
                data = (object[])Params;
            }
            else
            {
                data = new object[1];
                data[0] = Params;
            }

            object result;
            try
            {
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref data, ref OwnerData);
                // Params is reset to an empty string after the call, so values the service hands
                // back through ref data do not reach the caller.
                Params = "";
                return result;

            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref data, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                // Unlike AS_ApplyUpdates, a timeout here reconnects and retries the read once.
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref data, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }

        }

        /// <summary>
        /// Data must be an object[] or DBNull, and DBNull is sent as { "" }. The cast runs before
        /// the try, so any other type raises an InvalidCastException that is not turned into a
        /// COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] dataEnviar;
            if (!(Data is DBNull))
            {
                dataEnviar = (object[])Data;
            }
            else
            {
                dataEnviar = new object[1];
                dataEnviar[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, dataEnviar);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }

            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, dataEnviar);
            }
            catch (TimeoutException e)
            {
                // A timeout here neither reconnects nor retries; the call fails with the Message
                // text.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }


        }

        /// <summary>
        /// Same error handling as AS_DataRequest, with no arguments to convert.
        /// </summary>
        public object AS_GetProviderNames()
        {

            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }

            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }


        }

        /// <summary>
        /// OwnerData goes by reference, so whatever the service returns in it reaches the caller.
        /// On a lost connection the call is repeated once after a reconnect.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }

        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A lost connection is reported with only its message, exactly like a
        /// service fault.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }



        }
        #endregion

        #region variables globales
        /// <summary>
        /// Last login input, replayed by InicializaServer. Only ProgramLogin sets it, so it is null
        /// until ProgramLogin has been called.
        /// </summary>
        object g_data_in = null;
        /// <summary>
        /// Receives the login output during reconnects. InicializaServer checks whether it holds a
        /// boxed int.
        /// </summary>
        object g_data_out = null;
        /// <summary>
        /// Error text from the reconnect login, used as the COMException message when that login
        /// fails.
        /// </summary>
        string g_Txterror = "";
        /// <summary>
        /// Connection settings saved by Set_Appserver so that InicializaServer can rebuild the
        /// channel.
        /// </summary>
        string g_servidor = "";
        string g_servicio = "";
        #endregion 

        /// <summary>
        /// Recreates the channel from the saved settings and replays the last login on it. A return
        /// value of 1 counts as failure. An int in g_data_out also counts as failure, since a reply
        /// from the service stores an object[] or null there. Either case throws a COMException
        /// carrying the login's error text, which stops the caller's retry.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            // ProgramLogin devuelve 0 con p_data_out = 0 cuando no hay comunicación con el servidor
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1 || g_data_out is int)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);

            }
        }

        /// <summary>
        /// Records the settings for later reconnects and opens a new channel through
        /// ServiceWrapper. If this has not run, com is null and the forwarding calls fail.
        /// </summary>
        public void Set_Appserver(string servidor, string servicio)
        {
            g_servidor = servidor;
            g_servicio = servicio;
            com = new ServiceWrapper<IAppServerService>(servidor, servicio).Channel;

        }
        #region Metodos de IAppServerClient

        /// <summary>
        /// The input is stored before the cast so that reconnects can replay it. An input that is
        /// not an object[] fails the cast and leaves as a COMException carrying only the message.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {


            try
            {
                g_data_in = p_data_in;
                object[] dataIn = (object[])p_data_in;
                object[] dataOut;

                int result = com.ProgramLogin(dataIn, out dataOut, out p_txtError);
                p_data_out = dataOut;
                return result;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }

            catch (CommunicationException e)
            {
                // Communication and timeout failures are reported through the return value and out
                // parameters instead of being thrown. Callers must therefore check the type of
                // p_data_out, not only the returned number.
                p_data_out = 0;
                p_txtError =e.Message;
                return 0;

            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception error)
            {

                throw new System.Runtime.InteropServices.COMException(error.Message);

            }
        }

        /// <summary>
        /// DBNull becomes { "" }, and any other value must be an object[]. That cast is outside the
        /// try, so a wrong type escapes as an InvalidCastException. No reconnect is attempted: lost
        /// connections and timeouts both fail with the Message text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] dataIn;
            if (pDataIN is DBNull)
            {
                dataIn = new object[1];
                dataIn[0] = "";
            }
            else
            {
                dataIn = (object[])pDataIN;
            }
            
            try
            {
                object[] dataOut;
                int result = com.Generic(dataIn, out dataOut);
                pDataOUT = dataOut;
                return result;

            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + error.Message);
            }
        }



        /// <summary>
        /// Lost connections and timeouts fail without reconnecting. Messages join the type name and
        /// text with two spaces, e.g. "System.TimeoutException" then two spaces and Message.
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
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);

            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);
            }
        }

        /// <summary>
        /// The cast sits inside the try, so a pArrPrograma that is not an object[] becomes a
        /// COMException naming InvalidCastException. The service's array reply is returned through
        /// pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] dataIn = (object[])pArrPrograma;
                object[] dataOut;
                com.BuscarPathProgramaArreglo(dataIn, pStParams, pStTipUsua, pStCodUsua, out dataOut);
                pDataOUT = dataOut;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }

            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged and does not reconnect on failure.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] dataIn = (object[])pDataIN;
                return com.GenerarRMT(dataIn);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }

            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] dataIn = (object[])pDataIN;
                com.AsignaEmpresa(dataIn);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }

            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception error)
            {
                throw new System.Runtime.InteropServices.COMException(error.GetType().FullName + "  " + error.Message);
            }
         
        }

        /// <summary>
        /// Lost connections are handled as in AS_ApplyUpdates: reconnect, replay the login and
        /// repeat the call once with the same input. A timeout renews the channel but still fails
        /// this call.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] dataIn = (object[])pDataIN;

                object[] dataOut;

                int result = com.EjecutarSQL(dataIn, out dataOut, out pStError);
                pDataOUT = dataOut;
                return result;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }

            catch (CommunicationException)
            {
                InicializaServer();
                // The cast is redone because the dataIn from the try block is out of scope in this
                // catch.
                object[] dataIn = (object[])pDataIN;

                object[] dataOut;

                int result = com.EjecutarSQL(dataIn, out dataOut, out pStError);
                pDataOUT = dataOut;
                return result;
            }
            catch (TimeoutException e)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception mens)
            {
                throw new System.Runtime.InteropServices.COMException(mens.GetType().FullName + "  " + mens.Message);
            }
        }



        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        #region IDisposable

        /// <summary>
        /// A faulted WCF channel must be aborted, because Close on it throws. A channel in any
        /// other state is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }

        }

        #endregion

    }
}
