/*
 * Reads memberships from the VClientMembership set for AVClientMembershipController.
 */
using System.Collections.Generic;
using System.Linq;
using Data.ViewModel;

namespace DataLayer
{
    public interface IVClientMembershipRepository
    {
        IEnumerable<VClientMembershipViewModel> GetByClient(int clientID);
    }

    public class VClientMembershipRepository : BaseRepository, IVClientMembershipRepository
    {
        public IEnumerable<VClientMembershipViewModel> GetByClient(int clientID)
        {
            // client_id is nullable, so rows without a client never match any clientID; the rest
            // are ordered by start date and copied into view models before the context goes away.
            return db.VClientMembership.Where(x => x.client_id == clientID).OrderBy(x => x.membership_date_start).Select(x => new VClientMembershipViewModel
            {
                membership_s = x.membership_s,
                client_id = x.client_id,
                client_name = x.client_name,
                membership_date_start = x.membership_date_start,
                membership_date_end = x.membership_date_end,
                membership_finshed = x.membership_finshed,
                membership_note = x.membership_note
            }).ToList();
        }
    }
}
