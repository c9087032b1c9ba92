/*
 * Booking data behind ATSchedulesController: the card of a booking, counts of other bookings on a
 * date, and inserts, full overwrites and one-column changes, each write saved at once through the
 * context from BaseRepository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.ViewModel;

namespace DataLayer
{
    public interface ITSchedulesRepository
    {
        IEnumerable<TSchedulesViewModel> GetCard(int scheduleID);
        TSchedules Get(int id);
        void Add(TSchedules obj);
        void Update(TSchedules obj);
        int CountOfClient(DateTime scheduleDate, int clientID, int scheduleID);
        int CountOfTime(DateTime scheduleDate, int scheduleTimeID, int scheduleID);
        bool ChangeStatus(int id, int statusID);
        bool ChangeUsed(int id, int used);
    }

    public class TSchedulesRepository : BaseRepository, ITSchedulesRepository
    {
        // The booking with its client's name, the day of its date, its time slot and its state.
        public IEnumerable<TSchedulesViewModel> GetCard(int scheduleID)
        {
            // Every join is a left join (into plus DefaultIfEmpty), so the booking is returned
            // even when its client, date, time or state row is missing, with those names null; the
            // int? casts let the nullable keys meet the int keys. The date join matches the whole
            // DateTime, so a time of day on either side loses the day names.
            return (from s in db.TSchedules
                    where s.scheduleID == scheduleID
                    join c in db.t_client on s.clientID equals (int?)c.client_s into cs
                    from c in cs.DefaultIfEmpty()
                    join d in db.TScheduleDates on s.scheduleDate equals d.scheduleDate into ds
                    from d in ds.DefaultIfEmpty()
                    join t in db.TScheduleTimes on s.scheduleTimeID equals (int?)t.scheduleTimeID into ts
                    from t in ts.DefaultIfEmpty()
                    join st in db.TSchState on s.schStateID equals (int?)st.schStateID into sts
                    from st in sts.DefaultIfEmpty()
                    select new TSchedulesViewModel
                    {
                        scheduleID = s.scheduleID,
                        clientID = s.clientID,
                        client_name = c.client_name,
                        scheduleDate = s.scheduleDate,
                        scheduleDayAr = d.scheduleDayAr,
                        scheduleDayEn = d.scheduleDayEn,
                        scheduleTimeAr = t.scheduleTimeAr,
                        scheduleTimeEn = t.scheduleTimeEn,
                        schStateAr = st.schStateAr,
                        schStateEn = st.schStateEn,
                        used = s.used,
                        statusID = s.statusID
                    }).ToList();
        }

        public TSchedules Get(int id)
        {
            return db.TSchedules.Find(id);
        }

        public void Add(TSchedules obj)
        {
            db.TSchedules.Add(obj);
            // EF treats the int key as generated by the database, so SaveChanges writes the new
            // scheduleID back into obj, which Post returns.
            db.SaveChanges();
        }

        public void Update(TSchedules obj)
        {
            Save(obj);
        }

        public int CountOfClient(DateTime scheduleDate, int clientID, int scheduleID)
        {
            // Leaving out scheduleID keeps a booking being edited from counting itself: a client
            // with bookings 5 and 8 that day, editing 5, gives 1.
            return db.TSchedules.Count(x => x.scheduleDate == scheduleDate && x.clientID == clientID && x.scheduleID != scheduleID);
        }

        public int CountOfTime(DateTime scheduleDate, int scheduleTimeID, int scheduleID)
        {
            return db.TSchedules.Count(x => x.scheduleDate == scheduleDate && x.scheduleTimeID == scheduleTimeID && x.scheduleID != scheduleID);
        }

        public bool ChangeStatus(int id, int statusID)
        {
            // Only statusID changes; false, and so 404 in the controller, when no booking has that
            // id.
            return Change<TSchedules>(id, x => x.statusID = statusID);
        }

        public bool ChangeUsed(int id, int used)
        {
            return Change<TSchedules>(id, x => x.used = used);
        }
    }
}
