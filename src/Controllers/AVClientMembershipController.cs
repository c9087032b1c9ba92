/*
 * Web API list of one client's memberships: Get(clientID) returns them ordered by start date, and
 * a client with none gets an empty list, not 404.
 */
using System.Collections.Generic;
using System.Web.Http;
using Data.ViewModel;
using DataLayer;

namespace MasterWebApp.Controllers
{
    public class AVClientMembershipController : ApiController
    {
        private readonly IVClientMembershipRepository repository;

        public AVClientMembershipController(IVClientMembershipRepository repository)
        {
            this.repository = repository;
        }

        public IEnumerable<VClientMembershipViewModel> Get(int clientID)
        {
            return repository.GetByClient(clientID);
        }
    }
}
