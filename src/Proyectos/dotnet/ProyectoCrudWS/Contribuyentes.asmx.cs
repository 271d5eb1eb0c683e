/*
 * SOAP web service offering insert, update and delete over three person tables that share the same
 * columns. Each method picks the table from the Tabla argument: "Alumnos" is keyed by Matricula,
 * "Maestros" by Nomina, and any other value, null included, falls to Directivos, keyed by Nomina.
 * Every branch opens its own connection from the DefaultConnection string and runs one
 * parameterised statement. The outcome comes back as a plain string, and most failures return the
 * exception message prefixed with ERROR: instead of a fault.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.Services;
using System.Data.SqlClient;

namespace ProyectoCrudWS.CrudWS
{
    /// <summary>
    /// Exposed as an ASMX service under the tempuri namespace and declared to conform to WS-I Basic
    /// Profile 1.1, so each WebMethod becomes a SOAP operation.
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class CrudWS : System.Web.Services.WebService
    {   
        // Método para obtener la cadena de conexión
        private string GetConnectionString()
        {
            // Reads the DefaultConnection entry from application configuration on each call; if
            // the entry is absent, the indexer returns null and reading ConnectionString throws a
            // NullReferenceException, which most callers' catch blocks turn into an ERROR string.
            return System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
        }
         
        /// <summary>
        /// Inserts one row. Id fills the key column of the chosen table, and the other ten
        /// arguments map one-to-one onto the remaining columns; clv_estado and clv_municipio travel
        /// as integers while clv_localidad stays a string. The reply is the success text unless the
        /// insert throws, in which case the ERROR string is returned.
        /// </summary>
        [WebMethod]
        public string Insertar(string Tabla, string Id, string Nombre, string Paterno, string Materno, string RFC, string CURP, string Sexo, int clv_estado, int clv_municipio, string clv_localidad)

        {
            // Switching on a null Tabla does not throw in C#; it selects the default branch and
            // writes to Directivos.
            switch (Tabla)
            {
                case "Alumnos":
                    try
                    {
                        using SqlCommand cmd = new SqlCommand();
                        using SqlConnection con = new SqlConnection(GetConnectionString());
                        con.Open();
                        string sql = "INSERT INTO [dbo].[Alumnos] ([Matricula],[Nombre],[APaterno],[AMaterno],[RFC],[CURP],[Sexo],[clv_estado],[clv_municipio],[clv_localidad]) VALUES(@matricula, @nombre, @aPaterno, @aMaterno, @rfc, @curp, @sexo, @clvEstado, @clvMunicipio, @clvLocalidad)";
                        cmd.CommandText = sql;
                        cmd.Connection = con;
                        // AddWithValue infers each SQL type from the .NET value; a null string
                        // argument gives a parameter with no value, which SQL Server reports as
                        // not supplied, so the call returns an ERROR string.
                        cmd.Parameters.AddWithValue("@matricula", Id);
                        cmd.Parameters.AddWithValue("@nombre", Nombre);
                        cmd.Parameters.AddWithValue("@aPaterno", Paterno);
                        cmd.Parameters.AddWithValue("@aMaterno", Materno);
                        cmd.Parameters.AddWithValue("@rfc", RFC);
                        cmd.Parameters.AddWithValue("@curp", CURP);
                        cmd.Parameters.AddWithValue("@sexo", Sexo);
                        cmd.Parameters.AddWithValue("@clvEstado", clv_estado);
                        cmd.Parameters.AddWithValue("@clvMunicipio", clv_municipio);
                        cmd.Parameters.AddWithValue("@clvLocalidad", clv_localidad);
                        cmd.ExecuteNonQuery();
                        con.Close();
                    }
                    catch (Exception exp)
                    {
                        // Failures are reported in the return value rather than as a SOAP fault,
                        // so clients must inspect the text to tell success from error.
                        return "ERROR: " + exp.Message;
                    }
                    break;

                // Same statement shape as the Alumnos branch, but the key column is Nomina and its
                // parameter is @nomina.
                case "Maestros":
                    try
                    {
                        using SqlCommand cmd = new SqlCommand();
                        using SqlConnection con = new SqlConnection(GetConnectionString());
                        con.Open();
                        string sql = "INSERT INTO [dbo].[Maestros] ([Nomina],[Nombre],[APaterno],[AMaterno],[RFC],[CURP],[Sexo],[clv_estado],[clv_municipio],[clv_localidad]) VALUES(@nomina, @nombre, @aPaterno, @aMaterno, @rfc, @curp, @sexo, @clvEstado, @clvMunicipio, @clvLocalidad)";
                        cmd.CommandText = sql;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@nomina", Id);
                        cmd.Parameters.AddWithValue("@nombre", Nombre);
                        cmd.Parameters.AddWithValue("@aPaterno", Paterno);
                        cmd.Parameters.AddWithValue("@aMaterno", Materno);
                        cmd.Parameters.AddWithValue("@rfc", RFC);
                        cmd.Parameters.AddWithValue("@curp", CURP);
                        cmd.Parameters.AddWithValue("@sexo", Sexo);
                        cmd.Parameters.AddWithValue("@clvEstado", clv_estado);
                        cmd.Parameters.AddWithValue("@clvMunicipio", clv_municipio);
                        cmd.Parameters.AddWithValue("@clvLocalidad", clv_localidad);
                        cmd.ExecuteNonQuery();
                        con.Close();
                    }
                    catch (Exception exp)
                    {
                        return "ERROR: " + exp.Message;
                    }
                    break;

                // Any Tabla other than the two exact names above, including a misspelling or
                // different casing such as "alumnos", lands here and inserts into Directivos.
                default:
                    try
                    {
                        using SqlCommand cmd = new SqlCommand();
                        using SqlConnection con = new SqlConnection(GetConnectionString());
                        con.Open();
                        // Directivos shares the Maestros column layout, including Nomina as the
                        // key, so this statement differs from the Maestros one only in the table
                        // name.
                        string sql = "INSERT INTO [dbo].[Directivos] ([Nomina],[Nombre],[APaterno],[AMaterno],[RFC],[CURP],[Sexo],[clv_estado],[clv_municipio],[clv_localidad]) VALUES(@nomina, @nombre, @aPaterno, @aMaterno, @rfc, @curp, @sexo, @clvEstado, @clvMunicipio, @clvLocalidad)";
                        cmd.CommandText = sql;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@nomina", Id);
                        cmd.Parameters.AddWithValue("@nombre", Nombre);
                        cmd.Parameters.AddWithValue("@aPaterno", Paterno);
                        cmd.Parameters.AddWithValue("@aMaterno", Materno);
                        cmd.Parameters.AddWithValue("@rfc", RFC);
                        cmd.Parameters.AddWithValue("@curp", CURP);
                        cmd.Parameters.AddWithValue("@sexo", Sexo);
                        cmd.Parameters.AddWithValue("@clvEstado", clv_estado);
                        cmd.Parameters.AddWithValue("@clvMunicipio", clv_municipio);
                        cmd.Parameters.AddWithValue("@clvLocalidad", clv_localidad);
                        cmd.ExecuteNonQuery();
                        con.Close();
                    }
                    catch (Exception exp)
                    {
                        return "ERROR: " + exp.Message;
                    }
                    break;
            }
            // Reached only after the selected branch completed without an exception.
            return "REGISTRO AGREGADO CON EXTITO";
        }


        /// <summary>
        /// Updates the row whose key equals Id, overwriting all nine non-key columns with the
        /// supplied values; the key itself is never changed. Table selection and error reporting
        /// follow Insertar.
        /// </summary>
        [WebMethod]
        public String Modificar(string Tabla, string Id, string Nombre, string Paterno, string Materno, string RFC, string CURP, string Sexo, int clv_estado, int clv_municipio, string clv_localidad)
           
        {
            switch (Tabla)
            {
                case "Alumnos":
                    try
                    {
                        using SqlCommand cmd = new SqlCommand();
                        using SqlConnection con = new SqlConnection(GetConnectionString());
                        con.Open();
                        string sql = "UPDATE[dbo].[Alumnos] SET[Nombre] = @nombre, [APaterno] = @aPaterno, [AMaterno] = @aMaterno, [RFC] = @rfc, [CURP] = @curp, [Sexo] = @sexo, [clv_estado] = @clvEstado, [clv_municipio] = @clvMunicipio, [clv_localidad] = @clvLocalidad WHERE[Matricula] = @matricula";
                        cmd.CommandText = sql;
                        cmd.Connection = con;
                        // @matricula is used only in the WHERE clause, selecting which row the
                        // other nine parameters overwrite.
                        cmd.Parameters.AddWithValue("@matricula", Id);
                        cmd.Parameters.AddWithValue("@nombre", Nombre);
                        cmd.Parameters.AddWithValue("@aPaterno", Paterno);
                        cmd.Parameters.AddWithValue("@aMaterno", Materno);
                        cmd.Parameters.AddWithValue("@rfc", RFC);
                        cmd.Parameters.AddWithValue("@curp", CURP);
                        cmd.Parameters.AddWithValue("@sexo", Sexo);
                        cmd.Parameters.AddWithValue("@clvEstado", clv_estado);
                        cmd.Parameters.AddWithValue("@clvMunicipio", clv_municipio);
                        cmd.Parameters.AddWithValue("@clvLocalidad", clv_localidad);
                        // The affected-row count is discarded, so an Id that matches no row still
                        // yields the success message.
                        cmd.ExecuteNonQuery();

                        con.Close();
                    }
                    catch (Exception exp)
                    {
                        return "ERROR: " + exp.Message;
                    }
                    break;

                case "Maestros":
                    try
                    {
                        using SqlCommand cmd = new SqlCommand();
                        using SqlConnection con = new SqlConnection(GetConnectionString());
                        con.Open();
                        string sql = "UPDATE [dbo].[Maestros] SET [Nombre] = @nombre, [APaterno] = @aPaterno, [AMaterno] = @aMaterno, [RFC] = @rfc, [CURP] = @curp, [Sexo] = @sexo, [clv_estado] = @clvEstado, [clv_municipio] = @clvMunicipio, [clv_localidad] = @clvLocalidad WHERE [Nomina] = @nomina";
                        cmd.CommandText = sql;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@nomina", Id);
                        cmd.Parameters.AddWithValue("@nombre", Nombre);
                        cmd.Parameters.AddWithValue("@aPaterno", Paterno);
                        cmd.Parameters.AddWithValue("@aMaterno", Materno);
                        cmd.Parameters.AddWithValue("@rfc", RFC);
                        cmd.Parameters.AddWithValue("@curp", CURP);
                        cmd.Parameters.AddWithValue("@sexo", Sexo);
                        cmd.Parameters.AddWithValue("@clvEstado", clv_estado);
                        cmd.Parameters.AddWithValue("@clvMunicipio", clv_municipio);
                        cmd.Parameters.AddWithValue("@clvLocalidad", clv_localidad);
                        cmd.ExecuteNonQuery();

                        con.Close();
                    }
                    catch (Exception exp)
                    {
                        return "ERROR: " + exp.Message;
                    }
                    break;

                default:
                    try
                    {
                        using SqlCommand cmd = new SqlCommand();
                        using SqlConnection con = new SqlConnection(GetConnectionString());
                        con.Open();
                        string sql = "UPDATE [dbo].[Directivos] SET [Nombre] = @nombre, [APaterno] = @aPaterno, [AMaterno] = @aMaterno, [RFC] = @rfc, [CURP] = @curp, [Sexo] = @sexo, [clv_estado] = @clvEstado, [clv_municipio] = @clvMunicipio, [clv_localidad] = @clvLocalidad WHERE [Nomina] = @nomina";
                        cmd.CommandText = sql;
                        cmd.Connection = con;
                        cmd.Parameters.AddWithValue("@nomina", Id);
                        cmd.Parameters.AddWithValue("@nombre", Nombre);
                        cmd.Parameters.AddWithValue("@aPaterno", Paterno);
                        cmd.Parameters.AddWithValue("@aMaterno", Materno);
                        cmd.Parameters.AddWithValue("@rfc", RFC);
                        cmd.Parameters.AddWithValue("@curp", CURP);
                        cmd.Parameters.AddWithValue("@sexo", Sexo);
                        cmd.Parameters.AddWithValue("@clvEstado", clv_estado);
                        cmd.Parameters.AddWithValue("@clvMunicipio", clv_municipio);
                        cmd.Parameters.AddWithValue("@clvLocalidad", clv_localidad);
                        cmd.ExecuteNonQuery();

                        con.Close();
                    }
                    catch (Exception exp)
                    {
                        return "ERROR: " + exp.Message;
                    }
                    break;
            }
            // As in Insertar, the success text only signals that no exception occurred, not how
            // many rows changed.
            return "REGISTRO MODIFICADO CON EXTITO";
        }

        /// <summary>
        /// Deletes the row whose key equals Id from the selected table. Unlike the other two
        /// methods it uses using blocks, so the command and the connection are disposed, and the
        /// connection closed, as each block exits.
        /// </summary>
        [WebMethod]
        public String Eliminar(string Tabla, string Id)
           
        {
            switch (Tabla)
            {
                case "Alumnos":
                    try
                    {
                        using (SqlConnection con = new SqlConnection(GetConnectionString()))
                        {
                            con.Open();
                            string sql = "DELETE FROM [dbo].[Alumnos] WHERE [Matricula] = @matricula";
                            using (SqlCommand cmd = new SqlCommand(sql, con))
                            {
                                cmd.Parameters.AddWithValue("@matricula", Id);
                                // As with updates, deleting an Id that does not exist runs without
                                // error and still reports success.
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        return "ERROR: " + exp.Message;
                    }
                    break;

                case "Maestros":
                    try
                    {
                        using (SqlConnection con = new SqlConnection(GetConnectionString()))
                        {
                            con.Open();
                            string sql = "DELETE FROM [dbo].[Maestros] WHERE [Nomina] = @nomina";
                            using (SqlCommand cmd = new SqlCommand(sql, con))
                            {
                                cmd.Parameters.AddWithValue("@nomina", Id);
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        return "ERROR: " + exp.Message;
                    }
                    break;

                // This branch has no try/catch, so any exception here, including a failed
                // connection or a missing connection string, propagates to the caller as a SOAP
                // fault instead of an ERROR string.
                default:
                    {
                        using (SqlConnection con = new SqlConnection(GetConnectionString()))
                        {
                            con.Open();
                            string sql = "DELETE FROM [dbo].[Directivos] WHERE [Nomina] = @nomina";
                            using (SqlCommand cmd = new SqlCommand(sql, con))
                            {
                                cmd.Parameters.AddWithValue("@nomina", Id);
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    break;
            }
            // Reached after any branch finishes; the text is the same for all three tables.
            return "REGISTRO ELIMINADO CON EXTITO";
        }
    }
}
