namespace DataLayer
{
    // Bound in NinjectWebCommon; no job calls it yet (the card reads the state through TSchedulesRepository).
    public interface ITSchStateRepository
    {
    }

    public class TSchStateRepository : ITSchStateRepository
    {
    }
}
