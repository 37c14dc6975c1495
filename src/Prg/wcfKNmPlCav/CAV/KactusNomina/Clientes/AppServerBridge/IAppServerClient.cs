/*
 * Declares the COM-visible contract through which COM clients reach a remote application server.
 * Set_Appserver selects the server and service, and ProgramLogin signs in. The other members pass
 * loosely typed object values, usually object arrays, to named server operations.
 */
using System;
using System.Runtime.InteropServices;
   
using Midas  ;

namespace AppServerBridge
{
    [ComVisible(true)]

    [GuidAttribute("3B68569D-B0B4-4D7D-BFDB-AC5FA2621076")]
    public interface IAppServerClient
    {
            /// <summary>
            /// Must be called first, because the implementing class builds its connection to the
            /// service here.
            /// </summary>
            void Set_Appserver(string servidor, string servicio);
 
            #region Metodos de IAppServerClient



            int ProgramLogin(
                                object  p_data_in   
                              , out object p_data_out
                              , out string  p_txtError 
                           );
            int Generic(
                            object pDataIN 
                          ,out object pDataOUT
                       );

            DateTime BuscarFechaServidor();
            void ActualizarSalidas(string pStCodProg);
            void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
            int GenerarRMT(object pDataIN);
            void AsignaEmpresa(object pDataIN);
            int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);

        #endregion


    }
}
