using System;
using Data;

namespace DataLayer
{
    // The database context of one repository, released with it at the end of the request.
    public abstract class BaseRepository : IDisposable
    {
        protected readonly Entities db = new Entities();

        public void Dispose()
        {
            db.Dispose();
        }
    }
}
