/*
 * Reads time slots: GetAll returns all of them as view models ordered by id, and Get returns one
 * entity by key.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.ViewModel;

namespace DataLayer
{
    public interface ITScheduleTimesRepository
    {
        IEnumerable<TScheduleTimesViewModel> GetAll();
        TScheduleTimes Get(int id);
    }

    public class TScheduleTimesRepository : BaseRepository, ITScheduleTimesRepository
    {
        public IEnumerable<TScheduleTimesViewModel> GetAll()
        {
            return db.TScheduleTimes.OrderBy(x => x.scheduleTimeID).Select(x => new TScheduleTimesViewModel
            {
                scheduleTimeID = x.scheduleTimeID,
                scheduleTimeAr = x.scheduleTimeAr,
                scheduleTimeEn = x.scheduleTimeEn
            }).ToList();
        }

        public TScheduleTimes Get(int id)
        {
            // Find looks first among entities the context already tracks, then in the database,
            // and gives null for an unknown key.
            return db.TScheduleTimes.Find(id);
        }
    }
}
