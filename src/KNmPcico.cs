/*
 * Exposes a COM-callable client that forwards each call to a session-based WCF service through the
 * channel held in com. Set_Appserver must run first to build that channel; ProgramLogin then keeps
 * its input in g_data_in, so InicializaServer can later rebuild the channel and log in again with
 * the same values. The methods reshape COM variants such as DBNull or a single value into the
 * object[] arguments the service contract takes, and they turn WCF exceptions into COMException.
 * On a CommunicationException some of them reconnect once and repeat the call, and AS_GetRecords
 * also does this on a timeout; the rest only report the error.
 */
using System;
using System.Runtime.InteropServices;
using KNmPcicoBD.ServiceReference;
using System.ServiceModel;
using ValreviaDiscovery;

namespace KNmPcicoBD
{
    /// <summary>
    /// AutoDual exposes the class's own public members to COM through a dual interface, and the
    /// ProgId lets COM clients create it by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("F180B863-0A53-4D5A-9950-F1E858CDC38D")]
    [ProgId("KNmPcicoBD.KNmPcico")]
    public class KNmPcico : IKNmPcico, Midas.IAppServer , IDisposable
    {
        #region Variables

        /// <summary>
        /// Null until Set_Appserver runs. A call made before that dereferences null inside its try
        /// block, so the caller receives a COMException whose text begins with
        /// "System.NullReferenceException".
        /// </summary>
        KNmPcicoBD.ServiceReference.IKNmPcicoWCF com;
        /// <summary>
        /// Text used when a timeout or dropped session is reported instead of retried. It is
        /// appended straight after the exception type name, e.g. "System.TimeoutException" +
        /// InactivityMessage, with no separator in the AS_ methods and Generic and two spaces in
        /// the others.
        /// </summary>
        private string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last input passed to ProgramLogin; InicializaServer replays it when logging in again on
        /// a new channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// These two fields only receive the outputs of the login that InicializaServer performs;
        /// no other method reads them.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Endpoint values saved by Set_Appserver so InicializaServer can rebuild the channel
        /// without the caller supplying them again.
        /// </summary>
        string g_valueA;
        string g_valueB; 
        #endregion 

        /// <summary>
        /// Rebuilds the channel and logs in again. Because the service contract requires a session,
        /// a fresh channel needs a new login before any call made on it can follow.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // Only a result of 1 raises an error here. ProgramLogin returns 0 when its own call
            // fails to communicate or times out, so in that case this method returns without
            // throwing and the caller's repeated call goes out on the new channel.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        #region Interface IAppServer
        /// <summary>
        /// FaultException is caught before CommunicationException because it derives from it. The
        /// compiler requires this order, and it keeps faults reported by the service out of the
        /// reconnect path.
        /// </summary>
        public Object AS_ApplyUpdates(String ProviderName, Object Delta, Int32 MaxErrors, out Int32 ErrorCount, ref Object OwnerData)
        {
            try
            {
                Object returnObject = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reference would reach COM as an Empty variant; DBNull.Value reaches it as
                // a Null variant instead.
                return returnObject == null ? DBNull.Value : returnObject;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The repeated call runs inside the catch block, so an exception it throws is not
                // handled by the sibling catch clauses and leaves the method unconverted.
                InicializaServer();
                Object returnObject = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return returnObject == null ? DBNull.Value : returnObject;

            }
            catch (System.TimeoutException e)
            {
                // A timeout may occur after the server applied the updates, so it is reported and
                // the Delta is not sent again.
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ methods, this one reconnects and repeats the call on a timeout as
        /// well as on a CommunicationException.
        /// </summary>
        public Object AS_GetRecords(String ProviderName, Int32 Count, out Int32 RecsOut, Int32 Options, String CommandText, ref Object  Params, ref Object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            object[] paramsS;
            // The service takes an object[], so a single value is wrapped. For example, Params = 5
            // becomes {5}, and a DBNull Params becomes {""} after the step above it.
            if (Params is Object[]) paramsS = (object[])Params;
            else
            {
                paramsS = new object[1];
                paramsS[0] = Params;
            }
            try
            {
                object returnObject = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsS, ref OwnerData);
                // The caller always gets "" back in Params, whatever the service wrote into
                // paramsS.
                Params = "";
                return returnObject;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object returnObject = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsS, ref OwnerData);
                Params = "";
                return returnObject;
            }
            catch (System.TimeoutException)
            {
                // Same reconnect and repeat as for a dropped session, so a timeout here leads to a
                // second login and a second request.
                InicializaServer();
                object returnObject = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref paramsS, ref OwnerData);
                Params = "";
                return returnObject;
            }
            catch (Exception ex)
            {
                // The type name and message are joined with no separator, e.g.
                // "System.InvalidCastException" followed directly by the exception's text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_DataRequest(String ProviderName, Object Data)
        {
            object[] dataRequestS;
            // Data must be an object[] or DBNull. The cast sits outside the try, so any other type
            // raises InvalidCastException straight to the caller rather than a COMException.
            if ( !(Data is System.DBNull)) dataRequestS = (object[])Data;
            else
            {
                dataRequestS = new object[1];
                // A DBNull Data is sent as a one-element array holding "".
                dataRequestS[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, dataRequestS);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The same request array is sent again on the new channel after the second login.
                return com.AS_DataRequest(ProviderName, dataRequestS);

            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_GetParams(String ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_RowRequest(String ProviderName, Object Row, Int32 RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public void AS_Execute(String ProviderName, String CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // No reconnect here: a dropped session is reported with the exception's own
                // message, and the call is not sent again.
                throw new COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region Interface IKNmPcico
        public void Set_Appserver(string valueA , string valueB)
        {
            // The values are stored before the channel is replaced, so InicializaServer later
            // reuses exactly what the caller passed here.
            g_valueA = valueA;
            g_valueB = valueB;
            // The channel it replaces is aborted. The wrapper's Channel becomes the only channel
            // used afterwards. Dispose closes or aborts it.
            if (com != null) ((IClientChannel)com).Abort();
            com = new ServiceWrapper<IKNmPcicoWCF>(valueA , valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The cast sits inside the try, so a p_data_in that is not an object[] ends up as a
        /// COMException that carries only the cast error's message.
        /// </summary>
        public int ProgramLogin       (object p_data_in  , out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the call, so the input is kept for later logins even when this one
                // fails.
                g_data_in = p_data_in;
                object[] pDataIN = (object[])p_data_in;
                object[] pDataOUT;
                int result = com.ProgramLogin (pDataIN ,out pDataOUT,out p_txtError);
                p_data_out = pDataOUT;
                return result;

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // A communication failure or timeout is returned as a value rather than thrown:
                // p_data_out is set to the integer 0, the exception text goes to p_txtError, and
                // the result is 0.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as {""}; any other value must be an object[], and this cast runs
        /// outside the try block.
        /// </summary>
        public int Generic            (object pDataIN    , out object pDataOUT)
        {
            object[] pDataInS;
            if (!(pDataIN is System.DBNull))
                pDataInS = (object[])pDataIN;
            else
            {
                pDataInS = new object[1];
                pDataInS[0] = "";
            }
            try
            {
                object[] pDataOUTS;
                int result = com.Generic(pDataInS, out pDataOUTS);
                pDataOUT = pDataOUTS;
                return result;

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // A dropped session is not retried here; it is reported with the same inactivity
                // text as a timeout.
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public DateTime BuscarFechaServidor ()
        {
             try
             {
                 return com.BuscarFechaServidor();
             }
             catch (System.ServiceModel.FaultException e)
             {
                 throw new COMException(e.Message);
             }
             catch (System.ServiceModel.CommunicationException e)
             {
                 // This group joins the parts with two spaces, e.g. "System.TimeoutException"
                 // followed by two spaces and InactivityMessage.
                 throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
             }
             catch (System.TimeoutException e)
             {
                 throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
             }
             catch (Exception ex)
             {
                 throw new COMException(ex.GetType().FullName + "  " + ex.Message);
             }
        }

        public void ActualizarSalidas (String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void BuscarPathProgramaArreglo (object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // A value that is not an object[] throws inside the try and reaches the caller
                // through the last catch, as a COMException with the type name, two spaces and the
                // message.
                object[] pArrProgramaS = (object[])pArrPrograma;
                object[] pDataOutS;
                com.BuscarPathProgramaArreglo(pArrProgramaS, pStParams, pStTipUsua, pStCodUsua, out pDataOutS);
                pDataOUT = pDataOutS;

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDataInS = (object[])pDataIN;
                return com.GenerarRMT(pDataInS);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa     (object pDataIN)
        {
            try
            {
                object[] pDataInS = (object[])pDataIN;
                com.AsignaEmpresa(pDataInS);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Retries once after reconnecting on a dropped session. A timeout may mean the statement
        /// already ran, so it is reported and not retried.
        /// </summary>
        public int EjecutarSQL        (object pDataIN    , out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataInS = (object[])pDataIN;
                object[] pDataOUTS;
                int result = com.EjecutarSQL(pDataInS, out pDataOUTS, out pStError);
                pDataOUT = pDataOUTS;
                    return result;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // After the second login the input is cast again, because the local variables
                // declared in the try block are out of scope in this catch.
                InicializaServer();
                object[] pDataInS = (object[])pDataIN;
                object[] pDataOUTS;
                int result = com.EjecutarSQL(pDataInS, out pDataOUTS, out pStError);
                pDataOUT = pDataOUTS;
               return result;
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Leaves com set after closing, so a later call on this object uses a channel that is
        /// already closed or aborted.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted channel cannot be closed in an orderly way, so it is aborted; any
                // other state gets a normal Close.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
    }
}
