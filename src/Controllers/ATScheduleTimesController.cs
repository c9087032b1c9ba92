/*
 * Web API for time slots: Get lists every slot as a view model ordered by id, while Get(id)
 * returns the whole entity, visitCount included.
 */
using System.Collections.Generic;
using System.Web.Http;
using Data;
using Data.ViewModel;
using DataLayer;

namespace MasterWebApp.Controllers
{
    public class ATScheduleTimesController : ApiController
    {
        private readonly ITScheduleTimesRepository repository;

        public ATScheduleTimesController(ITScheduleTimesRepository repository)
        {
            this.repository = repository;
        }

        public IEnumerable<TScheduleTimesViewModel> Get()
        {
            return repository.GetAll();
        }

        public IHttpActionResult Get(int id)
        {
            TScheduleTimes obj = repository.Get(id);
            // An unknown id gives null from Find, and so 404.
            if (obj == null)
            {
                return NotFound();
            }
            return Ok(obj);
        }
    }
}
