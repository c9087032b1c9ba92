/*
 * Reads the schedule dates: GetAll sorts by date, copies only the date and day names into view
 * models and runs the query with ToList, so nothing is read after the context is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using Data.ViewModel;

namespace DataLayer
{
    public interface ITScheduleDatesRepository
    {
        IEnumerable<TScheduleDatesViewModel> GetAll();
    }

    public class TScheduleDatesRepository : BaseRepository, ITScheduleDatesRepository
    {
        public IEnumerable<TScheduleDatesViewModel> GetAll()
        {
            return db.TScheduleDates.OrderBy(x => x.scheduleDate).Select(x => new TScheduleDatesViewModel
            {
                scheduleDate = x.scheduleDate,
                scheduleDayAr = x.scheduleDayAr,
                scheduleDayEn = x.scheduleDayEn
            }).ToList();
        }
    }
}
