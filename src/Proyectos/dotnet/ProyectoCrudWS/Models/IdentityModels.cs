/*
 * Defines the application user, which adds nothing to IdentityUser, and helpers that read the code
 * and userId query values and redirect only to local paths.
 */
using System;
using System.Web;
using Microsoft.AspNet.Identity.EntityFramework;

namespace ProyectoCrudWS.Models
{
    public class ApplicationUser : IdentityUser
    {
    }
}

namespace ProyectoCrudWS
{
    public static class IdentityHelper
    {
        public const string CodeKey = "code";

        public static string GetCodeFromRequest(HttpRequest request)
        {
            return request.QueryString[CodeKey];
        }

        public const string UserIdKey = "userId";

        public static string GetUserIdFromRequest(HttpRequest request)
        {
            return HttpUtility.UrlDecode(request.QueryString[UserIdKey]);
        }

        public static void RedirectToReturnUrl(string returnUrl, HttpResponse response)
        {
            if (!String.IsNullOrEmpty(returnUrl) && returnUrl[0] == '/' && !returnUrl.StartsWith("//") && !returnUrl.StartsWith("/\\"))
            {
                response.Redirect(returnUrl);
            }
            else
            {
                response.Redirect("~/");
            }
        }
    }
}
