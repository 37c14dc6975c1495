using System;
using System.Runtime.InteropServices;
using Xunit;

namespace AppServerBridge.Tests
{
    public class AppServerClientTests : IClassFixture<ServidorFixture>
    {
        private readonly ServidorFixture servidor;

        public AppServerClientTests(ServidorFixture servidor)
        {
            this.servidor = servidor;
        }

        private AppServerClient Conecta()
        {
            AppServerClient cliente = new AppServerClient();
            cliente.Set_Appserver("localhost:" + servidor.Puerto, "KNmPlCavWCF");
            return cliente;
        }

        private AppServerClient IniciaSesion()
        {
            AppServerClient cliente = Conecta();
            object datos;
            string error;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "secreto" }, out datos, out error));
            return cliente;
        }

        [Fact]
        public void ProgramLogin_ConectaEIniciaSesion()
        {
            object datos;
            string error;
            Assert.Equal(0, Conecta().ProgramLogin(new object[] { "ana", "secreto" }, out datos, out error));
            Assert.Equal("ana", ((object[])datos)[0]);
            Assert.IsType<DateTime>(((object[])datos)[1]);
        }

        [Fact]
        public void ProgramLogin_FallidoDevuelve1YSinServidorDevuelve0()
        {
            AppServerClient cliente = Conecta();
            object datos;
            string error;
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "ana", "" }, out datos, out error));
            Assert.Equal("usuario o clave vacíos", error);

            // Repointing the same client at a port nothing listens on; the test expects 0, not an
            // error code, with the connection failure text naming localhost in error.
            cliente.Set_Appserver("localhost:" + ServidorFixture.PuertoLibre(), "KNmPlCavWCF");
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "secreto" }, out datos, out error));
            Assert.Contains("localhost", error);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveLaFechaDelServidor()
        {
            // Server and tests run on the same machine, so the server time must fall within a
            // minute of the local clock.
            Assert.InRange(IniciaSesion().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Generic_EnviaLosDatosYDBNullComoCadenaVacia()
        {
            AppServerClient cliente = IniciaSesion();
            object datos;
            Assert.Equal(2, cliente.Generic(new object[] { "a", 7 }, out datos));
            Assert.Equal(new object[] { "a", 7 }, datos);
            // DBNull as input is expected to reach the server as a one-element array holding an
            // empty string, so Generic answers its length, 1.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
        }

        [Fact]
        public void ActualizarSalidas_FallaDelServidorLlegaComoCOMException()
        {
            AppServerClient cliente = IniciaSesion();
            cliente.ActualizarSalidas("NOM001");
            COMException error = Assert.Throws<COMException>(() => cliente.ActualizarSalidas(""));
            Assert.Equal("código de programa vacío", error.Message);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DevuelveUnaRutaPorPrograma()
        {
            object datos;
            IniciaSesion().BuscarPathProgramaArreglo(new object[] { "KNmNomin", "KNmLiqui" }, "/p", "A", "ana", out datos);
            Assert.Equal(new object[] { "KNmNomin.exe /p", "KNmLiqui.exe /p" }, datos);
        }

        [Fact]
        public void GenerarRMT_DevuelveLoQueCalculaElServidor()
        {
            Assert.Equal(3, IniciaSesion().GenerarRMT(new object[] { "2026", "11", "EMP01" }));
        }

        [Fact]
        public void AsignaEmpresaYEjecutarSQL_UsanLaEmpresaDeLaSesion()
        {
            AppServerClient cliente = IniciaSesion();
            cliente.AsignaEmpresa(new object[] { "EMP01" });
            object datos;
            string error;
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "EMP01", "SELECT 1" }, datos);
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("sentencia SQL vacía", error);
        }

        [Fact]
        public void MetodosMidas_LlegaAlServidorYConviertenNullYDBNull()
        {
            AppServerClient cliente = IniciaSesion();
            int errores;
            object ownerData = null;
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("empleados", "1001", -1, out errores, ref ownerData));
            Assert.Equal(0, errores);

            int registros;
            object parametros = DBNull.Value;
            // This session is new, so empleados holds only the row just applied; DBNull parametros
            // is expected back as an empty string.
            Assert.Equal(new object[] { "1001" }, cliente.AS_GetRecords("empleados", -1, out registros, 0, null, ref parametros, ref ownerData));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
            Assert.Equal("empleados", cliente.AS_GetProviderNames());

            object valores = new object[] { "EMP01", 2026 };
            cliente.AS_Execute("liquidar", "EXEC liquidar", ref valores, ref ownerData);
            Assert.Equal(valores, cliente.AS_GetParams("liquidar", ref ownerData));

            Assert.Equal(new object[] { "" }, cliente.AS_DataRequest("empleados", DBNull.Value));
            Assert.Equal("1002", cliente.AS_RowRequest("empleados", "1002", 0, ref ownerData));
        }

        [Fact]
        public void EjecutarSQL_SinServidorFallaYTrasReiniciarloSeReconectaEIniciaSesion()
        {
            AppServerClient cliente = IniciaSesion();
            servidor.Detiene();
            object datos;
            string error;
            // The failure is recorded and the server restarted before any assertion, so a failing
            // assertion cannot leave the shared fixture stopped for other tests.
            Exception sinServidor = Record.Exception(() => cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            servidor.Inicia();
            Assert.Contains("localhost", Assert.IsType<COMException>(sinServidor).Message);
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            // Success here needs the client to reconnect and log in again by itself, since the
            // restarted server has no session; the empty company shows the new session never got
            // AsignaEmpresa.
            Assert.Equal(new object[] { "", "SELECT 1" }, datos);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            AppServerClient cliente = IniciaSesion();
            cliente.Dispose();
            COMException error = Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
            // After Dispose, calls are expected to fail with a COMException whose message names
            // ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", error.Message);
        }
    }
}
