/*
 * Runs KNmPcico end to end against KNmPcicoService, hosted inside the test process, and checks
 * both the answers and what the service printed. xUnit makes a new instance for each test, so the
 * constructor picks a free loopback port, opens a host there and logs in, and Dispose tears both
 * down. DropSession aborts the host and reopens it at the same address. The client's session is
 * then gone while the server can still be reached, which separates the calls that get answered on
 * a new session from those that end in a COMException. The static constructor gathers the
 * service's output for every test into one log.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmPcicoBD;
using KNmPcicoServer;
using Xunit;

namespace KNmPcicoBD.Tests
{
    /// <summary>
    /// Drives KNmPcico as its caller does, against the stand-in service hosted in-process on a
    /// loopback port of its own: Set_Appserver, ProgramLogin, then the job.
    /// </summary>
    public class KNmPcicoTests : IDisposable
    {
        /// <summary>
        /// Text that a dropped session's COMException message must contain. It is checked with
        /// Contains, so the message may hold more.
        /// </summary>
        const string Inactivity = "El tiempo de inactividad ha sido superado";
        /// <summary>What the stand-in prints for each call it gets.</summary>
        static readonly StringWriter serverLog = new StringWriter();
        /// <summary>
        /// Console is redirected once for the whole process, before any test runs, so
        /// KNmPcicoService's Print lines land in serverLog. Synchronized is used because service
        /// calls print from WCF threads. The log is shared and never cleared, so checks use
        /// Contains or DoesNotContain on the full history, and values meant to be absent ("insert
        /// 1", "pedidos") are sent by no other test.
        /// </summary>
        static KNmPcicoTests() { Console.SetOut(TextWriter.Synchronized(serverLog)); }

        readonly string address;
        ServiceHost host;
        readonly KNmPcico pcico = new KNmPcico();
        object dataOut;
        string error;

        public KNmPcicoTests()
        {
            // Port 0 lets the system choose a free loopback port. The listener is stopped so that
            // the ServiceHost can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            address = "net.tcp://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/KNmPcico";
            listener.Stop();
            // This is KNmPcicoServer.Program.Open: PerSession instances over NetTcpBinding with
            // SecurityMode.None, which matches the "None" that Login passes.
            host = Program.Open(address);
            Login();
        }

        /// <summary>
        /// A new channel, used at once: under Mono a channel opens when it is made, and one that
        /// is dropped before its first call waits out the binding's timeout.
        /// </summary>
        void Login()
        {
            pcico.Set_Appserver(address, "None");
            // KNmPcicoService.ProgramLogin returns -1 for any input.
            Assert.Equal(-1, pcico.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out error));
        }

        /// <summary>The server drops every session and comes back at the same address.</summary>
        void DropSession()
        {
            // Abort ends the host and all of its sessions without a graceful close. The new host
            // creates a fresh KNmPcicoService for each session, so the stored login, company,
            // statement count and provider data are all lost.
            host.Abort();
            host = Program.Open(address);
        }

        public void Dispose()
        {
            pcico.Dispose();
            // Aborting the host also covers tests that already aborted it.
            host.Abort();
        }

        [Fact]
        public void ProgramLogin_GivesServerAnswer_AndRejectsNonArray()
        {
            // dataOut and error still hold what the constructor's Login received; the service
            // echoes pDataIN and sends an empty error.
            Assert.Equal(new object[] { "usuario", "clave" }, dataOut);
            Assert.Equal("", error);
            // A string passed where an object[] is expected must raise COMException.
            Assert.Throws<COMException>(() => pcico.ProgramLogin("usuario", out dataOut, out error));
        }

        [Fact]
        public void Generic_SendsDBNullAsEmptyString()
        {
            // The service returns pDataIN.Length and echoes the array, so 1 and {""} show that
            // DBNull reached it as a one-element array holding "".
            Assert.Equal(1, pcico.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            Assert.Equal(2, pcico.Generic(new object[] { "funcion", 7 }, out dataOut));
            Assert.Equal(new object[] { "funcion", 7 }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_And_ActualizarSalidas_ReachServer()
        {
            // Client and server share the machine's clock, so the two times differ by less than a
            // minute.
            Assert.True(Math.Abs((pcico.BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
            pcico.ActualizarSalidas("PROG01");
            // ActualizarSalidas returns nothing, so its arrival is read from the log, where Show
            // quotes strings.
            Assert.Contains("ActualizarSalidas \"PROG01\"", serverLog.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_And_GenerarRMT_AreAnswered()
        {
            pcico.BuscarPathProgramaArreglo(new object[] { "ventas", "icono" }, "-p", "A", "usuario", out dataOut);
            // The service builds pArrPrograma[0] + ".exe " + pStParams, giving "ventas.exe -p",
            // followed by the user type and user code.
            Assert.Equal(new object[] { "ventas.exe -p", "A", "usuario" }, dataOut);
            Assert.Equal(2, pcico.GenerarRMT(new object[] { "RMT", 10 }));
        }

        [Fact]
        public void EjecutarSQL_RunsWithTheSessionLoginAndCompany()
        {
            pcico.AsignaEmpresa(new object[] { "01" });
            // The statement counter starts at 0 for each session, so the first EjecutarSQL returns
            // 1. dataOut carries the statement, login[0] from Login ("usuario") and the company
            // "01".
            Assert.Equal(1, pcico.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1", "usuario", "01" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void AS_GetRecords_SendsParamsAsArray_AndClearsThem()
        {
            int recsOut;
            object parameters = 5, ownerData = "owner";
            pcico.AS_GetRecords("clientes", -1, out recsOut, 0, "select", ref parameters, ref ownerData);
            // The scalar 5 was logged as {5} and parameters comes back as "". On the second call,
            // DBNull and a null CommandText arrive as {""} and "".
            Assert.Contains("AS_GetRecords \"clientes\", -1, 0, \"select\", {5}, \"owner\"", serverLog.ToString());
            Assert.Equal("", parameters);
            parameters = DBNull.Value;
            pcico.AS_GetRecords("clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData);
            Assert.Contains("AS_GetRecords \"clientes\", -1, 0, \"\", {\"\"}, \"owner\"", serverLog.ToString());
        }

        [Fact]
        public void AS_ApplyUpdates_IsWhatGetRecordsGives()
        {
            int count;
            object parameters = DBNull.Value, ownerData = "owner";
            // The service returns null, and the client is expected to hand back DBNull.Value. A
            // later AS_GetRecords on the same provider returns the stored Delta with RecsOut 1.
            Assert.Equal(DBNull.Value, pcico.AS_ApplyUpdates("clientes", "delta", 0, out count, ref ownerData));
            Assert.Equal(0, count);
            Assert.Equal("delta", pcico.AS_GetRecords("clientes", -1, out count, 0, "", ref parameters, ref ownerData));
            Assert.Equal(1, count);
        }

        [Fact]
        public void OtherAppServerCalls_AreAnswered()
        {
            object parameters = "", ownerData = "owner";
            // The reply is ProviderName + " " + Show(Data), so the quotes show the array arrived
            // holding strings.
            Assert.Equal("clientes {\"dato\"}", pcico.AS_DataRequest("clientes", new object[] { "dato" }));
            Assert.Equal("clientes {\"\"}", pcico.AS_DataRequest("clientes", DBNull.Value));
            // No AS_ApplyUpdates was sent in this session, so providerData has no keys and joining
            // them gives "".
            Assert.Equal("", pcico.AS_GetProviderNames());
            Assert.Equal("clientes", pcico.AS_GetParams("clientes", ref ownerData));
            // RowRequest sets OwnerData to RequestType (3) and Execute sets it to CommandText;
            // both values come back through ref.
            Assert.Equal("fila", pcico.AS_RowRequest("clientes", "fila", 3, ref ownerData));
            Assert.Equal(3, ownerData);
            pcico.AS_Execute("clientes", "update", ref parameters, ref ownerData);
            Assert.Equal("update", ownerData);
        }

        [Fact]
        public void DroppedSession_GetRecordsReconnectsAndReplaysLogin()
        {
            int count;
            object parameters = DBNull.Value, ownerData = "owner";
            pcico.AsignaEmpresa(new object[] { "01" });
            pcico.AS_ApplyUpdates("clientes", "delta", 0, out count, ref ownerData);
            DropSession();
            // The call succeeds on a new session: null and 0 because that session holds no Delta.
            // EjecutarSQL returning 1 with "usuario" shows the login was sent again, while the
            // null company shows AsignaEmpresa was not.
            Assert.Null(pcico.AS_GetRecords("clientes", -1, out count, 0, "", ref parameters, ref ownerData));
            Assert.Equal(0, count);
            Assert.Equal(1, pcico.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "select 1", "usuario", null }, dataOut);
        }

        /// <summary>
        /// Under Mono a dropped session reaches the client as a TimeoutException, and a timeout
        /// may come after the server did the work: the statement and the Delta are not sent again.
        /// </summary>
        [Fact]
        public void Timeout_EjecutarSQLAndApplyUpdatesAreNotReplayed()
        {
            int count;
            object ownerData = "owner";
            DropSession();
            Assert.Contains(Inactivity, Assert.Throws<COMException>(() => pcico.EjecutarSQL(new object[] { "insert 1" }, out dataOut, out error)).Message);
            Login();
            DropSession();
            Assert.Contains(Inactivity, Assert.Throws<COMException>(() => pcico.AS_ApplyUpdates("pedidos", "nuevo", 0, out count, ref ownerData)).Message);
            // Neither line is in the log, so neither call reached the reopened service.
            Assert.DoesNotContain("EjecutarSQL {\"insert 1\"}", serverLog.ToString());
            Assert.DoesNotContain("AS_ApplyUpdates \"pedidos\"", serverLog.ToString());
        }

        [Fact]
        public void DroppedSession_OtherCallsThrowWithoutReconnecting()
        {
            object parameters = "", ownerData = "owner";
            DropSession();
            // Generic and BuscarFechaServidor must fail with the inactivity text. AS_Execute is
            // only required to throw, and Login runs again between the cases.
            Assert.Contains(Inactivity, Assert.Throws<COMException>(() => pcico.Generic(DBNull.Value, out dataOut)).Message);
            Login();
            DropSession();
            Assert.Contains(Inactivity, Assert.Throws<COMException>(() => pcico.BuscarFechaServidor()).Message);
            Login();
            DropSession();
            Assert.Throws<COMException>(() => pcico.AS_Execute("clientes", "update", ref parameters, ref ownerData));
        }

        [Fact]
        public void ServerFault_ComesBackWithItsMessage_AndNoReconnect()
        {
            pcico.AsignaEmpresa(new object[] { "01" });
            // An empty array makes the service's pDataIN[0] throw. IncludeExceptionDetailInFaults
            // carries that message to the client, where it must become the COMException message.
            Assert.Equal("Index was outside the bounds of the array.", Assert.Throws<COMException>(() => pcico.EjecutarSQL(new object[0], out dataOut, out error)).Message);
            pcico.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error);
            // The company "01" is still set, so the session survived the fault.
            Assert.Equal(new object[] { "select 1", "usuario", "01" }, dataOut);
        }

        [Fact]
        public void ProgramLogin_ServerGone_ReturnsZeroWithError()
        {
            host.Abort();
            // The host is not reopened. The login is expected to report failure through its return
            // value (0), an int 0 in dataOut and a non-empty error, not by throwing.
            Assert.Equal(0, pcico.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out error));
            Assert.Equal(0, dataOut);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void Dispose_AfterDroppedSession_AndBeforeSetAppserver_DoesNotThrow()
        {
            DropSession();
            Assert.Throws<COMException>(() => pcico.Generic(DBNull.Value, out dataOut));
            // Disposing after a failed call and disposing a KNmPcico that never had Set_Appserver
            // must not throw; the fixture's Dispose then disposes pcico a second time.
            pcico.Dispose();
            new KNmPcico().Dispose();
        }
    }
}
