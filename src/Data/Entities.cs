/*
 * Entity Framework context for six tables or views; each DbSet maps to a table named just like its
 * class, and each key is named in OnModelCreating because none follows EF's Id or
 * class-name-plus-Id convention.
 */
namespace Data
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration.Conventions;

    // Maps the tables of App_Data/MasterWebApp.sql; the database is made from that schema, not by EF.
    public partial class Entities : DbContext
    {
        static Entities()
        {
            // A null initializer keeps EF from creating or checking the database, so a schema
            // mismatch shows only when a query fails.
            Database.SetInitializer<Entities>(null);
        }

        public Entities()
            : base("name=Entities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this, EF would look for plural table names such as t_clients.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            modelBuilder.Entity<t_client>().HasKey(x => x.client_s);
            modelBuilder.Entity<TSchedules>().HasKey(x => x.scheduleID);
            modelBuilder.Entity<TScheduleDates>().HasKey(x => x.dateID);
            modelBuilder.Entity<TScheduleTimes>().HasKey(x => x.scheduleTimeID);
            modelBuilder.Entity<TSchState>().HasKey(x => x.schStateID);
            modelBuilder.Entity<VClientMembership>().HasKey(x => x.membership_s);
        }

        public virtual DbSet<t_client> t_client { get; set; }
        public virtual DbSet<TSchedules> TSchedules { get; set; }
        public virtual DbSet<TScheduleDates> TScheduleDates { get; set; }
        public virtual DbSet<TScheduleTimes> TScheduleTimes { get; set; }
        public virtual DbSet<TSchState> TSchState { get; set; }
        public virtual DbSet<VClientMembership> VClientMembership { get; set; }
    }
}
