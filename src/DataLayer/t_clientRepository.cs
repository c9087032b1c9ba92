/*
 * Client data behind At_clientController and ALoginController: a password-free list, lookups by
 * key, by credentials and by user name, inserts, full overwrites and status changes, each write
 * saved at once.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.ViewModel;

namespace DataLayer
{
    public interface It_clientRepository
    {
        IEnumerable<t_clientViewModel> GetAll();
        t_client Get(int id);
        t_client Login(string username, string password);
        bool IsFreeUserName(string username);
        void Add(t_client obj);
        void Update(t_client obj);
        bool ChangeStatus(int id, int statusID);
    }

    public class t_clientRepository : BaseRepository, It_clientRepository
    {
        public IEnumerable<t_clientViewModel> GetAll()
        {
            return db.t_client.Select(x => new t_clientViewModel
            {
                client_s = x.client_s,
                client_name = x.client_name,
                client_email = x.client_email,
                client_phone1 = x.client_phone1,
                username = x.username,
                statusID = x.statusID
            }).ToList();
        }

        public t_client Get(int id)
        {
            return db.t_client.Find(id);
        }

        public t_client Login(string username, string password)
        {
            // The comparison runs in the database, whose collation decides whether case counts;
            // the first match when several rows share both, null when none.
            return db.t_client.FirstOrDefault(x => x.username == username && x.password == password);
        }

        public bool IsFreeUserName(string username)
        {
            return !db.t_client.Any(x => x.username == username);
        }

        public void Add(t_client obj)
        {
            db.t_client.Add(obj);
            db.SaveChanges();
        }

        public void Update(t_client obj)
        {
            // Save marks the whole entity modified, so every column, password and client_c
            // included, is overwritten with what the request body holds.
            Save(obj);
        }

        public bool ChangeStatus(int id, int statusID)
        {
            return Change<t_client>(id, x => x.statusID = statusID);
        }
    }
}
