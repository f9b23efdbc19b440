using System;
using System.Runtime.InteropServices;
namespace KNmPcicoBD
{
    /// <summary>
    ///  Se definen los métodos del objeto KNmPcico
    /// </summary>
    [ComVisible(true)]
    [Guid("0EE37CBC-2B0F-42FE-8FD0-1EE146797F5D")]
    public interface IKNmPcico
    {
        /// <summary>
        /// Configuracion de parametros para realizar consulta al Servidor
        /// </summary>
        /// <param name="valueA">Cadena de Conexion al Servidor</param>
        /// <param name="valueB">Propiedad del enlace TCP a Utilizar</param>
        void Set_Appserver(string valueA, string valueB);

        /// <summary>
        /// Ejecuta la funcion ProgramLogin  que realiza la validación de usuario del sistema
        /// </summary>
        /// <param name="p_data_in">Parametros de entrada</param>
        /// <param name="p_data_out">Parametros de salida</param>
        /// <param name="p_txtError">Mensaje de Error capturado</param>
        /// <returns>-1 Todo ok, 0 Usuario no existe ,1 Algun Error</returns>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Ejecuta la función Generic en el Servidor
        /// </summary>
        /// <param name="pDataIN">Arreglo con los parametros de funcionamiento</param>
        /// <param name="pDataOUT">Arreglo con los valores de salida</param>
        int Generic(object pDataIN, out object pDataOUT);
        
        /// <summary>
        /// Ejecuta la función BuscarFechaServidor que obtiene la fecha y hora del Servidor
        /// </summary>
        /// <returns>Fecha </returns>
        DateTime BuscarFechaServidor();

        /// <summary>
        /// Ejecuta la función ActualizarSalidas en el Servidor
        /// </summary>
        void ActualizarSalidas(String pStCodProg);

        /// <summary>
        /// Ejecuta la función BuscarPathProgramaArreglo que busca el path del programa a ejecutar
        /// </summary>
        /// <param name="pArrPrograma">Arreglo con Nombre del Programa e Iconos</param>
        /// <param name="pStParams">Parámetros de entrada</param>
        /// <param name="pStTipUsua">Tipo de Usuario</param>
        /// <param name="pStCodUsua">Codigo del usuario</param>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        /// <summary>
        /// Ejecuta la función GenerarRMT en el Servidor
        /// </summary>
        /// <param name="pDataIN">Array de datos que se envían al Servidor</param>
        int GenerarRMT(object pDataIN);

        /// <summary>
        /// Ejecuta la Funcion AsignaEmpresa que asigna la empresa a la session de usuario en el Servidor
        /// </summary>
        /// <param name="pDataIN">Datos de la empresa</param>
        void AsignaEmpresa(object pDataIN);

        /// <summary>
        /// Ejecuta la Funcion EjecutarSQL en el Servidor
        /// </summary>
        /// <param name="pDataIN">Statment a ejecutar</param>
        int EjecutarSQL(object  pDataIN, out object pDataOUT, out string pStError);
    }
}
