/*
 * Web API for clients; Web API picks among the four Get overloads by the query values a request
 * carries, so ?username= checks a name and id with statusID changes a status.
 */
using System.Collections.Generic;
using System.Web.Http;
using Data;
using Data.ViewModel;
using DataLayer;

namespace MasterWebApp.Controllers
{
    public class At_clientController : ApiController
    {
        private readonly It_clientRepository repository;

        public At_clientController(It_clientRepository repository)
        {
            this.repository = repository;
        }

        public IEnumerable<t_clientViewModel> Get()
        {
            return repository.GetAll();
        }

        public IHttpActionResult Get(int id)
        {
            t_client obj = repository.Get(id);
            if (obj == null)
            {
                return NotFound();
            }
            return Ok(obj);
        }

        // True when no client has that user name.
        public bool Get(string username)
        {
            return repository.IsFreeUserName(username);
        }

        /// <summary>
        /// Status changes travel by GET; 404 when no client has that id.
        /// </summary>
        public IHttpActionResult Get(int id, int statusID)
        {
            if (!repository.ChangeStatus(id, statusID))
            {
                return NotFound();
            }
            return Ok();
        }

        public IHttpActionResult Post(t_client obj)
        {
            repository.Add(obj);
            return Ok(obj);
        }

        public IHttpActionResult Put(t_client obj)
        {
            // Put overwrites every column with the posted values, so a field the body leaves out
            // is saved as null.
            repository.Update(obj);
            return Ok(obj);
        }
    }
}
