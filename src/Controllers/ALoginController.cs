/*
 * Web API sign-in: Post looks up a client by the posted user name and password and answers with a
 * new random token, or 401.
 */
using System;
using System.Web.Http;
using DataLayer;
using MasterWebApp.Models;

namespace MasterWebApp.Controllers
{
    public class ALoginController : ApiController
    {
        private readonly It_clientRepository repository;

        public ALoginController(It_clientRepository repository)
        {
            this.repository = repository;
        }

        // A token when a client has that user name and password; 401 otherwise.
        public IHttpActionResult Post(LoginRequest request)
        {
            if (request == null || repository.Login(request.UserName, request.Password) == null)
            {
                return Unauthorized();
            }
            // The "N" format gives the GUID as 32 hex digits without hyphens.
            return Ok(Guid.NewGuid().ToString("N"));
        }
    }
}
