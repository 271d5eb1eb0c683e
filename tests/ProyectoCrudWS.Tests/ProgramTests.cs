/*
 * End-to-end tests against the running site, all sharing one App fixture for the class. They cover
 * the Contribuyentes SOAP service, log in with return URLs, lockout and two-factor, e-mail
 * confirmation, forgotten passwords, the Manage page and adding a phone number. Each test creates
 * its own random user or key, so tests don't depend on each other's rows.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class ProgramTests(App app) : IClassFixture<App>
{
    static string Text(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;
    static string Location(HttpResponseMessage response) => response.Headers.Location.OriginalString;
    static HttpResponseMessage Get(HttpClient client, string path) => client.GetAsync(App.Url + path).Result;
    /// <summary>
    /// Returns SQLite's raw value, so flags come back as 0L or 1L, a NULL column as DBNull.Value,
    /// and a missing row as null.
    /// </summary>
    object Column(string user, string column) => app.Sql($"SELECT {column} FROM AspNetUsers WHERE Id = @p0", user);

    /// <summary>
    /// The login response is discarded; the client's cookie container keeps the auth cookie that
    /// later requests rely on.
    /// </summary>
    static HttpClient SignedIn(string user)
    {
        var client = App.Client();
        App.LogIn(client, user);
        return client;
    }

    // The SOAP service
    static string Soap(string method, string tabla, string id, string nombre = "", int estado = 0)
    {
        var fields = $"<Tabla>{tabla}</Tabla><Id>{id}</Id>" + (method == "Eliminar" ? "" : $"<Nombre>{nombre}</Nombre><Paterno>López</Paterno><Materno>Ruiz</Materno>"
            + $"<RFC>R</RFC><CURP>C</CURP><Sexo>H</Sexo><clv_estado>{estado}</clv_estado><clv_municipio>15</clv_municipio><clv_localidad>0001</clv_localidad>");
        var content = new StringContent("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
            + $"<{method} xmlns=\"http://tempuri.org/\">{fields}</{method}></soap:Body></soap:Envelope>", null, "text/xml");
        content.Headers.Add("SOAPAction", $"\"http://tempuri.org/{method}\"");
        return Text(new HttpClient().PostAsync(App.Url + "/Contribuyentes.asmx", content).Result);
    }

    [Theory]
    [InlineData("Alumnos", "Alumnos", "Matricula")]
    [InlineData("Maestros", "Maestros", "Nomina")]
    [InlineData("Otros", "Directivos", "Nomina")]
    public void InsertarModificarEliminar_ChangeTheRowOfTheTable(string tabla, string table, string key)
    {
        var id = Guid.NewGuid().ToString("N")[..12];
        // Joins four columns into one string, so Ana, López, 9 and 0001 give "AnaLópez90001"; once
        // the row is deleted this returns null.
        object Row() => app.Sql($"SELECT Nombre || APaterno || clv_estado || clv_localidad FROM {table} WHERE {key} = @p0", id);
        Assert.Contains(">REGISTRO AGREGADO CON EXTITO<", Soap("Insertar", tabla, id, "Ana", 9));
        Assert.Equal("AnaLópez90001", Row());
        // Inserting the same key a second time must not produce the success text.
        Assert.DoesNotContain("EXTITO", Soap("Insertar", tabla, id));
        Assert.Contains(">REGISTRO MODIFICADO CON EXTITO<", Soap("Modificar", tabla, id, "Eva", 21));
        Assert.Equal("EvaLópez210001", Row());
        Assert.Contains(">REGISTRO ELIMINADO CON EXTITO<", Soap("Eliminar", tabla, id));
        Assert.Null(Row());
    }

    // Log in, lockout, confirm e-mail, forgot password
    [Theory]
    [InlineData("%2fAccount%2fManage", "/Account/Manage")]
    [InlineData("", "/")]
    [InlineData("http%3a%2f%2fexample.com%2f", "/")]
    public void LogIn_SignsInAndGoesToTheReturnUrlOrTheRoot(string returnUrl, string location)
    {
        var client = App.Client();
        Assert.Equal(location, Location(App.LogIn(client, app.AddUser(), "?ReturnUrl=" + returnUrl)));
        Assert.Equal(HttpStatusCode.OK, Get(client, "/Account/Manage").StatusCode);
    }

    [Fact]
    public void LogIn_WithAWrongPasswordOrNoEmail_LeavesTheUserAnonymous()
    {
        var client = App.Client();
        Assert.Contains("Intento de inicio de sesión no válido", Text(App.LogIn(client, app.AddUser(), password: "Otro1!")));
        Assert.Contains("El campo de correo electrónico es obligatorio.", Text(App.LogIn(client, "")));
        // An anonymous request to Manage is sent to the login page, which shows that neither
        // attempt signed the user in.
        Assert.StartsWith("/Account/Login?ReturnUrl=", Location(Get(client, "/Account/Manage")));
    }

    [Fact]
    public void LogIn_OfALockedOutOrTwoFactorUser_GoesOn()
    {
        // AddUser enables lockout, so an end one hour ahead makes PasswordSignIn return LockedOut
        // before it checks the password.
        Assert.Equal("/Account/Lockout", Location(App.LogIn(App.Client(), app.AddUser(lockoutEnd: DateTime.UtcNow.AddHours(1)))));
        Assert.Contains("Esta cuenta se ha bloqueado", Text(Get(App.Client(), "/Account/Lockout")));
        // The right password for a two-factor user leads to verification rather than sign-in, with
        // ReturnUrl carried over.
        Assert.Equal("/Account/TwoFactorAuthenticationSignIn?ReturnUrl=/&RememberMe=False", Location(App.LogIn(App.Client(), app.AddUser(twoFactor: true), "?ReturnUrl=%2f")));
    }

    [Fact]
    public void Confirm_TakesOnlyTheUsersCode()
    {
        var user = app.AddUser();
        // Recomputes ConfirmEmail's expected code from the Id and the "stamp-" SecurityStamp that
        // AddUser stored.
        var code = Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes($"Confirmation:{user}:stamp-{user}")));
        // Dropping the first character and appending 0 keeps the 64-character length but changes
        // the value, so the code is refused and EmailConfirmed stays 0.
        Assert.Contains("Se ha producido un error", Text(Get(App.Client(), $"/Account/Confirm?code={code[1..]}0&userId={user}")));
        Assert.Equal(0L, Column(user, "EmailConfirmed"));
        Assert.Contains("Gracias por confirmar su cuenta", Text(Get(App.Client(), $"/Account/Confirm?code={code}&userId={user}")));
        Assert.Equal(1L, Column(user, "EmailConfirmed"));
    }

    [Theory]
    [InlineData(false, "El usuario no existe o no se ha confirmado.")]
    [InlineData(true, "Revise su correo electrónico")]
    public void ForgotPassword_AnswersOnlyAConfirmedUser(bool confirmed, string answer)
    {
        Assert.Contains(answer, Text(App.Post(App.Client(), "/Account/ForgotPassword", "Email", app.AddUser(confirmed), "ForgotButton", "x")));
    }

    // Manage account, add phone number
    [Fact]
    public void Manage_OffersToChangeOrCreateThePasswordAndShowsTheMessage()
    {
        var user = app.AddUser();
        var client = SignedIn(user);
        // Entities such as &#250; are how the page encodes "número de teléfono". The pattern needs
        // the success message, then "Cambiar" with no later "Crear".
        Assert.Matches("(?s)n&#250;mero de tel&#233;fono</p>.*Cambiar(?!.*Crear)", Text(Get(client, "/Account/Manage?m=RemovePhoneNumberSuccess")));
        // With PasswordHash NULL, HasPassword is false, so the page must offer "Crear" and never
        // "Cambiar".
        app.Sql("UPDATE AspNetUsers SET PasswordHash = NULL WHERE Id = @p0", user);
        Assert.Matches("(?s)^(?!.*Cambiar).*Crear", Text(Get(client, "/Account/Manage")));
    }

    [Fact]
    public void TwoFactorAndRemovePhone_ChangeTheStoredUser()
    {
        var user = app.AddUser(phone: "5512345678");
        var client = SignedIn(user);
        Assert.Equal("/Account/Manage", Location(App.Post(client, "/Account/Manage", "TwoFactorEnableButton", "x")));
        Assert.Equal(1L, Column(user, "TwoFactorEnabled"));
        Assert.Equal("/Account/Manage", Location(App.Post(client, "/Account/Manage", "TwoFactorDisableButton", "x")));
        Assert.Equal(0L, Column(user, "TwoFactorEnabled"));
        Assert.Equal("/Account/Manage?m=RemovePhoneNumberSuccess", Location(App.Post(client, "/Account/Manage", "RemovePhoneButton", "x")));
        Assert.Equal(DBNull.Value, Column(user, "PhoneNumber"));
    }

    [Fact]
    public void AddPhoneNumber_TextsACodeAndGoesToVerification()
    {
        var response = App.Post(SignedIn(app.AddUser()), "/Account/AddPhoneNumber", "PhoneNumber", "+52 5587654321", "SendButton", "x");
        // In the query the '+' is percent-encoded and the space becomes '+'.
        Assert.Equal("/Account/VerifyPhoneNumber?PhoneNumber=%2b52+5587654321", Location(response));
        // Gives the site's printed line time to reach Output through the asynchronous reader.
        Thread.Sleep(500);
        // SmsGateway prints "SMS to {destination}: {body}"; the body must end with six digits, the
        // shape GenerateChangePhoneNumberToken returns.
        lock (app.Output) Assert.Contains(app.Output, line => Regex.IsMatch(line ?? "", @"^SMS to \+52 5587654321: .* \d{6}$"));
    }
}
