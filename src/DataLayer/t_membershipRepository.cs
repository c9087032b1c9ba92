namespace DataLayer
{
    // Bound in NinjectWebCommon; nothing calls it yet (the memberships list reads VClientMembershipRepository).
    public interface It_membershipRepository
    {
    }

    public class t_membershipRepository : It_membershipRepository
    {
    }
}
