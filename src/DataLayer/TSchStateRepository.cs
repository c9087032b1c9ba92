namespace DataLayer
{
    // Bound in NinjectWebCommon; nothing calls it yet (the card reads the state through TSchedulesRepository).
    public interface ITSchStateRepository
    {
    }

    public class TSchStateRepository : ITSchStateRepository
    {
    }
}
