// Stand-in for the company's WCF application server: each answer comes from the call's input and
// from what the same session sent before. It accepts every login, keeps no database and prints
// one line for each call it gets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmPcicoBD.ServiceReference;

namespace KNmPcicoServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmPcicoService : IKNmPcicoWCF
    {
        object[] login;
        object company;
        int statements;
        /// <summary>The Delta last applied to each provider in this session.</summary>
        readonly Dictionary<string, object> providerData = new Dictionary<string, object>();

        /// <summary>Shows a value as it was received: strings quoted, arrays in braces.</summary>
        static string Show(object value)
        {
            if (value == null) return "null";
            if (value is string) return "\"" + value + "\"";
            if (value is object[]) return "{" + string.Join(", ", ((object[])value).Select(Show)) + "}";
            return value.ToString();
        }

        static void Print(string operation, params object[] values)
        {
            Console.WriteLine(operation + " " + string.Join(", ", values.Select(Show)));
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Print("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            providerData[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Print("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object data;
            RecsOut = providerData.TryGetValue(ProviderName, out data) ? 1 : 0;
            return data;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Print("AS_DataRequest", ProviderName, Data);
            return ProviderName + " " + Show(Data);
        }

        public object AS_GetProviderNames()
        {
            Print("AS_GetProviderNames");
            return string.Join(",", providerData.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Print("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Print("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            OwnerData = RequestType;
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Print("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            OwnerData = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Print("ProgramLogin", new object[] { pDataIN });
            login = pDataIN;
            pDataOUT = pDataIN;
            pStError = "";
            return -1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Print("Generic", new object[] { pDataIN });
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Print("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Print("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Print("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = new object[] { pArrPrograma[0] + ".exe " + pStParams, pStTipUsua, pStCodUsua };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Print("GenerarRMT", new object[] { pDataIN });
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Print("AsignaEmpresa", new object[] { pDataIN });
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Print("EjecutarSQL", new object[] { pDataIN });
            pDataOUT = new object[] { pDataIN[0], login == null ? null : login[0], company };
            pStError = "";
            return ++statements;
        }
    }
}
