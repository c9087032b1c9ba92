/*
 * Web API list of schedule dates: Get returns the repository's view models as they come, ordered
 * by date and without their dateID key.
 */
using System.Collections.Generic;
using System.Web.Http;
using Data.ViewModel;
using DataLayer;

namespace MasterWebApp.Controllers
{
    public class ATScheduleDatesController : ApiController
    {
        private readonly ITScheduleDatesRepository repository;

        public ATScheduleDatesController(ITScheduleDatesRepository repository)
        {
            this.repository = repository;
        }

        public IEnumerable<TScheduleDatesViewModel> Get()
        {
            return repository.GetAll();
        }
    }
}
