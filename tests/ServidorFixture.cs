/*
 * Owns the server process for a test class: the constructor starts it, Dispose kills it, and
 * Detiene then Inicia let a test restart it on the same Puerto.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace AppServerBridge.Tests
{
    // Starts the stand-in KNmPlCavWCF server under mono on a free local port.
    public class ServidorFixture : IDisposable
    {
        #region variables
        /// <summary>
        /// Chosen once per fixture, so a restart listens where existing clients already point.
        /// </summary>
        public readonly int Puerto = PuertoLibre();
        private Process proceso;
        #endregion

        public ServidorFixture()
        {
            Inicia();
        }

        public static int PuertoLibre()
        {
            TcpListener escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        public void Inicia()
        {
            string exe = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/KNmPlCavWCF/bin/Debug/net48/KNmPlCavWCF.exe");
            proceso = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Puerto) { RedirectStandardOutput = true });
            // Blocks until the server prints its listening line after opening the host; null means
            // the process ended first.
            if (proceso.StandardOutput.ReadLine() == null)
            {
                throw new InvalidOperationException("el servidor KNmPlCavWCF no inició");
            }
        }

        public void Detiene()
        {
            proceso.Kill();
            // Waiting for exit frees the port before a following Inicia.
            proceso.WaitForExit();
        }

        public void Dispose()
        {
            Detiene();
        }
    }
}
