// Stand-in for the Microsoft.AspNet.Identity.EntityFramework package: the user and the user store, which
// reads and writes the AspNetUsers and AspNetUserLogins tables of the DefaultConnection database.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUser
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public bool EmailConfirmed { get; set; }
        public string PasswordHash { get; set; }
        public string SecurityStamp { get; set; }
        public string PhoneNumber { get; set; }
        public bool PhoneNumberConfirmed { get; set; }
        public bool TwoFactorEnabled { get; set; }
        public DateTime? LockoutEndDateUtc { get; set; }
        public bool LockoutEnabled { get; set; }
        public int AccessFailedCount { get; set; }
        public string UserName { get; set; }
    }

    public class UserStore<TUser> : IUserStore<TUser> where TUser : IdentityUser, new()
    {
        /// <summary>
        /// In this stub only IdentityUser's own properties are read and written, so properties a
        /// TUser subclass adds stay unset; the Entity Framework store maps the subclass's
        /// properties too.
        /// </summary>
        static readonly System.Reflection.PropertyInfo[] Columns = typeof(IdentityUser).GetProperties();

        public TUser FindById(string userId) => Find("Id", userId);

        public TUser FindByName(string userName) => Find("UserName", userName);

        public void Update(TUser user)
        {
            var assignments = string.Join(", ", Columns.Select(column => column.Name + " = @" + column.Name));
            Run("UPDATE AspNetUsers SET " + assignments + " WHERE Id = @Id", reader => 0, Columns.Select(column => (column.Name, column.GetValue(user))).ToArray());
        }

        public IList<UserLoginInfo> GetLogins(TUser user)
        {
            return Run("SELECT LoginProvider, ProviderKey FROM AspNetUserLogins WHERE UserId = @UserId", reader =>
            {
                var logins = new List<UserLoginInfo>();
                while (reader.Read())
                {
                    logins.Add(new UserLoginInfo { LoginProvider = reader.GetString(0), ProviderKey = reader.GetString(1) });
                }
                return logins;
            }, ("UserId", user.Id));
        }

        TUser Find(string column, string value)
        {
            return Run("SELECT * FROM AspNetUsers WHERE " + column + " = @value", reader =>
            {
                if (!reader.Read())
                {
                    return null;
                }
                var user = new TUser();
                foreach (var property in Columns)
                {
                    property.SetValue(user, reader[property.Name] is DBNull ? null : reader[property.Name]);
                }
                return user;
            }, ("value", value));
        }

        static T Run<T>(string sql, Func<SqlDataReader, T> read, params (string Name, object Value)[] parameters)
        {
            using (var connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                foreach (var parameter in parameters)
                {
                    command.Parameters.AddWithValue("@" + parameter.Name, parameter.Value ?? DBNull.Value);
                }
                using (var reader = command.ExecuteReader())
                {
                    return read(reader);
                }
            }
        }
    }
}
