// The desktop client's part: loads AppServerClient, connects, logs in and makes a few calls.
// Usage: dotnet run --project examples/ClienteKactus -- SERVIDOR:PUERTO USUARIO CLAVE
using System;
using AppServerBridge;

namespace ClienteKactus
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            AppServerClient cliente = new AppServerClient();
            // args[0] is the server as host:puerto; fewer than three arguments throw
            // IndexOutOfRangeException.
            cliente.Set_Appserver(args[0], "KNmPlCavWCF");

            object datosLogin;
            string error;
            if (cliente.ProgramLogin(new object[] { args[1], args[2] }, out datosLogin, out error) != 0)
            {
                Console.WriteLine("Error de inicio de sesión: " + error);
                return 1;
            }
            Console.WriteLine("Sesión iniciada: " + string.Join(" | ", (object[])datosLogin));
            Console.WriteLine("Fecha del servidor: " + cliente.BuscarFechaServidor());

            cliente.AsignaEmpresa(new object[] { "EMP01" });
            object datosSQL;
            int resultado = cliente.EjecutarSQL(new object[] { "SELECT * FROM empleados" }, out datosSQL, out error);
            Console.WriteLine("EjecutarSQL: " + resultado + " " + string.Join(" | ", (object[])datosSQL));

            int errores;
            object ownerData = null;
            cliente.AS_ApplyUpdates("empleados", "1001;Pérez", -1, out errores, ref ownerData);
            Console.WriteLine("AS_ApplyUpdates: " + errores + " errores");

            int registros;
            object parametros = DBNull.Value;
            // Count -1 asks for every row of the provider; the tests expect DBNull parametros to
            // come back as an empty string.
            object filas = cliente.AS_GetRecords("empleados", -1, out registros, 0, null, ref parametros, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + registros + " registros: " + string.Join(" | ", (object[])filas));

            cliente.Dispose();
            return 0;
        }
    }
}
