using System;
using System.Data.Entity;
using Data;

namespace DataLayer
{
    // The database context of one repository, released with it at the end of the request.
    public abstract class BaseRepository : IDisposable
    {
        protected readonly Entities db = new Entities();

        // Saves the whole entity as it is given.
        protected void Save<T>(T obj) where T : class
        {
            db.Entry(obj).State = EntityState.Modified;
            db.SaveChanges();
        }

        // Changes one entity by its key and saves it; false when there is none.
        protected bool Change<T>(int id, Action<T> change) where T : class
        {
            T obj = db.Set<T>().Find(id);
            if (obj == null)
            {
                return false;
            }
            change(obj);
            db.SaveChanges();
            return true;
        }

        public void Dispose()
        {
            db.Dispose();
        }
    }
}
