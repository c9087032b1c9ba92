using System;
using System.Collections.Generic;
using System.Web.Http;
using Data;
using Data.ViewModel;
using DataLayer;

namespace MasterWebApp.Controllers
{
    public class ATSchedulesController : ApiController
    {
        private readonly ITSchedulesRepository repository;

        public ATSchedulesController(ITSchedulesRepository repository)
        {
            this.repository = repository;
        }

        // The card of a booking; also answers ?scheduleID=&used= as TSchedules/CardQR asks for it.
        public IEnumerable<TSchedulesViewModel> GetCard(int scheduleID)
        {
            return repository.GetCard(scheduleID);
        }

        public IHttpActionResult Get(int id)
        {
            TSchedules obj = repository.Get(id);
            if (obj == null)
            {
                return NotFound();
            }
            return Ok(obj);
        }

        // How many bookings the client has on that day, but for the booking scheduleID that is being edited.
        public int GetCountOfClient(DateTime scheduleDate, int clientID, int scheduleID = 0)
        {
            return repository.CountOfClient(scheduleDate, clientID, scheduleID);
        }

        // How many bookings the time slot has on that day, but for the booking scheduleID that is being edited.
        public int GetCountOfTime(DateTime scheduleDate, int scheduleTimeID, int scheduleID = 0)
        {
            return repository.CountOfTime(scheduleDate, scheduleTimeID, scheduleID);
        }

        public IHttpActionResult GetChangeStatus(int id, int statusID)
        {
            if (!repository.ChangeStatus(id, statusID))
            {
                return NotFound();
            }
            return Ok();
        }

        public IHttpActionResult GetChangeUsed(int id, int used)
        {
            if (!repository.ChangeUsed(id, used))
            {
                return NotFound();
            }
            return Ok();
        }

        public IHttpActionResult Post(TSchedules obj)
        {
            repository.Add(obj);
            return Ok(obj);
        }

        public IHttpActionResult Put(TSchedules obj)
        {
            repository.Update(obj);
            return Ok(obj);
        }
    }
}
