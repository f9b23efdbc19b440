// The library's example: what a COM client does, with `new KNmPcico()` in place of its ProgId.
// Arguments: the server's net.tcp address and the binding's security mode.
using System;
using KNmPcicoBD;

namespace Example
{
    class Program
    {
        static void Main(string[] args)
        {
            // Set_Appserver comes before any other call and ProgramLogin comes next, the same
            // order the tests use. With fewer than two arguments, args[1] throws
            // IndexOutOfRangeException.
            KNmPcico pcico = new KNmPcico();
            pcico.Set_Appserver(args[0], args[1]);

            // dataOut is reused as the out value of several calls. ownerData and parameters are
            // passed by ref, so a later call is sent whatever an earlier one left there:
            // AS_Execute gets the ownerData that AS_RowRequest put back.
            object dataOut, ownerData = "owner", parameters = 5;
            string error;
            int count;
            // Prints the login's return value, its out data and the error text on one line.
            Console.WriteLine("ProgramLogin: " + pcico.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out error) + " " + Show(dataOut) + " " + error);
            pcico.AsignaEmpresa(new object[] { "01" });
            Console.WriteLine("AsignaEmpresa: done");
            Console.WriteLine("Generic: " + pcico.Generic(new object[] { "funcion", 1 }, out dataOut) + " " + Show(dataOut));
            Console.WriteLine("BuscarFechaServidor: " + pcico.BuscarFechaServidor());
            pcico.ActualizarSalidas("PROG01");
            Console.WriteLine("ActualizarSalidas: done");
            pcico.BuscarPathProgramaArreglo(new object[] { "ventas", "icono" }, "-p", "A", "usuario", out dataOut);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Show(dataOut));
            Console.WriteLine("GenerarRMT: " + pcico.GenerarRMT(new object[] { "RMT", 10 }));
            Console.WriteLine("EjecutarSQL: " + pcico.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error) + " " + Show(dataOut) + " " + error);

            // count is an out value, so it is rewritten by each AS_ call that takes it.
            Console.WriteLine("AS_ApplyUpdates: " + Show(pcico.AS_ApplyUpdates("clientes", "delta", 0, out count, ref ownerData)) + " errors " + count);
            Console.WriteLine("AS_GetRecords: " + Show(pcico.AS_GetRecords("clientes", -1, out count, 0, "select", ref parameters, ref ownerData)) + " records " + count);
            Console.WriteLine("AS_DataRequest: " + Show(pcico.AS_DataRequest("clientes", new object[] { "dato" })));
            Console.WriteLine("AS_GetProviderNames: " + Show(pcico.AS_GetProviderNames()));
            Console.WriteLine("AS_GetParams: " + Show(pcico.AS_GetParams("clientes", ref ownerData)));
            Console.WriteLine("AS_RowRequest: " + Show(pcico.AS_RowRequest("clientes", "fila", 1, ref ownerData)) + " owner " + Show(ownerData));
            pcico.AS_Execute("clientes", "update", ref parameters, ref ownerData);
            Console.WriteLine("AS_Execute: owner " + Show(ownerData));
            // Dispose closes the client after its last call.
            pcico.Dispose();
        }

        static string Show(object value)
        {
            // Recurses into nested arrays, so { "a", { 1, 2 } } prints as {a, {1, 2}}. Strings are
            // not quoted, and Convert.ToString turns null into an empty string.
            return value is object[] ? "{" + string.Join(", ", Array.ConvertAll((object[])value, Show)) + "}" : Convert.ToString(value);
        }
    }
}
